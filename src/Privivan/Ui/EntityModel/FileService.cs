/*
 * Shared base for file transfers against an entity service. It holds the service, the ID of the
 * server file and a Cancel flag that another thread can set. The flag is read and written under a
 * private lock, which subclasses can also take through Lock. The ID setter is internal, so only
 * code in this assembly, such as FileDownload.Open, assigns it.
 */
using System;
using System.Threading;

namespace Privivan.Ui.EntityModel
    {
    public abstract class FileService : DisposableObject
        {
        #region Constants

        protected const int BUFFER_SIZE = 2000;

        #endregion

        #region Fields

        private IEntityService m_objEntityService;
        private Object m_objId;
        private readonly Object m_objLock = new Object();
        private bool m_bCancel;

        #endregion

        #region Construction

        protected FileService(IEntityService objEntityService)
            {
            // A service is required at construction and stays set until Dispose releases it.
            if (objEntityService == null)
                throw new ArgumentNullException("objEntityService");
            m_objEntityService = objEntityService;
            }

        #endregion

        #region Properties

        protected IEntityService EntityService
            {
            get { return m_objEntityService; }
            }

        public Object Id
            {
            get { return m_objId; }
            internal set { m_objId = value; }
            }

        public bool Cancel
            {
            get { return GetCancel(); }
            set { SetCancel(value); }
            }

        #endregion

        #region Transfer Control

        private bool GetCancel()
            {
            // Locking makes a Cancel set on one thread visible to a transfer reading it on
            // another.
            lock (m_objLock)
                return m_bCancel;
            }

        private void SetCancel(bool bValue)
            {
            lock (m_objLock)
                m_bCancel = bValue;
            }

        #endregion

        #region Thread Safe

        protected Object Lock
            {
            get { return m_objLock; }
            }

        #endregion

        protected override void Dispose(bool bIsDisposing)
            {
            if (!IsDisposed)
                {
                if (bIsDisposing)
                    {
                    // After Dispose, EntityService and Id return null.
                    m_objEntityService = null;
                    m_objId = null;
                    }
                }

            base.Dispose(bIsDisposing);
            }
        }
    }
