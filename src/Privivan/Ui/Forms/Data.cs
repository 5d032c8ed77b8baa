/*
 * Defines named clipboard and drag-and-drop formats, each paired with a serializer, and several
 * serializers that turn .NET objects into stream content and back. DataObjectFormat instances are
 * shared static values grouped into arrays, and Contains looks a name up in such a group.
 * SerializableDataObjectFormatSerializer and CustomStreamDataObjectFormatSerializer derive from
 * StreamDataObjectFormatSerializer. The serializable one falls back to the plain stream behaviour
 * when its marker is absent. The three custom serializers pass conversion to callbacks given at
 * construction and accept any data in WriteComData mode.
 */
namespace Privivan.Ui.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;
    using Privivan.Io;
    using Privivan.Text;
    using Privivan.Ui;
    using Privivan.Windows.Win32;
    using NativeMethods = Privivan.Windows.Win32.NativeMethods;

    /// <summary>
    /// A format is only a name plus the serializer that converts its payload, with no other state,
    /// so the static instances below can be shared by every caller.
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Name = {FormatName}, Serializer = {Serializer}")]
    public class DataObjectFormat
    {
        public static readonly DataObjectFormat Text = new DataObjectFormat(DataFormats.Text, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat OemText = new DataObjectFormat(DataFormats.OemText, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat UnicodeText = new DataObjectFormat(DataFormats.UnicodeText, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat StringFormat = new DataObjectFormat(DataFormats.StringFormat, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat CommaSeparatedValue = new DataObjectFormat(DataFormats.CommaSeparatedValue, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Html = new DataObjectFormat(DataFormats.Html, TextDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Rtf = new DataObjectFormat(DataFormats.Rtf, TextDataObjectFormatSerializer.Default);

        /// <summary>
        /// Text-family group; Contains matches entries by name without regard to letter case.
        /// </summary>
        public static readonly DataObjectFormat[] TextFormats = new DataObjectFormat[] { Text, StringFormat, UnicodeText, OemText };

        public static readonly DataObjectFormat Serializable = new DataObjectFormat(DataFormats.Serializable, SerializableDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat FileDrop = new DataObjectFormat(DataFormats.FileDrop, FileDropDataObjectFormatSerializer.Default);

        /// <summary>
        /// These two shell format names share the FileDrop serializer, so all three names are
        /// handled by the same conversion code.
        /// </summary>
        public static readonly DataObjectFormat FileNameW = new DataObjectFormat("FileNameW", FileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat FileName = new DataObjectFormat("FileName", FileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat[] FileDropFormats = new DataObjectFormat[] { FileDrop, FileNameW, FileName };

        /// <summary>
        /// Virtual file formats, where content is delivered through FileContents instead of as
        /// paths on disk; PreferredDropEffect and OleClipboardPersistOnFlush use the same
        /// serializer but belong to no group array.
        /// </summary>
        public static readonly DataObjectFormat FileGroupDescriptorW = new DataObjectFormat("FileGroupDescriptorW", VirtualFileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat FileGroupDescriptor = new DataObjectFormat("FileGroupDescriptor", VirtualFileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat FileContents = new DataObjectFormat("FileContents", VirtualFileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat PreferredDropEffect = new DataObjectFormat("Preferred DropEffect", VirtualFileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat OleClipboardPersistOnFlush = new DataObjectFormat("OleClipboardPersistOnFlush", VirtualFileDropDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat[] FileGroupDescriptorFormats = new DataObjectFormat[] { FileGroupDescriptorW, FileGroupDescriptor };

        /// <summary>
        /// FileStreamFormats is FileDropFormats followed by FileGroupDescriptorFormats, covering
        /// both real paths and virtual files.
        /// </summary>
        public static readonly DataObjectFormat[] FileStreamFormats = new DataObjectFormat[] { FileDrop, FileNameW, FileName, FileGroupDescriptorW, FileGroupDescriptor };

        public static readonly DataObjectFormat Bitmap = new DataObjectFormat(DataFormats.Bitmap, BitmapDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Dib = new DataObjectFormat(DataFormats.Dib, BitmapDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Jpeg = new DataObjectFormat("JFIF", BitmapDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Png = new DataObjectFormat("PNG", BitmapDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Gif = new DataObjectFormat("GIF", BitmapDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat Tiff = new DataObjectFormat("Tiff", BitmapDataObjectFormatSerializer.Default);

        /// <summary>
        /// All six names use the bitmap serializer; Png comes first here and in ImageFormats.
        /// </summary>
        public static readonly DataObjectFormat[] BitmapFormats = new DataObjectFormat[] { Png, Bitmap, Dib, Jpeg, Gif, Tiff };

        public static readonly DataObjectFormat EnhancedMetafile = new DataObjectFormat(DataFormats.EnhancedMetafile, MetafileDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat MetafilePict = new DataObjectFormat(DataFormats.MetafilePict, MetafileDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat[] MetafileFormats = new DataObjectFormat[] { EnhancedMetafile, MetafilePict };

        public static readonly DataObjectFormat[] ImageFormats = new DataObjectFormat[] { Png, EnhancedMetafile, MetafilePict, Bitmap, Dib, Jpeg, Gif, Tiff };

        /// <summary>
        /// ImageAnyFormats is ImageFormats followed by the five FileStreamFormats entries, so image
        /// data can also be matched when it arrives as a file.
        /// </summary>
        public static readonly DataObjectFormat[] ImageAnyFormats = new DataObjectFormat[] { Png, EnhancedMetafile, MetafilePict, Bitmap, Dib, Jpeg, Gif, Tiff, FileDrop, FileNameW, FileName, FileGroupDescriptorW, FileGroupDescriptor };

        public static readonly DataObjectFormat EmbeddedObject = new DataObjectFormat("Embedded Object", OleObjectDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat EmbeddedSource = new DataObjectFormat("Embed Source", OleObjectDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat LinkedObject = new DataObjectFormat("Link Source", OleObjectDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat LinkedSource = new DataObjectFormat("Link Source", OleObjectDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat[] OleObjectFormats = new DataObjectFormat[] { EmbeddedObject, EmbeddedSource, LinkedObject, LinkedSource };

        public static readonly DataObjectFormat ObjectDescriptor = new DataObjectFormat("Object Descriptor", ObjectDescriptorDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat DropDescription = new DataObjectFormat("DropDescription", DropDescriptionDataObjectFormatSerializer.Default);

        public static readonly DataObjectFormat OwnerControl = new DataObjectFormat("Owner Control", OwnerControlDataObjectFormatSerializer.Default);

        /// <summary>
        /// FormatName and Serializer stay null until a derived class sets them through the
        /// protected setters.
        /// </summary>
        protected DataObjectFormat()
        {
            // used for derived classes
        }

        /// <summary>
        /// Neither argument is checked here.
        /// </summary>
        public DataObjectFormat(string strFormatName, DataObjectFormatSerializer objSerializer)
        {
            FormatName = strFormatName;
            Serializer = objSerializer;
        }

        public string FormatName { get; protected set; }

        public DataObjectFormatSerializer Serializer { get; protected set; }

        /// <summary>
        /// objFind must not be null because its FormatName is read directly; matching is by name
        /// only, so two instances with equal names count as the same format.
        /// </summary>
        public static bool Contains(IList<DataObjectFormat> objFormats, DataObjectFormat objFind)
        {
            return Contains(objFormats, objFind.FormatName);
        }

        /// <summary>
        /// Linear scan with ordinal, case-insensitive comparison; for example
        /// Contains(FileDropFormats, "filenamew") returns true at the second entry, and an empty
        /// list returns false.
        /// </summary>
        public static bool Contains(IList<DataObjectFormat> objFormats, string strFormatName)
        {
            for (int i = 0; i < objFormats.Count; i++)
            {
                DataObjectFormat objFormat = objFormats[i];
                if (string.Equals(strFormatName, objFormat.FormatName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Metafile serializer whose conversion is handed to a callback given at construction.
    /// </summary>
    public sealed class CustomMetafileDataObjectFormatSerializer : MetafileDataObjectFormatSerializer
    {
        private readonly MetafileDataObjectFormatCallback m_objCallback;

        public CustomMetafileDataObjectFormatSerializer(MetafileDataObjectFormatCallback objCallback)
        {
            m_objCallback = objCallback;
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // In WriteComData mode any data is accepted and the callback decides later; other
            // modes keep the base metafile rules.
            if ((intMode == EDataObjectFormatSerializerMode.WriteComData))
            {
                return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetMetafileFromData(MetafileDataObjectFormatArgs e)
        {
            // A null callback makes every request return false instead of throwing.
            return ((m_objCallback != null) && m_objCallback(e));
        }
    }

    /// <summary>
    /// Bitmap counterpart of the metafile serializer above, with the same WriteComData rule and
    /// callback handling.
    /// </summary>
    public sealed class CustomBitmapDataObjectFormatSerializer : BitmapDataObjectFormatSerializer
    {
        private readonly BitmapDataObjectFormatCallback m_objCallback;

        public CustomBitmapDataObjectFormatSerializer(BitmapDataObjectFormatCallback objCallback)
        {
            m_objCallback = objCallback;
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            if ((intMode == EDataObjectFormatSerializerMode.WriteComData))
            {
                return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetBitmapFromData(BitmapDataObjectFormatArgs e)
        {
            // Returns false when no callback was supplied, otherwise whatever the callback
            // reports.
            return ((m_objCallback != null) && m_objCallback(e));
        }
    }

    /// <summary>
    /// Stream serializer that passes both directions to separate callbacks; either may be null, and
    /// that direction then always returns false.
    /// </summary>
    public sealed class CustomStreamDataObjectFormatSerializer : StreamDataObjectFormatSerializer
    {
        private readonly CustomStreamDataObjectFormatSerializeCallback m_objSerializeCallback;

        private readonly CustomStreamDataObjectFormatDeserializeCallback m_objDeserializeCallback;

        public CustomStreamDataObjectFormatSerializer(CustomStreamDataObjectFormatSerializeCallback objSerializeCallback, CustomStreamDataObjectFormatDeserializeCallback objDeserializeCallback)
        {
            m_objSerializeCallback = objSerializeCallback;
            m_objDeserializeCallback = objDeserializeCallback;
        }

        /// <summary>
        /// The list is empty, but IsSupportedFormat accepts every name, so support is decided there
        /// and not from this list.
        /// </summary>
        public override string[] SupportedFormats => StringUtility.EmptyArray;

        public override bool IsSupportedFormat(string strFormat)
        {
            return true;
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Outside WriteComData this defers to the base rule, which accepts only Stream data.
            if ((intMode == EDataObjectFormatSerializerMode.WriteComData))
            {
                return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            return ((m_objSerializeCallback != null) && m_objSerializeCallback(e));
        }

        public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            return ((m_objDeserializeCallback != null) && m_objDeserializeCallback(e));
        }
    }

    /// <summary>
    /// Writes objects with BinaryFormatter after a fixed marker and reads them back only when a
    /// stream starts with that marker; any other content is treated as a raw stream.
    /// </summary>
    public class SerializableDataObjectFormatSerializer : StreamDataObjectFormatSerializer
    {
        /// <summary>
        /// The marker is the 16 bytes of a fixed Guid; reads compare against it byte by byte.
        /// </summary>
        private static readonly byte[] SerializedObjectId = new Guid(0xfd9ea796, 0x3b13, 0x4370, 0xa6, 0x79, 0x56, 0x10, 0x6b, 0xb2, 0x88, 0xfb).ToByteArray();

        public static readonly SerializableDataObjectFormatSerializer Default = new SerializableDataObjectFormatSerializer();

        public SerializableDataObjectFormatSerializer()
        {
        }

        public override string[] SupportedFormats => StringUtility.EmptyArray;

        public override bool IsSupportedFormat(string strFormat)
        {
            return true;
        }

        /// <summary>
        /// Accepts Stream instances or types carrying the serializable flag; unlike
        /// IsSerializableObject, an ISerializable implementation without that flag is rejected
        /// here.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            if (objData is Stream)
            {
                return true;
            }
            if (objData.GetType().IsSerializable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same medium set is returned whatever the store, format, index or mode.
        /// </summary>
        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        /// <summary>
        /// TryWriteDataToStream uses this as its gate before formatting, and derived classes can
        /// override it.
        /// </summary>
        protected virtual bool IsSerializableObject(object objData)
        {
            if (objData is System.Runtime.Serialization.ISerializable)
            {
                return true;
            }
            else if (objData.GetType().IsSerializable)
            {
                return true;
            }
            return false;
        }

        public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            Stream objStream = e.Stream;
            // Length and Position are both read, so the stream has to support seeking.
            long lngLength = objStream.Length;
            long lngCurrent = objStream.Position;
            // The stream must be strictly longer than the marker; a 16-byte stream holding only
            // the marker skips detection and is returned raw by the base class.
            if (lngLength > (SerializedObjectId.Length))
            {
                byte[] bytSerializedObjectId = StreamUtility.ToArray(objStream, SerializedObjectId.Length);
                // Rewinding here means a failed match leaves the stream where it started for the
                // base fallback.
                objStream.Position = lngCurrent;
                bool bIsMatch = true;
                for (int i = 0; i < SerializedObjectId.Length; i++)
                {
                    if (bytSerializedObjectId[i] != SerializedObjectId[i])
                    {
                        bIsMatch = false;
                        break;
                    }
                }
                if (bIsMatch)
                {
                    try
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        // Skips past the marker so the formatter starts at the payload; from a
                        // start position of 0 that is byte 16.
                        objStream.Position = lngCurrent + SerializedObjectId.Length;
                        e.Data = objFormatter.Deserialize(objStream);
                    }
                    catch (Exception ex)
                    {
                        // Errors are rethrown rather than falling back, so a stream with the
                        // marker but an unreadable payload raises an exception.
                        throw ExceptionUtility.PreserveStackTrace(ex);
                    }
                    return true;
                }
            }
            // Without a match the base class hands back the stream itself as the data.
            return base.TryReadDataFromStream(e);
        }

        public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            // Stream data replaces the output stream as is, with no marker, so a later read of it
            // takes the raw-stream path.
            Stream objSource = e.Data as Stream;
            if ((objSource != null))
            {
                e.Stream = objSource;
                return true;
            }
            object objData = e.Data;
            if (!IsSerializableObject(objData))
            {
                // Thrown for objects that are neither ISerializable nor of a serializable type.
                throw new ArgumentOutOfRangeException("objData");
            }
            Stream objStream = e.Stream;
            try
            {
                // leaveOpen is true so disposing the writer does not close the caller's stream;
                // the marker goes first so TryReadDataFromStream can recognise the payload.
                using(BinaryWriter objWriter = new BinaryWriter(objStream, System.Text.Encoding.Default, true))
                {
                    // note that we can't prefix the stream with any custom headers since we need to allow for generic serialization
                    // we can however prepend our object serialization signature
                    objWriter.Write(SerializedObjectId);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The formatter writes straight to the stream, after the marker bytes already
                    // written there.
                    objFormatter.Serialize(objStream, objData);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionUtility.PreserveStackTrace(ex);
            }
            return true;
        }
    }

    /// <summary>
    /// Base stream serializer: data passes through as a Stream reference in both directions, and
    /// this class does no conversion.
    /// </summary>
    public class StreamDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        public static readonly StreamDataObjectFormatSerializer Default = new StreamDataObjectFormatSerializer();

        public StreamDataObjectFormatSerializer()
        {
        }

        public override string[] SupportedFormats => StringUtility.EmptyArray;

        public override bool IsSupportedFormat(string strFormat)
        {
            return true;
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Only Stream instances are accepted, whatever the format or mode.
            return (objData is Stream);
        }

        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        public override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            // The source stream itself becomes the data, so its position and lifetime stay shared
            // with whoever supplied it.
            e.Data = e.Stream;
            return true;
        }

        public override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            Stream objData = e.Data as Stream;
            if ((objData != null))
            {
                e.Stream = objData;
                return true;
            }
            // Any non-Stream data is rejected, since this class has no way to turn it into bytes.
            throw new ArgumentOutOfRangeException("e");
        }
    }

    /// <summary>
    /// Text serializer that accepts every format name and differs from its base only in the
    /// encoding it reports.
    /// </summary>
    public sealed class XmlDataObjectFormatSerializer : TextDataObjectFormatSerializer
    {
        public static readonly XmlDataObjectFormatSerializer Default = new XmlDataObjectFormatSerializer();

        public XmlDataObjectFormatSerializer()
        {
        }

        public override string[] SupportedFormats => StringUtility.EmptyArray;

        public override bool IsSupportedFormat(string strFormat)
        {
            return true;
        }

        protected override System.Text.Encoding GetTextEncoding(string strFormat)
        {
            // The same encoding is returned for every format name, so the format argument has no
            // effect here.
            return NativeMethods.UTF8;
        }
    }
}
