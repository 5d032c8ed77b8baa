/*
 * Models the download of a server file identified by an ID. Open records the ID once and marks the
 * download as open; a second Open on the same instance throws. Read requires a target stream and a
 * prior Open.
 */
using System;
using System.IO;
using System.Threading;

namespace Privivan.Ui.EntityModel
    {
    public class FileDownload : FileService
        {
        private bool m_bFileOpened;

        internal FileDownload(IEntityService objEntityService)
            : base(objEntityService)
            {
            }

        public void Open(object objId)
            {
            if (objId == null)
                throw new ArgumentNullException("objId");

            if (m_bFileOpened)
                throw new ApplicationException("The file has already been opened!");

            // Open
            Id = objId;
            // Set after the ID and after the checks, so a failed argument check leaves the
            // instance unopened and Open can be called again.
            m_bFileOpened = true;
            }

        public void Read(WaitHandle objAbortEvent, Stream objTargetStream)
            {
            if (objTargetStream == null)
                throw new ArgumentNullException("objTargetStream");
            // The stream is checked first, so a null stream gives ArgumentNullException even when
            // the download is not open.
            if (!m_bFileOpened)
                throw new ApplicationException("The file has not been created!");
            }
        }
    }
