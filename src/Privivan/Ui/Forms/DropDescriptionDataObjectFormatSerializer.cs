/*
 * Converts between DropDescription objects and the native DROPDESCRIPTION structure, the text and
 * icon type the shell shows beneath a drag image. Both directions copy the structure as one raw
 * block through StreamUtility. Only the single DropDescription format is handled.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Io;
using Privivan.Text;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    public class DropDescriptionDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        public const string DropDescription = "DropDescription";

        public static readonly DropDescriptionDataObjectFormatSerializer Default = new DropDescriptionDataObjectFormatSerializer();

        public static readonly string[] DropDescriptionFormats = new string[] { DropDescription };

        public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
        {
            // This format has no descriptor, so every call throws.
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        public override string[] SupportedFormats
        {
            get
            {
                return DropDescriptionFormats;
            }
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            return objData is Privivan.Ui.Forms.DropDescription;
        }

        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            // Any byte-based medium is accepted, because the structure is read and written as a
            // stream.
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            if (IsFormatEqual(e.Format, DropDescriptionDataObjectFormatSerializer.DropDescription))
            {
                // The whole structure is read in one block. Its type field is cast through short
                // to EDropImageType, and the two strings are copied as they are.
                StreamUtility.ReadStruct(e.Stream, out NativeMethods.DROPDESCRIPTION objDropDescription);
                e.Data = new Privivan.Ui.Forms.DropDescription()
                {
                    ImageType = (EDropImageType) (short)objDropDescription.type,
                    Message = objDropDescription.szMessage,
                    Insert = objDropDescription.szInsert
                };
                return true;
            }
            return false;
        }

        public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            if (IsFormatEqual(e.Format, DropDescription))
            {
                if (e.Data is Privivan.Ui.Forms.DropDescription objDropDescription)
                {
                    // Both strings are cut to 259 characters so they fit the structure's
                    // MAX_PATH-sized buffers with room left for the terminating null.
                    StreamUtility.WriteStruct(e.Stream, new NativeMethods.DROPDESCRIPTION
                    {
                        type = objDropDescription.ImageType,
                        szMessage = StringUtility.Truncate(objDropDescription.Message, 259),
                        szInsert = StringUtility.Truncate(objDropDescription.Insert, 259)
                    });
                    return true;
                }
            }
            // Unlike the read path, a mismatched format or data type throws instead of returning
            // false.
            throw new ArgumentOutOfRangeException(nameof(e));
        }
    }
}
