using System;
using Privivan.Drawing;

namespace Privivan.Ui.EntityModel
    {
    /// <summary>
    /// Reference to a file that is either remote (has a server Id) or local (has a path and a
    /// loaded flag).
    /// </summary>
    public class FileRef
        {
        #region Construction

        public FileRef()
            {
            }

        public FileRef(object objId)
            {
            Id = objId;
            }

        #endregion

        /// <summary>
        /// The identifier of the server file.
        /// </summary> 
        public Object Id { get; set; }

        public bool IsLoaded { get; protected set; }

        public bool IsLocal { get; protected set; }

        /// <summary>
        /// Remote depends on the Id alone, so a local reference that has been given an Id counts as
        /// both local and remote.
        /// </summary>
        public bool IsRemote
            {
            get { return Id != null; }
            }

        public string LocalFilePath { get; protected set; }

        /// <summary>
        /// Indicates whether or not the reference is valid, which either
        /// means it has an Id set or if it is a local file reference with
        /// the file already loaded.
        /// </summary>
        public bool IsValid
            {
            get { return Id != null || (IsLocal && IsLoaded); }
            }
        }
    }
