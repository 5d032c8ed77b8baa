using Privivan.Ui.Forms;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Privivan.Diagram.Shapes
{
	/// <remarks>
	/// This is called only if the source data object cannot be converted into a stream by all registered serializers,
	/// in which case the default serializer is called to serialize the source data, i.e. typically a
	/// drag shape data from the toolbox!
	/// </remarks>
	public class ShapeDragDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		#region Public Static Fields

		/// <summary>
		/// Shared fallback instance for data no other serializer can turn into a stream.
		/// </summary>
		public static readonly ShapeDragDataObjectFormatSerializer Default = new ShapeDragDataObjectFormatSerializer();

		#endregion

		#region Public Properties

		/// <summary>
		/// Lists no formats of its own, yet IsSupportedFormat accepts every format, so it can act
		/// as the catch-all.
		/// </summary>
		public sealed override string[] SupportedFormats => Privivan.Text.StringUtility.EmptyArray;

		#endregion

		#region Public Methods

		public sealed override bool IsSupportedFormat(string strFormat) => true;

		public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
		{
			return objData is ShapeDragData;
		}

		public override ComTypes.TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
		{
			return ComTypes.TYMED.TYMED_HGLOBAL;
		}

		/// <summary>
		/// This class never reads data back from a stream.
		/// </summary>
		public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			return false;
		}

		public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			// Writing is not possible here; subclasses such as the clipboard serializer supply the
			// write.
			throw new System.ArgumentOutOfRangeException(nameof(e));
		}

		#endregion
	}
}
