/*
 * Passes STGMEDIUM values through a data object for any format name. IsSupportedFormat accepts
 * every name while SupportedFormats lists none, so the serializer names no format of its own yet
 * takes whatever format is asked for. Reads and writes go through NativeMethods.CopyStgMedium, and
 * both stream methods throw NotSupportedException.
 */
using Privivan.Windows.Win32;
using System;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Text;

namespace Privivan.Ui.Forms
{
	public class StorageMediumDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		public static readonly StorageMediumDataObjectFormatSerializer Default = new StorageMediumDataObjectFormatSerializer();

		#region Constructors

		public StorageMediumDataObjectFormatSerializer()
		{
		}

		#endregion

		#region Methods
		#region Public Properties

		public override string[] SupportedFormats => StringUtility.EmptyArray;

		#endregion

		#region Public Methods

		public override bool IsSupportedFormat(string strFormat)
		{
			return true;
		}

		public override bool IsSupportedData(string strFormat, object objData,
			EDataObjectFormatSerializerMode intMode)
		{
			return objData is STGMEDIUM;
		}

		public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex,
			EDataObjectFormatSerializerMode intMode)
		{
			// All six medium kinds are offered, including GDI and enhanced metafile handles,
			// because the data may be a medium of any type.
			return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM
			       | TYMED.TYMED_ISTORAGE | TYMED.TYMED_GDI | TYMED.TYMED_ENHMF;
		}

		public override bool TryReadDataFromStorageMedium(CustomDataObject objDataObject, DataStore objDataStore,
			in STGMEDIUM objInStorageMedium, string strFormat, int intIndex, out object objOutData)
		{
			// The incoming medium is handed to CopyStgMedium and the result becomes the data,
			// regardless of strFormat or intIndex.
			objOutData = NativeMethods.CopyStgMedium(objInStorageMedium);
			return true;
		}

		public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			throw new NotSupportedException();
		}

		public override bool TryWriteDataToStorageMedium(CustomDataObject objDataObject, DataStore objStore,
			in FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium, string strFormat, object objData,
			bool bAllocateNew)
		{
			// Only a boxed STGMEDIUM is written. It is passed to CopyStgMedium together with the
			// caller's medium by reference, and bAllocateNew is not consulted.
			if (objData is STGMEDIUM storageMedium)
			{
				NativeMethods.CopyStgMedium(storageMedium, ref objInOutStorageMedium);
				return true;
			}
			return false;
		}

		public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			throw new NotSupportedException();
		}

		#endregion

		#endregion
	}
}
