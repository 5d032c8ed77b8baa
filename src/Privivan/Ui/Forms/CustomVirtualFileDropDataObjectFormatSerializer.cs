/*
 * A virtual-file serializer whose file list and file content both come from two delegates supplied
 * at construction. For the descriptor formats and FileContents, it claims support in WriteComData
 * mode for any data, without checking its type. Listing files is passed to the first delegate and
 * stream writing to the second. A missing delegate, or one that returns false, makes the operation
 * throw instead of reporting failure.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A custom virtual file drop data object format serializer.
    /// </summary>
    public sealed class CustomVirtualFileDropDataObjectFormatSerializer : VirtualFileDropDataObjectFormatSerializer
    {
        private readonly CustomVirtualFileDropDataObjectFormatVirtualFilesCallback m_objVirtualFilesCallback;
        private readonly CustomVirtualFileDropDataObjectFormatFileContentsCallback m_objFileContentsCallback;

        /// <summary>
        /// Either delegate may be null; the operation that needs it then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CustomVirtualFileDropDataObjectFormatSerializer(CustomVirtualFileDropDataObjectFormatVirtualFilesCallback objVirtualFilesCallback, CustomVirtualFileDropDataObjectFormatFileContentsCallback objFileContentsCallback)
        {
            m_objVirtualFilesCallback = objVirtualFilesCallback;
            m_objFileContentsCallback = objFileContentsCallback;
        }

        /// <summary>
        /// Checks if the data is supported.
        /// </summary>
        public override sealed bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Unlike the auto-generating serializer, no data type is checked here, so any value is
            // accepted in WriteComData mode.
            if (IsFormatEqual(strFormat, FileGroupDescriptor) || IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                    return true;
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                    return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        /// <summary>
        /// Tries to get the virtual files from the specified data.
        /// </summary>
        public override bool TryGetVirtualFiles(DataStore objStore, object objData, out IList<IVirtualFileDrop> objOutFiles)
        {
            if (m_objVirtualFilesCallback != null)
            {
                // The delegate's list is returned as is, without being copied.
                if (m_objVirtualFilesCallback(objData, out IList<IVirtualFileDrop> objVirtualFileDrop))
                {
                    objOutFiles = objVirtualFileDrop;
                    return true;
                }
            }

            throw new ArgumentOutOfRangeException("objData");
        }

        /// <summary>
        /// Tries to write the virtual file content to the provided <see cref="DataObjectFormatSerializerStreamWriteArgs"/> instance.
        /// </summary>
        protected override bool TryWriteVirtualFileContentToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            if (m_objFileContentsCallback != null)
            {
                // Any further handling of e depends entirely on the delegate, which must write
                // into e itself.
                if (m_objFileContentsCallback(e))
                    return true;
            }

            throw new ArgumentOutOfRangeException("e");
        }
    }
}
