/*
 * Carries a Control object on a data object under the Owner Control format. It accepts any Control
 * for any format name and mode, offers only an HGLOBAL medium, and throws NotSupportedException
 * for both stream read and stream write, so the control is never turned into bytes here.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Can be used to serialize the owner control that will be send with the data object. Only use internal e.g. drag and drop operations.
	/// </summary>
	public sealed class OwnerControlDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		#region Objects

		public static readonly OwnerControlDataObjectFormatSerializer Default =
			new OwnerControlDataObjectFormatSerializer();

		#region Formats

		public const string OwnerControl = "Owner Control";

		public static readonly string[] OwnerControlFormats =
		{
			OwnerControl
		};

		#endregion

		#endregion

		#region Constructors

		public OwnerControlDataObjectFormatSerializer()
		{
		}

		#endregion

		#region Properties

		#region Public Properties

		public override string[] SupportedFormats => OwnerControlFormats;

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		public override bool IsSupportedData(string strFormat, object objData,
			EDataObjectFormatSerializerMode intMode)
		{
			// The format and the mode are not checked: the type test alone decides.
			return objData is Control;
		}

		public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex,
			EDataObjectFormatSerializerMode intMode)
		{
			// HGLOBAL is the only medium offered, whatever the format, index or mode.
			return TYMED.TYMED_HGLOBAL;
		}

		public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			throw new NotSupportedException();
		}

		public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			throw new NotSupportedException();
		}

		#endregion

		#endregion
	}
}
