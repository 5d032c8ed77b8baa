using System.ComponentModel;

namespace Privivan.Drawing.Printing
{
    public abstract class PrintDocument
        : CloneableObject
        , IPrintDocument
    {
        #region Fields

        /// <summary>
        /// A friendly name for this document, which is less likely to change than this document object
        /// </summary>
        private string m_strName;

        /// <summary>
        /// Printer settings which are stored with the print document. 
        /// The difference between printer settings and output settings is that printer settings are options which
        /// always apply to the printer rather than the print document. Eg: printer default settings, number of copies etc..
        /// </summary>
        private DocumentPrinterSettings m_objPrinterSettings;

        /// <summary>
        /// Output settings which are stored with the print document. 
        /// The difference between printer settings and output settings is that printer settings are options which
        /// always apply to the printer rather than the print document. Eg: printer default settings, number of copies etc..
        /// </summary>
        private DocumentOutputSettings m_objOutputSettings;

        #endregion

        #region Construction

        protected PrintDocument()
        {
        }

        #endregion

        #region Name

        public string Name
        {
            get => m_strName;
            set
            {
                if (value != m_strName)
                {
                    m_strName = value;
                }
            }
        }

        #endregion

        #region PrinterSettings

        [Browsable(false)]
        public bool HasPrinterSettings => m_objPrinterSettings != null;

        public DocumentPrinterSettings PrinterSettings
        {
            // Unlike OutputSettings, this may return null. CanPrint depends on it being set.
            get => m_objPrinterSettings;
            set
            {
                if (!ReferenceEquals(value, m_objPrinterSettings))
                {
                    m_objPrinterSettings = value;
                }
            }
        }

        #endregion

        #region OutputSettings

        [Browsable(false)]
        public bool HasOutputSettings => m_objOutputSettings != null;

        public DocumentOutputSettings OutputSettings
        {
            // Reading this property never returns null, because it creates empty output settings
            // on first access. Use HasOutputSettings to test for absence without creating them.
            get => m_objOutputSettings ?? (m_objOutputSettings = new DocumentOutputSettings());
            set
            {
                if (!ReferenceEquals(value, m_objOutputSettings))
                {
                    m_objOutputSettings = value;
                }
            }
        }

        #endregion

        #region Document Settings

        public abstract EScaleUnit Unit { get; }

        /// <summary>
        /// Evaluate the number of pages which are printable by this print document.
        /// </summary>
        /// <param name="objDpiProvider">Optional dpi provider to use to evaluate the correct size of the page.</param>
        /// <returns></returns>
        public abstract int GetPageCount(IDpiProvider objDpiProvider);

        /// <summary>
        /// Called by the PrintJobController to query the document settings.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryDocumentSettings(PrintDocumentControllerQuerySettingsEventArgs e)
        {
            // The printer device context is passed as the DPI provider, so the page count is
            // worked out for the target printer's resolution.
            var objPrinterDeviceContext = e.PrinterDeviceContext;
            e.DocumentPageCount = GetPageCount(objPrinterDeviceContext);
        }

        #endregion

        #region Page Settings

        /// <summary>
        /// Called by the <see cref="PrintJobController{TPrintDocument}"/> to query the settings for the page at <paramref name="e"/>.PageToPrint.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryPageSettings(PrintDocumentControllerPageQuerySettingsEventArgs e)
        {
        }

        /// <summary>
        /// Prints the page at <paramref name="e"/>.PageToPrint using the page settings at <paramref name="e"/>.PageSettings.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnPrintPage(PrintDocumentControllerPagePrintEventArgs e)
        {
        }

        #endregion

        #region Printing

        /// <summary>
        /// Evaluates whether or not this document may be printed.
        /// </summary>
        public bool CanPrint
        {
            get
            {
                // A document can be printed only when it has printer settings whose printer exists
                // and reports itself as valid.
                if (HasPrinterSettings)
                {
                    var objPrinter = PrinterSettings.Printer;
                    return objPrinter?.IsValid == true;
                }

                return false;
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns></returns>
        public PrintDocument Clone()
        {
            return CloneUtility.Clone<PrintDocument>(this);
        }

        /// <summary>
        /// The settings are cloned deeply, so the clone and the original never share settings
        /// objects. Fields that are null stay null, which keeps OutputSettings lazily created in
        /// the clone as well.
        /// </summary>
        protected override CloneableObject CloneCore()
        {
            var objClone = (PrintDocument)base.CloneCore();
            objClone.Name = m_strName;
            if (m_objPrinterSettings != null)
            {
                objClone.PrinterSettings = m_objPrinterSettings.Clone();
            }

            if (m_objOutputSettings != null)
            {
                objClone.OutputSettings = m_objOutputSettings.Clone();
            }

            return objClone;
        }

        #endregion

        #region Disposal

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // Only the references are dropped here. The settings objects are not disposed,
                // because other documents may be holding them.
                if (bIsDisposing)
                {
                    m_strName = null;
                    m_objPrinterSettings = null;
                    m_objOutputSettings = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
