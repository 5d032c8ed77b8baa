/*
 * Write arguments that carry a Metafile for a format serializer, plus a flag saying whether these
 * arguments own it. Dispose releases the metafile only when ShouldDispose is set and always drops
 * the reference, so a metafile still used elsewhere can be passed in with the flag left false.
 */
using System.Drawing.Imaging;

namespace Privivan.Ui.Forms
{
    public sealed class MetafileDataObjectFormatArgs : DataObjectFormatWriteArgs
    {
        private Metafile m_objMetafile;
        private bool m_bShouldDispose;

        public MetafileDataObjectFormatArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, object objData)
            : base(objDataObject, objStore, strFormat, objData)
        {

        }

        public Metafile Metafile
        {
            get { return m_objMetafile; }
            set { m_objMetafile = value; }
        }

        public bool ShouldDispose
        {
            get { return m_bShouldDispose; }
            set { m_bShouldDispose = value; }

        }

        /// <summary>
        /// Conditional on DEBUG, so calls are removed from release builds and a null metafile goes
        /// unchecked there.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Validate()
        {
            if(m_objMetafile == null)
            {
                throw new System.ApplicationException("Invalid metafile!");
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objMetafile != null)
                    {
                        if (m_bShouldDispose)
                        {
                            m_objMetafile.Dispose();
                        }
                        m_objMetafile = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
