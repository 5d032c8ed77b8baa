using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Windows.Win32;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
using static Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Wraps the OLE UI Paste Special dialog: it shows the formats from SupportedFormats that the
    /// data object can supply, then pastes through the chosen entry's handler.
    /// </summary>
    public class PasteSpecialDialog : CommonDialog
    {
        #region Constants

        public static readonly CultureInfo DefaultCulture = CultureInfo.CurrentUICulture;
        /// <summary>
        /// Reset restores these flags; the field initializer below must stay equal to them.
        /// </summary>
        public const PSF DefaultFlags = PSF.STAYONCLIPBOARDCHANGE | PSF.NOREFRESHDATAOBJECT;
        public const bool DefaultShowHelp = false;
        public const EPasteSpecialPasteMode DefaultPasteMode = EPasteSpecialPasteMode.Normal;
        public const bool DefaultDisplayAsIconChecked = false;
        public const bool DefaultDisplayAsIconEnabled = true;
        public const bool DefaultRefreshContentsOnClipboardChanged = true;
        public const string? DefaultText = null;
        public const int DefaultSelectedIndex = 0;
        public const bool DefaultShouldDisposeIcon = true;

        /// <summary>
        /// Command id that the hook treats as the Help button.
        /// </summary>
        private const int ID_HELP = 99;
        private const int WM_COMMAND = 0x0111;

        #endregion

        #region Private Variables

        private ICustomDataObject m_objDataObject;
        private DataObjectFormatPasteEntryCollection m_objSupportedFormats;
        private PSF m_intFlags = PSF.STAYONCLIPBOARDCHANGE | PSF.NOREFRESHDATAOBJECT;
        private Metafile? m_objIcon;
        private int m_intSelectedIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PasteSpecialDialog"/> class for the specified <see cref="ICustomDataObject"/>.
        /// </summary>
        /// <param name="objDataObject">An <see cref="ICustomDataObject"/> to use as the data object to paste.</param>
        public PasteSpecialDialog(ICustomDataObject objDataObject)
        {
            DataObject = objDataObject;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="ICustomDataObject"/> being used in the dialog.
        /// </summary>
        public ICustomDataObject DataObject
        {
            get { return m_objDataObject; }
            private set { m_objDataObject = value; }
        }

        /// <summary>
        /// Gets or sets the culture to use when generating paste entries for <see cref="SupportedFormats"/>.
        /// </summary>
        /// <value>
        /// A <see cref="CultureInfo"/> specifying the culture to use when generating descriptors for <see cref="SupportedFormats"/>.
        /// The default is the current UI culture.
        /// </value>
        public CultureInfo? Culture { get; set; } = DefaultCulture;
        private bool ShouldSerializeCulture()
            => (Culture is not null) && (Culture != DefaultCulture);

        /// <summary>
        /// Gets or sets whether to dispose the <see cref="Icon"/> when the dialog is reset.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to dispose the <see cref="Icon"/> when <see cref="Reset"/> is called;
        /// otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </value>
        /// <remarks>
        /// This property may be set to <see langword="false"/> in order to avoid explicit disposal of the Metafile.
        /// </remarks>
        [DefaultValue(true)]
        public bool ShouldDisposeIcon { get; set; } = DefaultShouldDisposeIcon;

        /// <summary>
        /// Gets or sets the message to display above the list of available paste formats.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> containing the message to display above the list of
        /// available paste formats.
        /// The default is null.
        /// </value>
        [DefaultValue(DefaultText)]
        public string? Text { get; set; } = DefaultText;

        /// <summary>
        /// Gets or sets the index of the currently selected paste format.
        /// </summary>
        /// <value>
        /// A zero-based <see cref="int"/> indicating the index of the paste format that is currently selected.
        /// </value>
        [DefaultValue(DefaultSelectedIndex)]
        public int SelectedIndex
        {
            // With no formats there is no selection, so -1 is reported even though the stored
            // index is kept.
            get => (SupportedFormats.Count > 0) ? m_intSelectedIndex : -1;
            set
            {
                // The index is stored without a bounds check; readers clamp it through AdjustIndex
                // or IsIndexInBounds.
                if (value != m_intSelectedIndex)
                {
                    m_intSelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected paste format.
        /// </summary>
        /// <value>
        /// A <see cref="DataObjectFormatPasteEntry"/> representing the paste format that is currently selected.
        /// </value>
        public DataObjectFormatPasteEntry? SelectedItem
        {
            get
            {
                if (SupportedFormats.Count > 0)
                {
                    // A stored index beyond the collection is adjusted before use, so the getter
                    // never indexes out of range.
                    int intSelectedIndex = SupportedFormats.AdjustIndex(SelectedIndex);

                    return SupportedFormats[intSelectedIndex];
                }

                return null;
            }
            set
            {
                // Null, or an entry not in the collection, leaves the selection unchanged.
                if (value is not null)
                {
                    int intSelectedIndex = SupportedFormats.IndexOf(value);

                    if (intSelectedIndex >= 0)
                    {
                        SelectedIndex = intSelectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the data format which is currently selected, or <see langword="null"/> if no format is selected.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> containing the format name of the data format which is currently selected,
        /// or <see langword="null"/> if no format is selected.
        /// </value>
        public string? SelectedFormat
        {
            get
            {
                if (SupportedFormats.Count > 0)
                {
                    int intSelectedIndex = SupportedFormats.AdjustIndex(SelectedIndex);

                    return SupportedFormats[intSelectedIndex].Format.FormatName;
                }

                return null;
            }
            set
            {
                // A format name not found in the collection leaves the selection unchanged.
                if (value is not null)
                {
                    int intSelectedIndex = SupportedFormats.IndexOf(value);

                    if (intSelectedIndex >= 0)
                    {
                        SelectedIndex = intSelectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of supported paste <see cref="DataObjectFormat"/> objects for pasting into the current <see cref="DataObject"/>.
        /// </summary>
        /// <value>
        /// A collection of <see cref="DataObjectFormat"/> objects representing the list of clipboard formats supported for pasting. This property is read-only.
        /// </value>
        /// <remarks>
        /// This property is initialized to an empty collection. To populate this collection, use
        /// the <see cref="O:PasteSpecialDialog.SupportedFormats.Add"/> method.
        /// </remarks>
        public DataObjectFormatPasteEntryCollection SupportedFormats
        {
            get
            {
                // Created lazily, so the collection is recreated after Reset or Dispose clears the
                // field.
                if (m_objSupportedFormats is null)
                {
                    m_objSupportedFormats = new DataObjectFormatPasteEntryCollection();
                }

                return m_objSupportedFormats;
            }
        }

        /// <summary>
        /// Gets or sets the paste behavior used for the paste operation.
        /// </summary>
        /// <value>
        /// An <see cref="EPasteSpecialPasteMode"/> representing the paste operation mode to use.
        /// The default is <see cref="EPasteSpecialPasteMode.Normal"/>.
        /// </value>
        [DefaultValue(DefaultPasteMode)]
        public EPasteSpecialPasteMode PasteMode
        {
            // Link mode is held only as the CHECKDISPLAYASLINK bit in the flags passed to and
            // returned from the dialog.
            get => m_intFlags.HasFlag(PSF.CHECKDISPLAYASLINK) ? EPasteSpecialPasteMode.Link : EPasteSpecialPasteMode.Normal;
            set => EnumUtility.SetFlag(ref m_intFlags, PSF.CHECKDISPLAYASLINK, value == EPasteSpecialPasteMode.Link);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box displays a Help button.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the Paste Special dialog box displays a Help button; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// If <see langword="true"/>, a Help button appears on the dialog box.
        /// </remarks>
        [Category("Behavior")]
        [DefaultValue(false)]
        public virtual bool ShowHelp
        {
            get => m_intFlags.HasFlag(PSF.SHOWHELP);
            set => EnumUtility.SetFlag(ref m_intFlags, PSF.SHOWHELP, value);
        }
        [field: NonSerialized]
        public event EventHandler? HelpClick;
        protected virtual void OnHelpClick(EventArgs e)
        {
            HelpClick?.Invoke(this, e);
        }

        /// <summary>
        /// Gets or sets whether to place a check in the "Display as Icon" checkbox.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the "Display as Icon" checkbox is checked; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// This property only has an effect when the "Display as Icon" checkbox is enabled.
        /// The checkbox may be disabled (and this property set to <see langword="false"/>) when Microsoft OLE does not support displaying the data as an icon,
        /// or when the system policy does not allow a display as icon operation.
        /// </remarks>
        [Category("Behavior")]
        [DefaultValue(DefaultDisplayAsIconChecked)]
        public virtual bool DisplayAsIconChecked
        {
            get => m_intFlags.HasFlag(PSF.CHECKDISPLAYASICON);
            set => EnumUtility.SetFlag(ref m_intFlags, PSF.CHECKDISPLAYASICON, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Display as Icon" checkbox is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the "Display as Icon" checkbox is available and selectable; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </value>
        /// <remarks>
        /// If this property is <see langword="false"/>, the "Display as Icon" checkbox appears dimmed. This might be because OLE does not support displaying the data as an icon,
        /// or because the system policy does not allow a display as icon operation.
        /// </remarks>
        [Category("Behavior")]
        [DefaultValue(DefaultDisplayAsIconEnabled)]
        public virtual bool DisplayAsIconEnabled
        {
            // Stored inverted: the flag disables the checkbox, so enabled means the bit is clear.
            get => !m_intFlags.HasFlag(PSF.DISABLEDISPLAYASICON);
            set => EnumUtility.SetFlag(ref m_intFlags, PSF.DISABLEDISPLAYASICON, !value);
        }

        /// <summary>
        /// Gets the metafile representation of the icon to be displayed for the Paste Special dialog.
        /// </summary>
        /// <value>
        /// A <see cref="Metafile"/> representation of the icon to be displayed for the Paste Special dialog.
        /// </value>
        public Metafile? Icon => m_objIcon;

        #endregion

        #region Public Methods

        public void Paste(Control objControl, DataObjectFormatPasteSettings objSettings)
        {
            int intSelectedIndex = SelectedIndex;

            // Fails when no format is selected, for example an empty SupportedFormats where
            // SelectedIndex is -1.
            if (!SupportedFormats.IsIndexInBounds(intSelectedIndex))
                throw new NotSupportedException();

            ICustomDataObject objDataObject = DataObject;
            DataObjectFormatPasteEntry objFormatPasteEntry = SupportedFormats[intSelectedIndex];

            try
            {
                using (WaitCursor.Show())
                {
                    // The wait cursor is restored by the using block even if the handler throws.
                    objFormatPasteEntry.Handler.Paste(objControl, objDataObject, objSettings, objFormatPasteEntry.Format);
                }
            }
            catch (Exception)
            {
                // Any handler failure is turned into a message box naming the format rather than
                // rethrown, so callers see no exception.
                DataObjectFormatDescriptor? objFormatDescriptor =
                    objFormatPasteEntry.Format.Serializer.GetFormatDescriptor(objFormatPasteEntry.Format.FormatName, CultureInfo.CurrentUICulture);

                string strMessage = new System.Text.StringBuilder()
                        .AppendFormat("Paste of clipboard format '{0}' failed!", objFormatDescriptor?.DisplayName ?? objFormatPasteEntry.Format.FormatName)
                    .ToString();

                MessageBox.Show(objControl, strMessage, "Paste Special...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Protected Methods

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            ICustomDataObject objDataObject = DataObject;

            // When the data object offers none of the supported formats the dialog is not shown
            // and false is returned.
            if (SupportedFormats.CanPaste(objDataObject))
            {
                var arrPasteEntries = SupportedFormats.ToPasteEntries(objDataObject, Culture ?? DefaultCulture);
                int intSelectedIndex = arrPasteEntries.AdjustIndex(SelectedIndex);

                // The chosen entry is moved to the front because the dialog is opened with
                // nSelectedIndex 0.
                if (intSelectedIndex > 0)
                {
                    ArrayUtility.Move(arrPasteEntries, intSelectedIndex, 0);
                }

                // The entry array is copied into fixed global memory for the native call and freed
                // in the finally block on every path.
                IntPtr pvPasteEntries = NativeMethods.GlobalAlloc(NativeMethods.GMEM.FIXED, arrPasteEntries);

                try
                {
                    NativeMethods.OLEUIPASTESPECIALA objOleUIPasteSpecial = new NativeMethods.OLEUIPASTESPECIALA
                    {
                        cbStruct            = (uint) System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeMethods.OLEUIPASTESPECIALA)),
                        dwFlags             = m_intFlags,
                        hWndOwner           = hwndOwner,
                        lpfnHook            = HookProc,
                        lpszCaption         = Text,
                        lCustData           = IntPtr.Zero,
                        hInstance           = IntPtr.Zero,
                        lpszTemplate        = null,
                        hResource           = IntPtr.Zero,

                        lpSrcDataObj        = objDataObject.GetIComDataObject(),
                        cPasteEntries       = arrPasteEntries.Length,
                        arrPasteEntries     = pvPasteEntries,
                        cLinkTypes          = 0,
                        arrLinkTypes        = IntPtr.Zero,
                        cClsidExclude       = 0,
                        lpClsidExclude      = IntPtr.Zero,

                        nSelectedIndex      = 0,
                        fLink               = false,
                        hMetaPict           = IntPtr.Zero,
                        sizel               = NativeMethods.SIZE.Empty
                    };

                    // The dialog runs modally; the struct comes back with the user's flags,
                    // selection and optional icon picture.
                    NativeMethods.OLEUI intResult = NativeMethods.OleUIPasteSpecialA(ref objOleUIPasteSpecial);

                    switch (intResult)
                    {
                        case NativeMethods.OLEUI.OK:
                            // The returned flags replace the stored ones, so link mode and the
                            // icon checkbox persist to the next run.
                            m_intFlags = objOleUIPasteSpecial.dwFlags;
                            // This index is into the reordered array, so it is mapped back to the
                            // order before the chosen entry was moved to the front.
                            int intReturnedIndex = objOleUIPasteSpecial.nSelectedIndex;

                            if (intSelectedIndex > 0)
                            {
                                if (intReturnedIndex == 0)
                                {
                                    intReturnedIndex = intSelectedIndex;
                                }
                                else if (intReturnedIndex <= intSelectedIndex)
                                {
                                    intReturnedIndex--;
                                }
                            }

                            SelectedIndex = intReturnedIndex;

                            if (objOleUIPasteSpecial.hMetaPict != IntPtr.Zero)
                            {
                                try
                                {
                                    // The metafile picture is copied out, converted to a Metafile,
                                    // and its native handles are freed even if the conversion
                                    // throws.
                                    var objMETAFILEPICT = NativeMethods.HGLOBALToStructure<NativeMethods.METAFILEPICT>(objOleUIPasteSpecial.hMetaPict);

                                    if (objMETAFILEPICT.hMF != IntPtr.Zero)
                                    {
                                        try
                                        {
                                            m_objIcon = Drawing.MetafileUtility.FromMETAFILEPICT(ref objMETAFILEPICT);
                                        }
                                        finally
                                        {
                                            NativeMethods.FreeMETAFILEPICT(ref objMETAFILEPICT);
                                        }
                                    }
                                }
                                finally
                                {
                                    // The global block holding the picture is freed on every path,
                                    // whether or not it held a metafile handle.
                                    NativeMethods.GlobalFree(objOleUIPasteSpecial.hMetaPict);

                                    objOleUIPasteSpecial.hMetaPict = IntPtr.Zero;
                                }
                            }

                            return true;

                        case NativeMethods.OLEUI.CANCEL:
                            return false;

                        default:
                            // Any result other than OK or Cancel is reported as an exception
                            // carrying the result code.
                            throw new ApplicationException(intResult.ToString());
                    }
                }
                finally
                {
                    if (pvPasteEntries != IntPtr.Zero)
                    {
                        NativeMethods.GlobalFree(pvPasteEntries);

                        pvPasteEntries = IntPtr.Zero;
                    }
                }
            }

            return false;
        }

        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            // The Help button press is raised as HelpClick and marked as handled, so the base hook
            // does not process it.
            if ((msg == WM_COMMAND)
                && (NativeMethods.LOWORD(wparam) == ID_HELP))
            {
                OnHelpClick(EventArgs.Empty);

                return new IntPtr(1);
            }

            return base.HookProc(hWnd, msg, wparam, lparam);
        }

        #endregion

        #region Public Overrides

        public override void Reset()
        {
            // The icon is released only when ShouldDisposeIcon is set; otherwise the caller keeps
            // ownership of the Metafile.
            if (m_objIcon is not null)
            {
                if (ShouldDisposeIcon)
                {
                    m_objIcon.Dispose();
                }

                m_objIcon = null;
            }

            m_intFlags = DefaultFlags;
            SelectedIndex = DefaultSelectedIndex;
            // Reset clears the data object, so a new one must be supplied before the dialog is
            // shown again.
            m_objDataObject = default!;
            m_objSupportedFormats = default!;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (bIsDisposing)
            {
                if (m_objIcon is not null)
                {
                    // Dispose always disposes the icon, whatever ShouldDisposeIcon says.
                    m_objIcon.Dispose();
                    m_objIcon = null;
                }

                m_objDataObject = default!;
                m_objSupportedFormats = default!;
                HelpClick = null;
            }

            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
