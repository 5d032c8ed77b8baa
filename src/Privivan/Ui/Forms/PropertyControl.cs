using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Ui.Forms.PropertyListInternal;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Editor of one property of one object, as a property grid row shows it: a text box (or a
	/// check box for bool and <see cref="CheckState"/> properties), a drop-down button where the
	/// property has a drop-down editor or standard values, a browse button where it has a modal
	/// editor, and a preview where its editor paints values.
	/// Text is converted with the property's type converter in the culture of
	/// <see cref="CultureManager"/>. An edit is checked against the property's validators and,
	/// while <see cref="SetValueOnChange"/> is true, written to the property as soon as it is
	/// valid; <see cref="ValueChanged"/> follows every accepted change. A change of the property
	/// that the bound object tells (<see cref="INotifyPropertyChanged"/>) is shown at once.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class PropertyControl : DisposableUserControl, IServiceProvider, IWindowsFormsEditorService
	{
		#region Constants

		private const int WS_BORDER = 0x00800000;
		private const int WS_EX_CLIENTEDGE = 0x00000200;
		/// <summary>Width of the preview and the gap after it.</summary>
		private const int PreviewWidth = 20;
		private const int PreviewMargin = 3;

		#endregion

		#region Fields

		private TextBox m_txtValue;
		private CheckBox m_chkValue;
		private ComboBoxButton m_cmdDropDown;
		private Button m_cmdBrowse;
		private PreviewControl m_ctlPreview;

		private PropertyEntry m_objPropertyEntry;
		/// <summary>The bound object, while it tells of its property changes.</summary>
		private INotifyPropertyChanged m_objNotifyPropertyChanged;
		/// <summary>The value the controls show, as last set or read from the property.</summary>
		private object m_objShownValue;
		private bool m_bIsModified;
		/// <summary>True while the controls are filled from a value, so that is no user edit.</summary>
		private bool m_bIsShowingValue;
		/// <summary>True from the control's Leave to its Validating: the validation of a focus change.</summary>
		private bool m_bIsLeaving;

		private ICultureManager m_objCultureManager;
		private IScaleUnitManager m_objScaleUnitManager;
		private Type m_objCustomEditor;
		private BorderStyle m_intBorderStyle = BorderStyle.Fixed3D;
		private bool m_bShowPreviewControl = true;
		private ToolStripDropDown m_objDropDown;

		#endregion

		/// <summary>Raised after an edit was accepted or a value was written.</summary>
		public event EventHandler ValueChanged;

		public PropertyControl()
		{
			m_txtValue = new TextBox();
			m_txtValue.BorderStyle = BorderStyle.None;
			m_txtValue.TextChanged += new EventHandler(TextBox_TextChanged);
			m_txtValue.KeyDown += new KeyEventHandler(TextBox_KeyDown);

			m_chkValue = new CheckBox();
			m_chkValue.Visible = false;
			m_chkValue.CheckAlign = ContentAlignment.MiddleLeft;
			m_chkValue.CheckStateChanged += new EventHandler(CheckBox_CheckStateChanged);

			m_cmdDropDown = new ComboBoxButton();
			m_cmdDropDown.Visible = false;
			m_cmdDropDown.MouseDown += new MouseEventHandler(DropDownButton_MouseDown);

			m_cmdBrowse = new Button();
			m_cmdBrowse.Visible = false;
			m_cmdBrowse.Text = "...";
			m_cmdBrowse.TabStop = false;
			m_cmdBrowse.Click += new EventHandler(BrowseButton_Click);

			m_ctlPreview = new PreviewControl();
			m_ctlPreview.Visible = false;

			Controls.Add(m_txtValue);
			Controls.Add(m_chkValue);
			Controls.Add(m_cmdDropDown);
			Controls.Add(m_cmdBrowse);
			Controls.Add(m_ctlPreview);

			BackColor = SystemColors.Window;
		}

		#region Properties

		/// <summary>Gets the text box the value is edited in.</summary>
		[Browsable(false)]
		public TextBox TextBox
		{
			get
			{
				return m_txtValue;
			}
		}

		/// <summary>Gets whether the control is bound to a property.</summary>
		[Browsable(false)]
		public bool IsInitialized
		{
			get
			{
				return m_objPropertyEntry != null;
			}
		}

		/// <summary>Gets whether the shown value was edited since it was last shown or accepted.</summary>
		[Browsable(false)]
		public bool IsModified
		{
			get
			{
				return m_bIsModified;
			}
		}

		/// <summary>
		/// Gets whether an edit is written to the property as soon as it is valid; a host that
		/// commits values itself returns false.
		/// </summary>
		protected virtual bool SetValueOnChange
		{
			get
			{
				return true;
			}
		}

		/// <summary>Gets what else must be refreshed when the property changes.</summary>
		[Browsable(false)]
		public RefreshProperties RefreshProperties
		{
			get
			{
				return m_objPropertyEntry != null ? m_objPropertyEntry.RefreshProperties : RefreshProperties.None;
			}
		}

		/// <summary>Gets or sets the editor type used instead of the property's own.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type CustomEditor
		{
			get
			{
				return m_objCustomEditor;
			}
			set
			{
				m_objCustomEditor = value;
			}
		}

		/// <summary>Gets or sets the culture manager whose culture values are shown in.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICultureManager CultureManager
		{
			get
			{
				return m_objCultureManager;
			}
			set
			{
				SetCultureManager(value, true);
			}
		}

		/// <summary>Gets or sets the scale unit manager the property's converter measures in.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScaleUnitManager ScaleUnitManager
		{
			get
			{
				return m_objScaleUnitManager;
			}
			set
			{
				SetScaleUnitManager(value, true);
			}
		}

		/// <summary>Gets the culture values are shown in.</summary>
		protected CultureInfo CurrentCulture
		{
			get
			{
				CultureInfo objCulture = m_objCultureManager != null ? m_objCultureManager.CurrentCulture : null;
				return objCulture ?? CultureInfo.CurrentCulture;
			}
		}

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return m_txtValue.TextAlign;
			}
			set
			{
				m_txtValue.TextAlign = value;
			}
		}

		[DefaultValue(false)]
		public bool Multiline
		{
			get
			{
				return m_txtValue.Multiline;
			}
			set
			{
				m_txtValue.Multiline = value;
				PerformLayout();
			}
		}

		[DefaultValue(ScrollBars.None)]
		public ScrollBars ScrollBars
		{
			get
			{
				return m_txtValue.ScrollBars;
			}
			set
			{
				m_txtValue.ScrollBars = value;
			}
		}

		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get
			{
				return m_intBorderStyle;
			}
			set
			{
				if (value != m_intBorderStyle)
				{
					m_intBorderStyle = value;
					UpdateStyles();
				}
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams objParams = base.CreateParams;
				objParams.ExStyle &= ~WS_EX_CLIENTEDGE;
				objParams.Style &= ~WS_BORDER;
				switch (m_intBorderStyle)
				{
					case BorderStyle.Fixed3D:
						objParams.ExStyle |= WS_EX_CLIENTEDGE;
						break;
					case BorderStyle.FixedSingle:
						objParams.Style |= WS_BORDER;
						break;
				}
				return objParams;
			}
		}

		/// <summary>Gets or sets where the check box of a bool property sits.</summary>
		[DefaultValue(ContentAlignment.MiddleLeft)]
		public ContentAlignment CheckAlign
		{
			get
			{
				return m_chkValue.CheckAlign;
			}
			set
			{
				m_chkValue.CheckAlign = value;
			}
		}

		/// <summary>Gets or sets whether the preview of a painted value is shown.</summary>
		[DefaultValue(true)]
		public bool ShowPreviewControl
		{
			get
			{
				return m_bShowPreviewControl;
			}
			set
			{
				if (value != m_bShowPreviewControl)
				{
					m_bShowPreviewControl = value;
					UpdateVisibleControls();
				}
			}
		}

		/// <summary>Gets or sets whether the preview is framed.</summary>
		[DefaultValue(true)]
		public bool ShowPreviewBorder
		{
			get
			{
				return m_ctlPreview.ShowBorder;
			}
			set
			{
				m_ctlPreview.ShowBorder = value;
			}
		}

		/// <summary>Gets or sets the text of the text box.</summary>
		public override string Text
		{
			get
			{
				return m_txtValue.Text;
			}
			set
			{
				m_txtValue.Text = value;
			}
		}

		/// <summary>
		/// Gets the value as edited (see <see cref="GetCurrentValue"/>), or the shown value while it
		/// is not edited; sets the shown value without writing it to the property.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				return m_bIsModified ? GetCurrentValue() : m_objShownValue;
			}
			set
			{
				ShowValue(value);
			}
		}

		#endregion

		#region Binding

		/// <summary>
		/// Binds the control to the property <paramref name="strPropertyName"/> of
		/// <paramref name="objSelectedObject"/> and shows its value.
		/// </summary>
		public void Initialize(object objSelectedObject, string strPropertyName)
		{
			if (objSelectedObject == null)
			{
				throw new ArgumentNullException("objSelectedObject");
			}
			PropertyDescriptor objProperty = TypeDescriptor.GetProperties(objSelectedObject)[strPropertyName];
			if (objProperty == null)
			{
				throw new ArgumentException("The object has no property '" + strPropertyName + "'!", "strPropertyName");
			}
			Initialize(new PropertyEntry(objSelectedObject, objProperty, null, null, m_objCustomEditor, this), true);
		}

		/// <summary>
		/// Binds the control to <paramref name="objPropertyEntry"/>; the value is shown now when
		/// <paramref name="bRefreshControlValue"/> is true, else when the host sets it.
		/// </summary>
		public void Initialize(PropertyEntry objPropertyEntry, bool bRefreshControlValue)
		{
			if (objPropertyEntry == null)
			{
				throw new ArgumentNullException("objPropertyEntry");
			}
			Finalize();
			m_objPropertyEntry = objPropertyEntry;
			m_objNotifyPropertyChanged = objPropertyEntry.SelectedObject as INotifyPropertyChanged;
			if (m_objNotifyPropertyChanged != null)
			{
				m_objNotifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(SelectedObject_PropertyChanged);
			}
			m_ctlPreview.PropertyEntry = objPropertyEntry;
			m_txtValue.ReadOnly = objPropertyEntry.ReadOnly;
			m_chkValue.Enabled = !objPropertyEntry.ReadOnly;
			m_chkValue.ThreeState = objPropertyEntry.EditControlType == EEditControlType.Checkbox3;
			if (objPropertyEntry.UseAutoComplete)
			{
				m_txtValue.AutoCompleteCustomSource = objPropertyEntry.GetAutoCompleteCollection(CurrentCulture);
				m_txtValue.AutoCompleteSource = AutoCompleteSource.CustomSource;
				m_txtValue.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			}
			else
			{
				m_txtValue.AutoCompleteMode = AutoCompleteMode.None;
			}
			UpdateVisibleControls();
			if (bRefreshControlValue)
			{
				RefreshControlValue(true);
			}
		}

		/// <summary>
		/// Unbinds the control from its property; an unaccepted edit is dropped.
		/// </summary>
		public void Finalize()
		{
			CloseDropDown();
			if (m_objNotifyPropertyChanged != null)
			{
				m_objNotifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(SelectedObject_PropertyChanged);
				m_objNotifyPropertyChanged = null;
			}
			m_objPropertyEntry = null;
			m_ctlPreview.PropertyEntry = null;
			m_objShownValue = null;
			m_bIsModified = false;
		}

		/// <summary>
		/// Sets the culture manager; the value is shown again in its culture when
		/// <paramref name="bRefreshControlValue"/> is true.
		/// </summary>
		public void SetCultureManager(ICultureManager objCultureManager, bool bRefreshControlValue)
		{
			if (objCultureManager != m_objCultureManager)
			{
				if (m_objCultureManager != null)
				{
					m_objCultureManager.CurrentCultureChanged -= new CultureChangedEventHandler(CultureManager_CurrentCultureChanged);
				}
				m_objCultureManager = objCultureManager;
				if (m_objCultureManager != null)
				{
					m_objCultureManager.CurrentCultureChanged += new CultureChangedEventHandler(CultureManager_CurrentCultureChanged);
				}
			}
			if (bRefreshControlValue && IsInitialized)
			{
				RefreshControlValue(false);
			}
		}

		/// <summary>
		/// Sets the scale unit manager; the value is shown again in its unit when
		/// <paramref name="bRefreshControlValue"/> is true.
		/// </summary>
		public void SetScaleUnitManager(IScaleUnitManager objScaleUnitManager, bool bRefreshControlValue)
		{
			if (objScaleUnitManager != m_objScaleUnitManager)
			{
				if (m_objScaleUnitManager != null)
				{
					m_objScaleUnitManager.DisplayUnitChanged -= new EventHandler(ScaleUnitManager_DisplayUnitChanged);
				}
				m_objScaleUnitManager = objScaleUnitManager;
				if (m_objScaleUnitManager != null)
				{
					m_objScaleUnitManager.DisplayUnitChanged += new EventHandler(ScaleUnitManager_DisplayUnitChanged);
				}
			}
			if (bRefreshControlValue && IsInitialized)
			{
				RefreshControlValue(false);
			}
		}

		private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
		{
			if (IsInitialized)
			{
				RefreshControlValue(false);
			}
		}

		private void ScaleUnitManager_DisplayUnitChanged(object sender, EventArgs e)
		{
			if (IsInitialized)
			{
				RefreshControlValue(false);
			}
		}

		/// <summary>
		/// The bound property changed (or all of them, told with no name): its value is shown; an
		/// edit in progress is kept.
		/// </summary>
		private void SelectedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (IsInitialized && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == m_objPropertyEntry.PropertyDescriptor.Name))
			{
				RefreshControlValue(false);
			}
		}

		#endregion

		#region Values

		/// <summary>
		/// Shows the property's stored value; an edit in progress is kept unless
		/// <paramref name="bForce"/> is true.
		/// </summary>
		public void RefreshControlValue(bool bForce)
		{
			if (m_objPropertyEntry == null || (m_bIsModified && !bForce))
			{
				return;
			}
			ShowValue(m_objPropertyEntry.Value);
		}

		/// <summary>Marks the shown value as not edited.</summary>
		public void ClearModified()
		{
			m_bIsModified = false;
		}

		/// <summary>
		/// Gets the value the controls hold: the check state, or the text converted with the
		/// property's converter. Throws when the text cannot be converted.
		/// </summary>
		public object GetCurrentValue()
		{
			PropertyEntry objEntry = RequiredPropertyEntry;
			switch (objEntry.EditControlType)
			{
				case EEditControlType.Checkbox2:
					return m_chkValue.Checked;
				case EEditControlType.Checkbox3:
					return m_chkValue.CheckState;
			}
			string strText = m_txtValue.Text;
			if (!m_bIsModified)
			{
				return m_objShownValue;
			}
			TypeConverter objConverter = objEntry.Converter;
			if (objConverter != null && objConverter.CanConvertFrom(objEntry.Context, typeof(string)))
			{
				return objConverter.ConvertFrom(objEntry.Context, CurrentCulture, strText);
			}
			if (objEntry.PropertyDescriptor.PropertyType.IsAssignableFrom(typeof(string)))
			{
				return strText;
			}
			throw new NotSupportedException("The text cannot be converted to a value of the property '" + objEntry.PropertyDescriptor.Name + "'!");
		}

		/// <summary>
		/// Returns whether <paramref name="objValue"/> passes every validator of the property.
		/// </summary>
		public bool IsValid(object objValue)
		{
			PropertyEntry objEntry = RequiredPropertyEntry;
			try
			{
				Validate(objEntry, objValue);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void Validate(PropertyEntry objEntry, object objValue)
		{
			List<ValidationAttribute> lstValidators = objEntry.ValueValidators;
			if (lstValidators != null)
			{
				foreach (ValidationAttribute objValidator in lstValidators)
				{
					objValidator.Validate(objEntry.Context, CurrentCulture, objValue);
				}
			}
		}

		/// <summary>
		/// Takes the edited value through the steps <paramref name="intOptions"/> names: validate
		/// it, write it to the property, clear the modified state. Returns false when a step
		/// fails, or throws with <see cref="EPropertyControlValueOptions.ThrowException"/>.
		/// <see cref="ValueChanged"/> follows a write.
		/// </summary>
		public bool ValidateAndSetValue(EPropertyControlValueOptions intOptions)
		{
			PropertyEntry objEntry = RequiredPropertyEntry;
			object objValue;
			try
			{
				objValue = GetCurrentValue();
				if ((intOptions & EPropertyControlValueOptions.ValidateValue) == EPropertyControlValueOptions.ValidateValue)
				{
					Validate(objEntry, objValue);
				}
				if ((intOptions & EPropertyControlValueOptions.SetValue) == EPropertyControlValueOptions.SetValue)
				{
					objEntry.Value = objValue;
					m_objShownValue = objValue;
					m_ctlPreview.Value = objValue;
				}
			}
			catch (Exception ex)
			{
				if ((intOptions & EPropertyControlValueOptions.ThrowException) == EPropertyControlValueOptions.ThrowException)
				{
					throw new ArgumentException(ex.Message, ex);
				}
				return false;
			}
			if ((intOptions & EPropertyControlValueOptions.ClearModified) == EPropertyControlValueOptions.ClearModified)
			{
				ClearModified();
			}
			if ((intOptions & EPropertyControlValueOptions.SetValue) == EPropertyControlValueOptions.SetValue)
			{
				OnValueChanged(EventArgs.Empty);
			}
			return true;
		}

		/// <summary>Fills the controls from <paramref name="objValue"/>; that is no edit.</summary>
		private void ShowValue(object objValue)
		{
			m_objShownValue = objValue;
			m_bIsShowingValue = true;
			try
			{
				PropertyEntry objEntry = m_objPropertyEntry;
				if (objEntry != null && objEntry.HasCheckboxControl)
				{
					if (objValue is CheckState)
					{
						m_chkValue.CheckState = (CheckState)objValue;
					}
					else
					{
						m_chkValue.Checked = objValue is bool && (bool)objValue;
					}
				}
				else if (objEntry != null)
				{
					m_txtValue.Text = objEntry.GetStringValue(objValue, CurrentCulture);
				}
				else
				{
					m_txtValue.Text = objValue != null ? Convert.ToString(objValue, CurrentCulture) : string.Empty;
				}
				m_ctlPreview.Value = objValue;
			}
			finally
			{
				m_bIsShowingValue = false;
			}
			m_bIsModified = false;
		}

		/// <summary>
		/// A user edit: marked modified, then written at once where
		/// <see cref="SetValueOnChange"/> allows and the value is valid; otherwise only announced.
		/// </summary>
		private void OnUserEdit()
		{
			m_bIsModified = true;
			if (SetValueOnChange)
			{
				ValidateAndSetValue(EPropertyControlValueOptions.ValidateValue | EPropertyControlValueOptions.SetValue | EPropertyControlValueOptions.ClearModified);
			}
			else
			{
				OnValueChanged(EventArgs.Empty);
			}
		}

		private PropertyEntry RequiredPropertyEntry
		{
			get
			{
				if (m_objPropertyEntry == null)
				{
					throw new InvalidOperationException("The control is not bound to a property!");
				}
				return m_objPropertyEntry;
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		#endregion

		#region Child control events

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
			if (!m_bIsShowingValue && IsInitialized)
			{
				m_bIsModified = true;
				if (SetValueOnChange)
				{
					// Typing writes each text that converts and validates; text that does not is
					// kept as an edit until it does, and told when the control is left with it.
					ValidateAndSetValue(EPropertyControlValueOptions.ValidateValue | EPropertyControlValueOptions.SetValue | EPropertyControlValueOptions.ClearModified);
				}
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape && m_bIsModified)
			{
				e.Handled = true;
				RefreshControlValue(true);
			}
		}

		private void CheckBox_CheckStateChanged(object sender, EventArgs e)
		{
			if (!m_bIsShowingValue && IsInitialized)
			{
				OnUserEdit();
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			m_bIsLeaving = true;
			base.OnLeave(e);
		}

		/// <summary>
		/// Text that is not a valid value is told (the converter's or a validator's message) and
		/// stays an edit, not written, until it is valid. The form's validation (a dialog's OK) and
		/// leaving the control for the form's accept button (Enter, a click on OK) are refused with
		/// it; leaving for another control is not, as Mono validates the control left once more for
		/// a container control entered (another PropertyControl) and, when that is refused, leaves
		/// that container active on a control it does not hold (a later focus there throws).
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			bool bIsLeaving = m_bIsLeaving;
			m_bIsLeaving = false;
			base.OnValidating(e);
			if (IsInitialized && m_bIsModified && SetValueOnChange)
			{
				try
				{
					ValidateAndSetValue(EPropertyControlValueOptions.ValidateValue | EPropertyControlValueOptions.SetValue | EPropertyControlValueOptions.ClearModified | EPropertyControlValueOptions.ThrowException);
				}
				catch (ArgumentException ex)
				{
					e.Cancel = bIsLeaving == false || ParentForm?.ActiveControl == ParentForm?.AcceptButton;
					MessageBox.Show(this, ex.Message, "Validation", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void DropDownButton_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || !IsInitialized || m_objPropertyEntry.ReadOnly)
			{
				return;
			}
			if (m_objDropDown != null && m_objDropDown.Visible)
			{
				CloseDropDown();
				return;
			}
			UITypeEditor objEditor = m_objPropertyEntry.DropDownEditor;
			if (objEditor != null)
			{
				EditWith(objEditor);
			}
			else if (m_objPropertyEntry.HasStandardValues)
			{
				ChooseStandardValue();
			}
		}

		private void BrowseButton_Click(object sender, EventArgs e)
		{
			if (IsInitialized && !m_objPropertyEntry.ReadOnly && m_objPropertyEntry.BrowseEditor != null)
			{
				EditWith(m_objPropertyEntry.BrowseEditor);
			}
		}

		/// <summary>Edits the value with a UI type editor; a changed result is an edit.</summary>
		private void EditWith(UITypeEditor objEditor)
		{
			object objOld;
			try
			{
				objOld = GetCurrentValue();
			}
			catch (Exception)
			{
				objOld = m_objShownValue;
			}
			object objNew = objEditor.EditValue(m_objPropertyEntry.Context, this, objOld);
			if (!object.Equals(objNew, objOld))
			{
				ShowValue(objNew);
				OnUserEdit();
			}
			m_txtValue.Focus();
		}

		/// <summary>Drops down the converter's standard values; the picked one is an edit.</summary>
		private void ChooseStandardValue()
		{
			CultureInfo objCulture = CurrentCulture;
			using (ListBox lstValues = new ListBox())
			{
				lstValues.BorderStyle = BorderStyle.None;
				lstValues.IntegralHeight = false;
				List<object> lstItems = new List<object>();
				foreach (object objValue in m_objPropertyEntry.StandardValues)
				{
					lstItems.Add(objValue);
					lstValues.Items.Add(m_objPropertyEntry.GetStringValue(objValue, objCulture));
				}
				int intItemHeight = lstValues.ItemHeight;
				lstValues.Size = new Size(Width, Math.Min(lstItems.Count, 10) * intItemHeight + 2);
				lstValues.SelectedIndex = lstItems.FindIndex(objItem => object.Equals(objItem, m_objShownValue));
				bool bIsPicked = false;
				lstValues.MouseClick += (objSender, e) => { bIsPicked = lstValues.SelectedIndex >= 0; CloseDropDown(); };
				lstValues.KeyDown += (objSender, e) =>
				{
					if (e.KeyCode == Keys.Return)
					{
						bIsPicked = lstValues.SelectedIndex >= 0;
						CloseDropDown();
					}
					else if (e.KeyCode == Keys.Escape)
					{
						CloseDropDown();
					}
				};
				DropDownControl(lstValues);
				if (bIsPicked)
				{
					object objNew = lstItems[lstValues.SelectedIndex];
					if (!object.Equals(objNew, m_objShownValue))
					{
						ShowValue(objNew);
						OnUserEdit();
					}
				}
			}
			m_txtValue.Focus();
		}

		#endregion

		#region Layout

		private void UpdateVisibleControls()
		{
			PropertyEntry objEntry = m_objPropertyEntry;
			bool bIsCheckBox = objEntry != null && objEntry.HasCheckboxControl;
			m_chkValue.Visible = bIsCheckBox;
			m_txtValue.Visible = !bIsCheckBox;
			m_cmdDropDown.Visible = objEntry != null && objEntry.HasDropdownControl;
			m_cmdBrowse.Visible = objEntry != null && objEntry.HasBrowseControl;
			m_ctlPreview.Visible = objEntry != null && m_bShowPreviewControl && objEntry.HasPreviewControl;
			PerformLayout();
		}

		/// <summary>
		/// Places the parts side by side: preview, text or check box, browse button, drop-down
		/// button.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			Rectangle rcClient = ClientRectangle;
			int intButtonWidth = SystemInformation.VerticalScrollBarWidth;
			if (m_cmdDropDown.Visible)
			{
				m_cmdDropDown.Bounds = new Rectangle(rcClient.Right - intButtonWidth, rcClient.Y, intButtonWidth, rcClient.Height);
				rcClient.Width -= intButtonWidth;
			}
			if (m_cmdBrowse.Visible)
			{
				m_cmdBrowse.Bounds = new Rectangle(rcClient.Right - intButtonWidth, rcClient.Y, intButtonWidth, rcClient.Height);
				rcClient.Width -= intButtonWidth;
			}
			if (m_ctlPreview.Visible)
			{
				m_ctlPreview.Bounds = new Rectangle(rcClient.X + 1, rcClient.Y + 1, PreviewWidth, Math.Max(0, rcClient.Height - 2));
				rcClient.X += PreviewWidth + PreviewMargin;
				rcClient.Width -= PreviewWidth + PreviewMargin;
			}
			rcClient.Width = Math.Max(0, rcClient.Width);
			if (m_chkValue.Visible)
			{
				m_chkValue.Bounds = rcClient;
			}
			else if (m_txtValue.Multiline)
			{
				m_txtValue.Bounds = new Rectangle(rcClient.X + 1, rcClient.Y + 1, Math.Max(0, rcClient.Width - 1), Math.Max(0, rcClient.Height - 1));
			}
			else
			{
				// A single line box is centred vertically in the row.
				int intHeight = Math.Min(m_txtValue.PreferredHeight, rcClient.Height);
				m_txtValue.Bounds = new Rectangle(rcClient.X + 1, rcClient.Y + Math.Max(0, (rcClient.Height - intHeight) / 2), Math.Max(0, rcClient.Width - 1), intHeight);
			}
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			m_txtValue.BackColor = BackColor;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			BackColor = Enabled ? SystemColors.Window : SystemColors.Control;
		}

		#endregion

		#region IServiceProvider, IWindowsFormsEditorService

		/// <summary>
		/// Gives the editors the drop-down service and the converters the culture and scale unit
		/// managers; anything else is asked of the site.
		/// </summary>
		public new object GetService(Type objServiceType)
		{
			if (objServiceType == typeof(IWindowsFormsEditorService))
			{
				return this;
			}
			if (objServiceType == typeof(ICultureManager))
			{
				return m_objCultureManager;
			}
			if (objServiceType == typeof(IScaleUnitManager))
			{
				return m_objScaleUnitManager;
			}
			return base.GetService(objServiceType);
		}

		/// <summary>
		/// Shows <paramref name="objControl"/> in a drop-down under the control and returns once
		/// it is closed.
		/// </summary>
		public void DropDownControl(Control objControl)
		{
			if (objControl == null)
			{
				throw new ArgumentNullException("objControl");
			}
			CloseDropDown();
			ToolStripControlHost objHost = new ToolStripControlHost(objControl);
			objHost.Margin = Padding.Empty;
			objHost.Padding = Padding.Empty;
			objHost.AutoSize = false;
			objHost.Size = objControl.Size;
			ToolStripDropDown objDropDown = new ToolStripDropDown();
			objDropDown.Padding = Padding.Empty;
			objDropDown.Items.Add(objHost);
			m_objDropDown = objDropDown;
			try
			{
				objDropDown.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
				objControl.Focus();
				// The editor expects the call to return only when the value was picked, so the
				// messages are pumped here until the drop-down closes.
				while (objDropDown.Visible && !IsDisposed)
				{
					Application.DoEvents();
					Thread.Sleep(1);
				}
			}
			finally
			{
				// The hosted control belongs to the editor, so it is taken out before the
				// drop-down is released.
				objDropDown.Items.Clear();
				objHost.Control.Parent = null;
				objDropDown.Dispose();
				if (m_objDropDown == objDropDown)
				{
					m_objDropDown = null;
				}
			}
		}

		/// <summary>Closes the drop-down shown by <see cref="DropDownControl"/>.</summary>
		public void CloseDropDown()
		{
			if (m_objDropDown != null && m_objDropDown.Visible)
			{
				m_objDropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
			}
		}

		/// <summary>Shows a modal editor dialog owned by the control's form.</summary>
		public DialogResult ShowDialog(Form objDialog)
		{
			if (objDialog == null)
			{
				throw new ArgumentNullException("objDialog");
			}
			return objDialog.ShowDialog(this);
		}

		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					SetCultureManager(null, false);
					SetScaleUnitManager(null, false);
					Finalize();
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
