/*
 * Reads two drag-image values from a data object: IsShowingLayered as a boolean and DragWindow as
 * a window handle. IsSupportedData, GetSupportedMediumTypes and TryReadDataFromStream all branch
 * on the same two format names, so a new format has to be added to each of them and to
 * DragSourceHelperFormats. Writing through a stream is refused, and writing to a storage medium is
 * left to the base class.
 */
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System;

namespace Privivan.Ui.Forms
{
	public class DragSourceHelperDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		public static readonly DragSourceHelperDataObjectFormatSerializer Default = new DragSourceHelperDataObjectFormatSerializer();

		#region Objects
		#region Formats

		public const string IsShowingLayered = "IsShowingLayered";
        public const string DragWindow = "DragWindow";

		public static readonly string[] DragSourceHelperFormats =
		{
			IsShowingLayered,
			DragWindow
		};
        #endregion

		#endregion

		#region Constructors

		public DragSourceHelperDataObjectFormatSerializer()
		{
		}

		#endregion

		#region Properties
		#region Public Properties

		public override string[] SupportedFormats => DragSourceHelperFormats;

		#endregion
		#endregion

		#region Methods
		#region Public Methods

		public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
		{
            if (IsFormatEqual(strFormat, IsShowingLayered))
            {
                // Only a boxed bool matches, so an int 0 or 1 stored under this format is
                // rejected.
                return objData is bool;
            }
            else if (IsFormatEqual(strFormat, DragWindow))
            {
                // Only a boxed IntPtr matches, so a handle stored as an int or long is rejected.
                return objData is IntPtr;
            }
            return false;
		}

		public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
		{
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE |
                    TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE;
        }

		public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
            string strFormat = e.Format;
            Stream objReader = e.Stream;
            if (IsFormatEqual(strFormat, IsShowingLayered))
            {
                // BinaryReader.ReadBoolean takes one byte and treats any nonzero value as true.
                // Disposing the reader also closes e.Stream, so the caller cannot reuse that
                // stream afterwards.
                using (BinaryReader br = new BinaryReader(objReader))
                {
                    e.Data = br.ReadBoolean();
                    return true;
                }
            }
            else if (IsFormatEqual(strFormat, DragWindow))
            {
                using (BinaryReader br = new BinaryReader(objReader))
                {
                    // The handle width follows the stream size. A stream of exactly 4 bytes is
                    // read as a 32-bit handle and widened to IntPtr, and any other length is read
                    // as 64 bits. This needs a stream whose Length is known, and a stream shorter
                    // than 8 bytes that is not 4 bytes long makes ReadInt64 throw
                    // EndOfStreamException.
                    if (objReader.Length == 4)
                    {
                        e.Data = new IntPtr(br.ReadInt32());
                    }
                    else
                    {
                        e.Data = new IntPtr(br.ReadInt64());
                    }
                    return true;
                }
            }
            return false;
		}

		public override bool TryWriteDataToStorageMedium(CustomDataObject objDataObject, DataStore objStore, in FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium, string strFormat, object objData, bool bAllocateNew)
		{
            return base.TryWriteDataToStorageMedium(objDataObject, objStore, objInFormatEtc, ref objInOutStorageMedium, strFormat,
                objData, bAllocateNew);
		}

		public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
            // Both formats can only be read through a stream, so every write request through a
            // stream throws.
            throw new ArgumentOutOfRangeException(nameof(e));
		}
        #endregion
        #endregion


	}
}
