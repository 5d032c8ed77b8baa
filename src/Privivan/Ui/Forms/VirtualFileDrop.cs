/*
 * A base virtual file record. The filename is fixed at construction, while size, attributes and
 * timestamps are optional and can be changed. Each optional value is nullable, so an unset value
 * stays distinguishable from zero or a default date.
 */
using System;
using System.Diagnostics;
using System.IO;

using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a virtual file drop.
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Filename = {Filename}, Length = {Length}, Attributes = {Attributes}, Creation = {Creation}, LastAccess = {LastAccess}, LastWrite = {LastWrite}")]
    public class VirtualFileDrop : IVirtualFileDrop
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFileDrop"/> class.
        /// </summary>
        public VirtualFileDrop(string strFilename)
        {
            Filename = strFilename;
        }

        #region General

        public string Filename { get; private set; }

        /// <summary>
        /// Null means no length was set, which is not the same as a length of 0.
        /// </summary>
        public long? Length { get; set; }

        public FileAttributes? Attributes { get; set; }

        public DateTime? Creation { get; set; }

        public DateTime? LastAccess { get; set; }

        public DateTime? LastWrite { get; set; }

        #endregion
    }
}
