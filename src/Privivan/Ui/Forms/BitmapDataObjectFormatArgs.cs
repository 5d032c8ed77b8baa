/*
 * Carries a Bitmap, plus the pixel format and background colour chosen at construction, while a
 * bitmap is produced for a data-object format write. The Bitmap and ShouldDispose properties are
 * filled in after construction. Disposal always clears the Bitmap reference but frees the bitmap
 * only when ShouldDispose is set, so whoever supplies the bitmap decides whether these args own
 * it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Versioning;

namespace Privivan.Ui.Forms
{
    public sealed class BitmapDataObjectFormatArgs : DataObjectFormatWriteArgs
    {
        #region Fields

        private Bitmap m_objBitmap;
        private bool m_bShouldDispose = false;
        private PixelFormat m_intPixelFormat = PixelFormat.Format32bppPArgb;
        private Color m_intBackColor = Color.White;

        #endregion

        #region Constructors

        /// <summary>
        /// The pixel format and back colour passed here replace the field defaults, and neither has
        /// a setter, so both stay fixed for the life of the args.
        /// </summary>
        public BitmapDataObjectFormatArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, object objData, PixelFormat intPixelFormat, Color intBackColor) : base(objDataObject, objStore, strFormat, objData)
        {
            m_intPixelFormat = intPixelFormat;
            m_intBackColor = intBackColor;
        }

        #endregion

        #region Properties

        public PixelFormat PixelFormat => m_intPixelFormat;

        public Color BackColor => m_intBackColor;

        public Bitmap Bitmap { get => m_objBitmap; set => m_objBitmap = value; }

        public bool ShouldDispose { get => m_bShouldDispose; set => m_bShouldDispose = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Because of the Conditional attribute, calls to this check are removed unless DEBUG is
        /// defined; it throws only when no Bitmap has been set.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate()
        {
            if (m_objBitmap == null)
                throw new ApplicationException("Invalid bitmap!");
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objBitmap != null)
                    {
                        if (m_bShouldDispose)
                            m_objBitmap.Dispose();
                        m_objBitmap = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
