/*
 * Reads and writes the Object Descriptor format as a native OBJECTDESCRIPTOR structure followed by
 * up to two strings, the full user type name and the source name. Each string is located through a
 * byte offset stored in the structure. Reading maps an empty GUID or non-positive size and
 * position to null. Writing converts size and location to pixels with the screen DPI and lays the
 * strings out after the structure. The descriptor to write comes from the overridable
 * TryGetObjectDescriptor, so subclasses can supply it from somewhere other than the stored data.
 */
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Privivan.Ui.Forms
{
    public class ObjectDescriptorDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        public const string ObjectDescriptor = "Object Descriptor";

        public ObjectDescriptorDataObjectFormatSerializer()
        {

        }

        /// <summary>
        /// A new one-element array is built on each call, so callers cannot alter a shared list.
        /// </summary>
        public sealed override string[] SupportedFormats
        {
            get
            {
                return new string[]
                {
                    ObjectDescriptorDataObjectFormatSerializer.ObjectDescriptor
                };
            }
        }

        /// <summary>
        /// Acceptance depends only on the data being an ObjectDescriptor; format and mode are
        /// ignored.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            return objData is ObjectDescriptor;
        }

        /// <summary>
        /// Every format, index and mode allows memory, file and stream media, which all go through
        /// the stream methods below.
        /// </summary>
        public sealed override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            if (IsFormatEqual(e.Format, ObjectDescriptor))
            {
                Stream objStream = e.Stream;
                NativeMethods.OBJECTDESCRIPTOR objObjectDescriptor;
                // The fixed-size structure is read first, starting at the stream's current
                // position.
                StreamUtility.Read(objStream, out objObjectDescriptor);

                string strFullUserTypeName = null;
                string strSrcOfCopy = null;

                // An offset of 0 means the string is absent. A positive offset is used as an
                // absolute stream position, so the structure is expected to begin at position 0.
                if (objObjectDescriptor.dwFullUserTypeName > 0)
                {
                    objStream.Position = objObjectDescriptor.dwFullUserTypeName;
                    strFullUserTypeName = StreamUtility.ReadString(objStream, NativeMethods.OLECHAR);
                }
                if (objObjectDescriptor.dwSrcOfCopy > 0)
                {
                    objStream.Position = objObjectDescriptor.dwSrcOfCopy;
                    strSrcOfCopy = StreamUtility.ReadString(objStream, NativeMethods.OLECHAR);
                }

                // An empty GUID becomes null. A size with any non-positive dimension becomes null,
                // and so does a location unless both coordinates are positive. For example, a
                // point (0, 5) is read as no location.
                e.Data = new ObjectDescriptor
                {
                    ClassId = objObjectDescriptor.clsid == System.Guid.Empty ? (System.Guid?)null : objObjectDescriptor.clsid,
                    DrawAspect = objObjectDescriptor.dwDrawAspect,
                    Size = objObjectDescriptor.sizel.Width <= 0 || objObjectDescriptor.sizel.Height <= 0 ? null : new ScaleUnitSizeF(objObjectDescriptor.sizel.ToSizeF(), EScaleUnit.Pixel),
                    Location = objObjectDescriptor.pointl.x <= 0 || objObjectDescriptor.pointl.y <= 0 ? null : new ScaleUnitPointF(objObjectDescriptor.pointl.ToPointF(), EScaleUnit.Pixel),
                    Status = objObjectDescriptor.dwStatus,
                    FullUserTypeName = strFullUserTypeName,
                    SourceName = strSrcOfCopy,
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// This format is never offered as an automatic virtual file; the matching medium types
        /// method below returns TYMED_NULL.
        /// </summary>
        public sealed override bool TryGetAutoVirtualFileExtension(string strFormat, out string strOutFileExtension)
        {
            strOutFileExtension = null;
            return false;
        }

        public sealed override TYMED GetAutoVirtualSupportedMediumTypes(LocalDataStore objStore, string strFormat)
        {
            return TYMED.TYMED_NULL;
        }

        public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            if (IsFormatEqual(e.Format, ObjectDescriptor))
            {
                if (TryGetObjectDescriptor(e, out ObjectDescriptor objObjectDescriptor))
                {
                    Stream objStream = e.Stream;

                    // cbSize doubles as the offset of the first string, since the strings are
                    // written right after the structure.
                    uint intSizeOfObjectDescriptor = (uint)Marshal.SizeOf<NativeMethods.OBJECTDESCRIPTOR>();

                    // Sizes and locations stored in other units are converted to pixels with the
                    // screen DPI; a null value is written as zero.
                    SizeF objSizeInPixel = objObjectDescriptor.Size == null ? SizeF.Empty : ScaleUnitUtility.Convert(objObjectDescriptor.Size.Size, objObjectDescriptor.Size.Unit, EScaleUnit.Pixel, ScreenDpiProvider.Default);
                    PointF objLocationInPixel = objObjectDescriptor.Location == null ? PointF.Empty : ScaleUnitUtility.Convert(objObjectDescriptor.Location.Location, objObjectDescriptor.Location.Unit, EScaleUnit.Pixel, ScreenDpiProvider.Default);

                    string strFullUserTypeName = objObjectDescriptor.FullUserTypeName;
                    // A null or whitespace-only name gets offset 0 and length 0, so it is neither
                    // written nor counted in the next offset.
                    int intFullUserTypeNameDataOffset = string.IsNullOrWhiteSpace(strFullUserTypeName) ? 0 : (int)intSizeOfObjectDescriptor;
                    int intFullUserTypeNameByteLength = string.IsNullOrWhiteSpace(strFullUserTypeName) ? 0 : NativeMethods.OLECHAR.GetByteCount(strFullUserTypeName) + EncodingUtility.GetNullCharWidthInBytes(NativeMethods.OLECHAR);

                    string strSourceName = objObjectDescriptor.SourceName;
                    // The source name starts after the full name's encoded bytes plus one null
                    // character. For example, a name of 20 bytes with a 2-byte terminator puts the
                    // source name at cbSize + 22; without a full name it starts at cbSize.
                    int intSourceNameDataOffset = string.IsNullOrWhiteSpace(strSourceName) ? 0 : (int)intSizeOfObjectDescriptor + intFullUserTypeNameByteLength;

                    // Pixel values are rounded up before being truncated to integers. For example,
                    // a size of 10.2 × 3.7 becomes 11 × 4.
                    NativeMethods.OBJECTDESCRIPTOR objObjectDescriptorStruct = new NativeMethods.OBJECTDESCRIPTOR
                    {
                        cbSize = intSizeOfObjectDescriptor,
                        clsid = objObjectDescriptor.ClassId ?? System.Guid.Empty,
                        dwDrawAspect = objObjectDescriptor.DrawAspect,
                        sizel = new NativeMethods.SIZE(objSizeInPixel.CeilingF().ToSize()),
                        pointl = new NativeMethods.POINT(PointUtility.CeilingF(objLocationInPixel).ToPoint()),
                        dwStatus = objObjectDescriptor.Status,
                        dwFullUserTypeName = intFullUserTypeNameDataOffset,
                        dwSrcOfCopy = intSourceNameDataOffset,
                    };
                    StreamUtility.Write(objStream, objObjectDescriptorStruct);
                    // The strings must follow in this order, full name then source name, to match
                    // the offsets computed above.
                    if (intFullUserTypeNameDataOffset > 0)
                    {
                        StreamUtility.Write(objStream, strFullUserTypeName, NativeMethods.OLECHAR);
                        objStream.Flush();
                    }
                    if (intSourceNameDataOffset > 0)
                    {
                        StreamUtility.Write(objStream, strSourceName, NativeMethods.OLECHAR);
                        objStream.Flush();
                    }
                }
                return true;
            }
            return false;
        }

        public static readonly ObjectDescriptorDataObjectFormatSerializer Default = new ObjectDescriptorDataObjectFormatSerializer();

        /// <summary>
        /// Default lookup used by stream writes: it succeeds only when the stored data is itself an
        /// ObjectDescriptor.
        /// </summary>
        protected virtual bool TryGetObjectDescriptor(DataObjectFormatSerializerStreamWriteArgs e, out ObjectDescriptor objOutObjectDescriptor)
        {
            if (e.Data is ObjectDescriptor objObjectDescriptor)
            {
                objOutObjectDescriptor = objObjectDescriptor;
                return true;
            }
            objOutObjectDescriptor = null;
            return false;
        }
    }
}
