/*
 * Moves lists of file names in three formats. FileDrop is a DROPFILES header followed by
 * null-separated paths, while FileName and FileNameW each carry one path as ANSI or Unicode text.
 * Reading turns each format into a string array split on null characters; writing takes any IList
 * of strings. IsSupportedData accepts only non-empty lists, and that check is what lets the
 * single-name formats write element zero. Only FileDrop may use a file as its medium, and an
 * unknown format makes GetSupportedMediumTypes throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using Privivan.Io;
using Privivan.Text;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    public class FileDropDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        public const string FileName = "FileName";
        public const string FileNameW = "FileNameW";

        public static readonly FileDropDataObjectFormatSerializer Default = new FileDropDataObjectFormatSerializer();

        public static readonly string[] FileDropFormats = new string[] { DataFormats.FileDrop, FileName, FileNameW };

        public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
        {
            if (IsFormatEqual(strFormat, DataFormats.FileDrop))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Files (Drop)", ResultName = "Files" };
            }
            if (IsFormatEqual(strFormat, FileName))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "File (ANSI)", ResultName = "File" };
            }
            if (IsFormatEqual(strFormat, FileNameW))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "File (Unicode)", ResultName = "File" };
            }
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        public override string[] SupportedFormats
        {
            get
            {
                return FileDropFormats;
            }
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Even a non-empty list is rejected for a format other than the three listed.
            if (objData is IList<string> objFileNameList)
            {
                if (IsFormatEqual(strFormat, DataFormats.FileDrop))
                {
                    return objFileNameList.Count > 0;
                }
                else if (IsFormatEqual(strFormat, FileName) || IsFormatEqual(strFormat, FileNameW))
                {
                    return objFileNameList.Count > 0;
                }
            }
            return false;
        }

        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            if (IsFormatEqual(strFormat, DataFormats.FileDrop))
            {
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            }
            else if (IsFormatEqual(strFormat, FileName) || IsFormatEqual(strFormat, FileNameW))
            {
                // The single-name formats are offered only in memory or as a stream.
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_ISTREAM;
            }
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            string strFormat = e.Format;
            Stream objStream = e.Stream;
            if (IsFormatEqual(strFormat, DataFormats.FileDrop))
            {
                // Read returns how many bytes the header took, and fWide says whether the list
                // that follows is UTF-16 or ANSI.
                int intHeaderSize = objStream.Read(out NativeMethods.DROPFILES objHeader);

                bool bWide = objHeader.fWide;
                Encoding objEncoding = bWide ? NativeMethods.UNICODE : NativeMethods.ANSI;

                // pFiles is the offset from the start of the header to the list, so any bytes
                // between them are skipped. For example, pFiles 24 after a 20-byte header skips 4
                // bytes, while equal values skip none.
                int intDataSize = (int) objHeader.pFiles - intHeaderSize;
                if (intDataSize > 0)
                {
                    objStream.Seek(intDataSize, SeekOrigin.Current);
                }

                using (StreamReader objReader = objStream.CreateReader(objEncoding))
                {
                    string strFileList = objReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(strFileList))
                    {
                        // The list is null-terminated paths with one extra null at the end.
                        // Splitting with RemoveEmptyEntries drops the empty pieces, so "a\0b\0\0"
                        // yields a and b.
                        string[] objFileList = strFileList.Split(StringUtility.NullCharArray, StringSplitOptions.RemoveEmptyEntries);
                        if (objFileList != null && objFileList.Length > 0)
                        {
                            e.Data = objFileList;
                            return true;
                        }
                    }
                }
            }
            else if (IsFormatEqual(strFormat, FileName))
            {
                // FileName holds one ANSI path. It is split the same way, so trailing nulls do not
                // end up in the name.
                using (StreamReader objReader = objStream.CreateReader(NativeMethods.ANSI))
                {
                    string strFileList = objReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(strFileList))
                    {
                        string[] objFileList = strFileList.Split(StringUtility.NullCharArray, StringSplitOptions.RemoveEmptyEntries);
                        if (objFileList != null && objFileList.Length > 0)
                        {
                            e.Data = objFileList;
                            return true;
                        }
                    }
                }
            }
            else if (IsFormatEqual(strFormat, FileNameW))
            {
                // Same as FileName, but the text is Unicode.
                using (StreamReader objReader = objStream.CreateReader(NativeMethods.UNICODE))
                {
                    string strFileList = objReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(strFileList))
                    {
                        string[] objFileList = strFileList.Split(StringUtility.NullCharArray, StringSplitOptions.RemoveEmptyEntries);
                        if (objFileList != null && objFileList.Length > 0)
                        {
                            e.Data = objFileList;
                            return true;
                        }
                    }
                }
            }
            // Empty text, text made only of nulls, or an unknown format returns false and leaves
            // Data unset.
            return false;
        }

        public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            if (e.Data is IList<string> objFileNameList)
            {
                Stream objStream = e.Stream;
                if (IsFormatEqual(e.Format, DataFormats.FileDrop))
                {
                    // Wide output is chosen when the platform's default character size is more
                    // than one byte, and fWide records that choice for readers.
                    bool bWide = Marshal.SystemDefaultCharSize != 1;

                    // pFiles is set to the header size, so the name list starts right after the
                    // header.
                    NativeMethods.DROPFILES objHeader = new NativeMethods.DROPFILES
                    {
                        pFiles = (uint)Marshal.SizeOf(typeof(NativeMethods.DROPFILES)),
                        pt = NativeMethods.POINT.Empty,
                        fNC = false,
                        fWide = bWide
                    };
                    objStream.Write(ref objHeader);

                    Encoding objEncoding = bWide ? Encoding.Unicode : Encoding.Default;
                    for (int i = 0; i < objFileNameList.Count; i++)
                    {
                        string strFileName = objFileNameList[i];
                        // Null, empty and blank names are skipped, so they leave no empty entries
                        // in the list.
                        if (!string.IsNullOrWhiteSpace(strFileName))
                        {
                            objStream.Write(strFileName, objEncoding, true);
                        }
                    }

                    // One more null after the last name ends the list.
                    char chTerminator = '\0';
                    objStream.Write(ref chTerminator);
                    return true;
                }
                else if (IsFormatEqual(e.Format, FileName))
                {
                    // Only the first name is written. IsSupportedData's non-empty check is what
                    // keeps index zero valid.
                    objStream.Write(objFileNameList[0], NativeMethods.ANSI, true);
                    objStream.Flush();
                    return true;
                }
                else if (IsFormatEqual(e.Format, FileNameW))
                {
                    objStream.Write(objFileNameList[0], NativeMethods.UNICODE, true);
                    objStream.Flush();
                    return true;
                }
            }
            // Data that is not a string list, or a format outside the three, throws rather than
            // returning false.
            throw new ArgumentOutOfRangeException(nameof(e));
        }
    }
}
