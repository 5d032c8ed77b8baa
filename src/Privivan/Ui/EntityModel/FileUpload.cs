/*
 * Models the upload of a file through the entity service. Create checks that a file name is given
 * and that this instance has not created a file already. The private FileUploadCallback delegate
 * describes a step that takes an abort handle, a source stream and a count.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace Privivan.Ui.EntityModel
    {
    public class FileUpload : FileService
        {
        #region Private Types

        private delegate void FileUploadCallback(WaitHandle objAbortEvent, Stream objSourceStream, long lngCount);

        #endregion

        private bool m_bFileCreated;

        internal FileUpload(IEntityService objEntityService)
            : base(objEntityService)
            {
            }

        #region Methods

        public void Create(WaitHandle objAbortEvent, string strFileName)
            {
            // An empty name is reported the same way as a missing one, as ArgumentNullException.
            if (string.IsNullOrEmpty(strFileName))
                throw new ArgumentNullException("strFileName");
            if (m_bFileCreated)
                throw new ApplicationException("The file has already been created!");
            }
        #endregion
        }
    }
