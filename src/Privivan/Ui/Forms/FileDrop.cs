/*
 * Exposes a dropped file on disk through IFileStreamDrop by reading every value from the FileInfo
 * passed in. The nullable properties always carry a value here, because each comes straight from
 * FileInfo. If the file is missing when a value is read, the FileInfo call's own exception, such
 * as FileNotFoundException from Length, reaches the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using Privivan.Io;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Represents a file, which has been dragged and dropped into the application.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Filename = {Filename}, FullName = {FullName}, Length = {Length}, Attributes = {Attributes}, Creation = {Creation}, LastAccess = {LastAccess}, LastWrite = {LastWrite}")]
    public class FileDrop : IFileStreamDrop
    {
        /// <summary>
        /// No null check, so a null FileInfo makes every later property and GetStream throw
        /// NullReferenceException.
        /// </summary>
        public FileDrop(FileInfo objFileInfo)
        {
            FileInfo = objFileInfo;
        }

        public FileInfo FileInfo
        {
            get;
            private set;
        }
        #region IFileStreamDrop Members

        public string Filename
        {
            get { return FileInfo.Name; }
        }

        public string DirectoryName
        {
            get { return FileInfo.DirectoryName; }
        }
        public string FullName
        {
            get { return FileInfo.FullName; }
        }

        public long? Length
        {
            get { return FileInfo.Length; }
        }

        public FileAttributes? Attributes
        {
            get { return FileInfo.Attributes; }
        }

        public DateTime? Creation
        {
            get { return FileInfo.CreationTime; }
        }

        public DateTime? LastAccess
        {
            get { return FileInfo.LastAccessTime; }
        }

        public DateTime? LastWrite
        {
            get { return FileInfo.LastWriteTime; }
        }

        /// <summary>
        /// Opens the file read-only on each call and wraps it in a DebugStream; the caller must
        /// dispose the returned stream to close the file handle.
        /// </summary>
        public Stream GetStream()
        {
            return new DebugStream(FileInfo.OpenRead(), true);
        }

        #endregion
    }
}
