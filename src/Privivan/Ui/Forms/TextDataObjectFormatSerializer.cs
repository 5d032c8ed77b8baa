/*
 * Reads and writes plain string data for the Windows Forms text formats, choosing the byte
 * encoding from the format name. GetTextEncoding is the one mapping used by both
 * TryReadDataFromStream and TryWriteDataToStream, so a format must appear there as well as in
 * TextFormats, or both directions throw. GetData and TryGetText are the virtual hooks around that
 * path: a subclass can turn the string it reads into another object and pull the text to write out
 * of other data. Only the Text format is also offered as an automatic virtual file, with the
 * extension txt.
 */
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System.Text;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System;
using System.Windows.Forms;
using Privivan.Io;
using System.Globalization;

namespace Privivan.Ui.Forms
{
	public class TextDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		public static readonly TextDataObjectFormatSerializer Default = new TextDataObjectFormatSerializer();

		#region Objects
		#region Formats

		public static readonly string[] TextFormats =
		{
			DataFormats.Text,
			DataFormats.OemText,
			DataFormats.UnicodeText,
			DataFormats.StringFormat,
			DataFormats.CommaSeparatedValue,
			DataFormats.Html,
			DataFormats.Rtf
		};

		#endregion

		#endregion

		#region Constructors

		public TextDataObjectFormatSerializer()
		{

		}
		#endregion

		#region Methods

		public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
		{
			if (IsFormatEqual(strFormat, DataFormats.Text))
			{
				// Every text variant shares the ResultName Text and differs only in DisplayName,
				// while Html has a result name of its own.
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (Unformatted)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.StringFormat))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (String)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.UnicodeText))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (Unicode)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.OemText))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (OEM)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.Rtf))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (Rich Text Format)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.CommaSeparatedValue))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Text (Comma Separated Values)",
					ResultName = "Text"
				};
			}
			if (IsFormatEqual(strFormat, DataFormats.Html))
			{
				return new DataObjectFormatDescriptor
				{
					DisplayName = "Html",
					ResultName = "Html"
				};
			}
			// Any name outside these seven formats throws rather than returning a default
			// descriptor.
			throw new ArgumentOutOfRangeException(nameof(strFormat));
		}

		public override bool TryGetAutoVirtualFileExtension(string strFormat, out string strOutFileExtension)
		{
			if (IsFormatEqual(strFormat, DataFormats.Text))
			{
				strOutFileExtension = "txt";
				return true;
			}
			strOutFileExtension = null;
			return false;

		}

		public override TYMED GetAutoVirtualSupportedMediumTypes(LocalDataStore objStore, string strFormat)
		{
			// Formats without an automatic virtual file answer TYMED_NULL, meaning no medium at
			// all.
			if (IsFormatEqual(strFormat, DataFormats.Text))
			{
				return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
			}
			return TYMED.TYMED_NULL;
		}
		#endregion

		#region Properties
		#region Public Properties

		public override string[] SupportedFormats => TextFormats;

		#endregion
		#endregion

		#region Methods
		#region Public Methods

		public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
		{
			// Any string is accepted whatever the format or mode. The format name is only checked
			// when the encoding is chosen during a read or write.
			return objData is string;
		}

		protected virtual Encoding GetTextEncoding(string strFormat)
		{
			// Html is UTF-8. Text, String, Rtf, OEM text and CSV use NativeMethods.ANSI, and
			// UnicodeText uses NativeMethods.UNICODE. Any other name throws, which stops both
			// reading and writing for that name.
			if (IsFormatEqual(strFormat, DataFormats.Html))
			{
				return NativeMethods.UTF8;
			}
			else if (IsFormatEqual(strFormat, DataFormats.Text) ||
					 IsFormatEqual(strFormat, DataFormats.StringFormat) ||
					 IsFormatEqual(strFormat, DataFormats.Rtf) ||
					 IsFormatEqual(strFormat, DataFormats.OemText) ||
					 IsFormatEqual(strFormat, DataFormats.CommaSeparatedValue))
			{
				return NativeMethods.ANSI;
			}
			else if (IsFormatEqual(strFormat, DataFormats.UnicodeText))
			{
				return NativeMethods.UNICODE;
			}
			else
			{
				throw new ArgumentOutOfRangeException(nameof(strFormat));
			}
		}

		public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
		{
			return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
		}

		public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
            Stream objStream = e.Stream;
            Encoding encoding = GetTextEncoding(e.Format);
            // The whole stream is decoded with the format's encoding before GetData sees the
            // string.
            string strData = objStream.ReadString(encoding);
			e.Data = GetData(strData);
			return true;
		}

		protected virtual object GetData(string strValue)
		{
			return strValue;
		}

		protected virtual bool TryGetText(DataObjectFormatWriteArgs e, out string strOutText)
        {
            // The cast requires e.Data to be a string. Override this method to produce the text
            // from other data.
            strOutText = (string) e.Data;
            return true;
        }

		public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
            if (TryGetText(e, out var strText))
            {
                Encoding encoding = GetTextEncoding(e.Format);
                Stream objStream = e.Stream;
                // The text is encoded with the same mapping used for reading, and the stream is
                // flushed so the bytes reach it before true is returned.
                objStream.Write(strText, encoding, true);
                objStream.Flush();
                return true;
            }
            return false;
		}


		#endregion
		#endregion
	}
}
