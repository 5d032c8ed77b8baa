namespace Privivan.Ui.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Security.Permissions;

	using Privivan;
	using Privivan.Reflection;
	using Privivan.Ui;
	using Privivan.Ui.Forms;
	using Privivan.Ui.Forms.PropertyListInternal;
	using Privivan.Globalization;
	using Privivan.Drawing;

	/// <summary>
	/// DataGridView property editor celll
	/// </summary>
	public class DataGridViewUITypeEditorCell : DataGridViewCellBase, IDataGridViewEditingCell
	{
		private bool m_bMouseClick;
		private bool m_bShowPreviewBorder;

		/// <summary>
		/// Initializes a new instance of the <see cref="Privivan.Ui.Forms.DataGridViewUITypeEditorCell"/>
		/// class.
		/// </summary>
		public DataGridViewUITypeEditorCell() : base()
		{
			this.Style = new DataGridViewCellStyle() {
				WrapMode = DataGridViewTriState.True
			};
		}

		#region IPropertyControl Members

		/// <summary>
		/// Determina se <b>true</b> si una miniatura sobre el control PropertyControl
		/// </summary>
		protected virtual bool ShowPreviewControl
		{
			get { return true; }
		}

		#endregion

		private void ReleasePropertyEntry()
		{
		}

		/// <summary>
		/// Releases the resources used by this cell.
		/// </summary>
		/// <param name="bIsDisposing"><see langword="true"/> to release both managed and unmanaged
		/// resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			ReleasePropertyEntry();
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Gets DataGridViewUITypeEditorColumn
		/// </summary>
		public new DataGridViewUITypeEditorColumn OwningColumn
		{
			get { return (DataGridViewUITypeEditorColumn)base.OwningColumn; }
		}

		/// <summary>
		///	Gets current CultureManager
		/// </summary>
		protected ICultureManager CultureManager
		{
			get
			{
				DataGridViewUITypeEditorColumn objColumn = this.OwningColumn;
				return (objColumn != null) ? objColumn.CultureManager : null;
			}
		}

		/// <summary>
		///	Gets current ScaleUnitManager
		/// </summary>
		protected IScaleUnitManager ScaleUnitManager
		{
			get
			{
				DataGridViewUITypeEditorColumn objColumn = this.OwningColumn;
				return (objColumn != null) ? objColumn.ScaleUnitManager : null;
			}
		}

		/// <summary>
		/// Gets current application culture
		/// </summary>
		public System.Globalization.CultureInfo CurrentCulture
		{
			get
			{
				System.Globalization.CultureInfo culture = null;
				var cm = this.CultureManager;
				if (cm != null)
					culture = cm.CurrentCulture;
				return culture != null ? culture : CultureManagerUtility.DefaultCulture;
			}
		}

		/// <summary>
		/// Determina si la columna es de solo lectura
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				PropertyDescriptor objDescriptor;
				return this.RowIndex < 0 || !this.TryGetPropertyDescriptor(out objDescriptor) ? true
					: objDescriptor.IsReadOnly;
			}

			set { }
		}

		/// <summary>
		///	Determina si hacer click en la celda desplaza la selección a la celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool ContentClickUnsharesRow(DataGridViewCellEventArgs e)
		{
			return true;
		}

		/// <summary>
		///	Determina si hacer doble click en la celda desplaza la selección a la celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool ContentDoubleClickUnsharesRow(DataGridViewCellEventArgs e)
		{
			return true;
		}


		/// <summary>
		///	Determina si presionar alguna tecla estando la cellda en foco, desplaza la
		///	selección a la celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool KeyDownUnsharesRow(KeyEventArgs e, int rowIndex)
		{
			return true;
		}

		/// <summary>
		/// Determina si presionar alguna tecla estando la cellda en foco, desplaza la
		/// selección a la celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool KeyUpUnsharesRow(KeyEventArgs e, int rowIndex)
		{
			return true;
		}

		/// <summary>
		///	Determina si presionar el mouse sobre la celda, desplaza la selección a la celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool MouseDownUnsharesRow(DataGridViewCellMouseEventArgs e)
		{
			return true;
		}

		/// <summary>
		///	Determina si presionar el mouse al entrar en el área de la celda, desplaza la
		///	selección a la celda
		/// </summary>
		/// <param name="rowIndex">Indice de la celda</param>
		/// <returns>True</returns>
		protected override bool MouseEnterUnsharesRow(int rowIndex)
		{
			return true;
		}

		/// <summary>
		/// Determina si presionar el mouse al salir del área de la celda, desplaza la
		/// selección a la celda
		/// </summary>
		/// <param name="rowIndex">Indice de la celda</param>
		/// <returns>True</returns>
		protected override bool MouseLeaveUnsharesRow(int rowIndex)
		{
			return true;
		}

		/// <summary>
		///	Determina si desplazar el mouse al area de la celda, desplaza la selección a la
		///	celda
		/// </summary>
		/// <param name="e">Información del evento</param>
		/// <returns>True</returns>
		protected override bool MouseUpUnsharesRow(DataGridViewCellMouseEventArgs e)
		{
			return true;
		}

		/// <summary>
		///	Get current row PropertyDescriptor
		/// </summary>
		/// <param name="objOutProperty">Property descriptor</param>
		/// <returns>True si existe</returns>
		private bool TryGetPropertyDescriptor(out PropertyDescriptor objOutProperty)
		{
			return this.TryGetPropertyDescriptor(this.RowIndex, out objOutProperty);
		}

		/// <summary>
		///	Retorna el PropertyDescriptor actual
		/// </summary>
		/// <param name="intRowIndex">Indice de la fila</param>
		/// <param name="objOutProperty">Property descriptor</param>
		/// <returns>True si existe</returns>
		private bool TryGetPropertyDescriptor(int intRowIndex, out PropertyDescriptor objOutProperty)
		{
			objOutProperty = null;
			DataGridView objGrid = this.DataGridView;
			return objGrid != null && intRowIndex >= 0 && this.ColumnIndex >= 0
				&& this.TryGetPropertyDescriptor(objGrid, intRowIndex, out objOutProperty);
		}

		private bool TryGetPropertyDescriptor(DataGridView objGrid, int intRowIndex,
			out PropertyDescriptor objOutProperty)
		{
			objOutProperty = null;
			var objColumn = this.OwningColumn;
			return objColumn != null && objColumn.TryGetPropertyDescriptor(objGrid, intRowIndex,
				out objOutProperty);
		}

		/// <summary>
		///	Gets current row PropertyEntry
		/// </summary>
		/// <param name="objOutPropertyEntry">Property entry</param>
		/// <returns>True si existe</returns>
		private bool TryGetPropertyEntry(out PropertyEntry objOutPropertyEntry)
		{
			return this.TryGetPropertyEntry(this.RowIndex, out objOutPropertyEntry);
		}

		/// <summary>
		///	Retorna el PropertyEntry actual
		/// </summary>
		/// <param name="intRowIndex">Indice de la fila</param>
		/// <param name="objOutPropertyEntry">Property entry</param>
		/// <returns>True si existe</returns>
		private bool TryGetPropertyEntry(int intRowIndex, out PropertyEntry objOutPropertyEntry)
		{
			objOutPropertyEntry = null;
			DataGridView objGrid = this.DataGridView;
			return objGrid != null && intRowIndex >= 0 && this.ColumnIndex >= 0
				&& this.TryGetPropertyEntry(objGrid, intRowIndex, out objOutPropertyEntry);
		}

		private bool TryGetPropertyEntry(DataGridView objGrid, int intRowIndex,
			out PropertyEntry objOutPropertyEntry)
		{
			objOutPropertyEntry = null;
			var objColumn = this.OwningColumn;
			return objColumn != null && objColumn.TryGetPropertyEntry(objGrid, intRowIndex,
				out objOutPropertyEntry);
		}



		/// <summary>
		/// Gets the type of the cell's <para>Editing control</para>,
		/// DataGridViewUITypeEditorControl
		/// </summary>
		public override System.Type EditType
		{
			get
			{
				PropertyEntry objPropertyEntry;
				return this.TryGetPropertyEntry(out objPropertyEntry)
					&& objPropertyEntry.HasCheckboxControl ? null
					: typeof(DataGridViewUITypeEditorControl);
			}
		}

		/// <summary>
		///	Gets the underlying value for cell formatted
		/// </summary>
		public override System.Type FormattedValueType
		{
			get { return this.ValueType; }
		}

		/// <summary>
		/// Gets the underlying value type for this cell.
		/// </summary>
		public override System.Type ValueType
		{
			get
			{
				PropertyDescriptor pdDescriptor;
				if (this.TryGetPropertyDescriptor(out pdDescriptor))
				{
					Type type = pdDescriptor.PropertyType;
					if (type != null)
						return type;
				}

				return typeof(object);
			}
		}

		/// <summary>
		/// Converts a value that is displayed in the cell into an actual cell value. Stub
		/// </summary>
		/// <param name="formattedValue">The display value of the cell.</param>
		/// <param name="cellStyle">The System.Windows.Forms.DataGridViewCellStyle in effect
		/// for the cell.</param>
		/// <param name="formattedValueTypeConverter">The System.Windows.Forms.DataGridViewCellStyle
		/// in effect for the cell.</param>
		/// <param name="valueTypeConverter">The System.ComponentModel.TypeConverter for the
		/// cell neutral value type, or null if there is no System.ComponentModel.TypeConverter.</param>
		/// <returns>The actual cell value.</returns>
		public override object ParseFormattedValue(object formattedValue,
			DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter,
			TypeConverter valueTypeConverter)
		{
			return this.ParseFormattedValueInternal(this.ValueType, formattedValue, cellStyle,
				formattedValueTypeConverter, valueTypeConverter);
		}

		/// <summary>
		/// Converts a value that is displayed in the cell into an actual cell value.
		/// </summary>
		/// <param name="formattedValue">The display value of the cell.</param>
		/// <param name="cellStyle">The System.Windows.Forms.DataGridViewCellStyle in effect
		/// for the cell.</param>
		/// <param name="formattedValueTypeConverter">The System.Windows.Forms.DataGridViewCellStyle
		/// in effect for the cell.</param>
		/// <param name="valueTypeConverter">The System.ComponentModel.TypeConverter for the
		/// cell neutral value type, or null if there is no System.ComponentModel.TypeConverter.</param>
		/// <returns>The actual cell value.</returns>
		internal object ParseFormattedValueInternal(Type valueType, object formattedValue,
			DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter,
			TypeConverter valueTypeConverter)
		{
			return formattedValue;
		}

		/// <summary>
		/// Creates an exact copy of this cell.
		/// </summary>
		/// <returns>An System.Object that represents the cloned DataGridViewCell.</returns>
		public override object Clone()
		{
			return (DataGridViewUITypeEditorCell)base.Clone();
		}

		/// <summary>
		///	Determina si se entra en modo de edición
		/// </summary>
		/// <param name="e">Argumentos del evento</param>
		/// <returns>True</returns>
		public override bool KeyEntersEditMode(KeyEventArgs e)
		{
			// Letters, digits, numeric-keypad keys, OEM punctuation and unshifted Space start
			// editing as long as Alt and Control are up, so typing into a focused cell opens the
			// editor the way a text cell does. F1 to F24 are excluded because their key codes cast
			// to letter characters: (char)Keys.F1 is 'p'. Every other key is left to the base
			// rule.
			if (Char.IsLetterOrDigit((char)e.KeyCode) && !(e.KeyCode >= Keys.F1 && e.KeyCode
				<= Keys.F24) || ((e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.Divide) ||
				((e.KeyCode >= Keys.Oem1 && e.KeyCode <= Keys.OemBackslash) ||
				(e.KeyCode == Keys.Space && !e.Shift))))
			{
				if (!e.Alt && !e.Control)
					return true;
			}

			return base.KeyEntersEditMode(e);
		}

		/// <summary>
		/// Called when the cell gets entered
		/// </summary>
		/// <param name="rowIndex">Row index</param>
		/// <param name="throughMouseClick"><b>true</b> if the cell were entered with a mouse click</param>
		protected override void OnEnter(int rowIndex, bool throughMouseClick)
		{
			// This only records that the cell was entered by a mouse click. OnMouseClick reads the
			// flag so that the same click that moved the current cell here does not also begin an
			// edit.
			if (this.DataGridView != null & throughMouseClick)
				this.m_bMouseClick = true;
		}

		/// <summary>
		/// Called when the cell got leave
		/// </summary>
		/// <param name="rowIndex">Row index</param>
		/// <param name="throughMouseClick"><b>true</b> if the cell were leaved with a mouse click</param>
		protected override void OnLeave(int rowIndex, bool throughMouseClick)
		{
			// The flag is cleared on leave so that a stale value cannot swallow the first click
			// after the cell is entered again by keyboard.
			if (this.DataGridView != null)
				this.m_bMouseClick = false;
		}

		/// <summary>
		/// Simulate the first mouse click on an editable cell raises the cell's click event
		/// but not the grid's CellClick event.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
		{
			DataGridView objGrid = this.DataGridView;
			if (objGrid != null)
			{
				// Start editing if click a current cell, avoid start editing when
				// tab into a cell and hits the mouse button on the cell without
				// moving the mouse
				PropertyEntry objPropertyEntry;
				// When no property entry exists for the row, the click is consumed and the base
				// handler never runs.
				if (this.TryGetPropertyEntry(out objPropertyEntry))
				{
					// Checkbox entries fall through to the base handler, so the grid's own
					// content-click path toggles them in OnContentClick instead of opening an
					// editor.
					if (!objPropertyEntry.HasCheckboxControl)
					{
						Point ptCurrentCell = objGrid.CurrentCellAddress;
						if (ptCurrentCell.X == e.ColumnIndex && ptCurrentCell.Y == e.RowIndex
							&& e.Button == MouseButtons.Left)
						{
							// Avoid start editing when tab into a cell
							if (this.m_bMouseClick)
								this.m_bMouseClick = false;
							else
							{
								// Start editing only if EditMode is not set to EditProgrammatically
								if (objGrid.EditMode != DataGridViewEditMode.EditProgrammatically
									&& !objPropertyEntry.ReadOnly)
								{
									objGrid.BeginEdit(true);
								}
							}
						}

						// A non-checkbox entry always returns here, even when the click is not on
						// the current cell or is not the left button, so the base OnMouseClick
						// runs only for checkbox entries.
						return;
					}
				}
				else
					return;
			}

			base.OnMouseClick(e);
		}


		/// <summary>
		/// A Graphics is created on the grid and disposed after measuring, so the grid must be
		/// non-null before this is called.
		/// </summary>
		private Rectangle GetControlBounds(PropertyEntry objPropertyEntry, EDisplayControl intControl,
			Rectangle rcClient)
		{
			using (var objGraphics = this.DataGridView.CreateGraphics())
			{
				return this.GetControlBounds(objPropertyEntry, objGraphics, rcClient, intControl);
			}
		}

		private Rectangle GetControlBounds(PropertyEntry objPropertyEntry, Graphics objGraphics,
			Rectangle rcClient, EDisplayControl intControl)
		{
			var objCellStyle = this.InheritedStyle;
			return PropertyEntryRenderer.GetControlBounds(objPropertyEntry, objGraphics, rcClient,
				intControl, objCellStyle.Font, true, ContentAlignment.MiddleCenter,
				this.ShowPreviewControl);
		}

		/// <summary>
		///	Button click
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnContentClick(DataGridViewCellEventArgs e)
		{
			PropertyEntry objPropertyEntry;
			// The toggle happens only while the cell is in edit mode and the entry is a checkbox.
			// In any other state the base content-click behaviour applies.
			if (this.DataGridView != null && this.IsInEditMode
				&& this.TryGetPropertyEntry(out objPropertyEntry) && objPropertyEntry.HasCheckboxControl)
			{
				EEditControlType intControlType = objPropertyEntry.EditControlType;
				object value = null;
				switch (intControlType)
				{
					case EEditControlType.Checkbox2:
						// This assumes Value is a bool for CheckBox and a CheckState for
						// TristateCheckBox. Any other type makes the cast throw.
						value = !(bool)this.Value;
						break;

					case EEditControlType.Checkbox3:
					{
						switch ((CheckState)this.Value)
						{
							case CheckState.Unchecked:
							case CheckState.Indeterminate:
								// Indeterminate moves to Checked, so a tristate click cycles
								// between Checked and Unchecked and never produces Indeterminate
								// again. A value outside the three states leaves value null.
								value = CheckState.Checked;
								break;
							case CheckState.Checked:
								value = CheckState.Unchecked;
								break;
						}
						break;
					}
				}

				// The new value is written straight to the property entry, so the cell is marked
				// dirty and repainted afterwards instead of going through SetValue.
				objPropertyEntry.Value = value;
				this.NotifyDataGridViewOfValueChange();
				this.InvalidateProperty();
				return;
			}

			base.OnContentClick(e);
		}

		private void SetValueCore(object value)
		{
			PropertyEntry objPropertyEntry;
			if (this.TryGetPropertyEntry(out objPropertyEntry))
			{
				objPropertyEntry.Value = value;
			}
		}

		/// <summary>
		/// Procesa la pulsación del mouse sobre la celda
		/// </summary>
		/// <param name="e">Argumentos del evento</param>
		protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		// Method is called when control is needed for editing...
		/// <summary>
		/// Establece los valores del control seún la celda indicada
		/// </summary>
		/// <param name="rowIndex">Fila del control</param>
		/// <param name="initialFormattedValue">Objeto de la celda</param>
		/// <param name="dataGridViewCellStyle">Información de la apariencia de la celda</param>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
			DataGridViewCellStyle dataGridViewCellStyle)
		{
			try
			{
				DataGridView objGrid = this.DataGridView;
				// Let DataGridViewCellBase take care of its editing panel...
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				// A selected cell gets the selection colour behind its editing panel, so the panel
				// blends with the selected background painted in Paint.
				if ((this.GetInheritedState(rowIndex) & DataGridViewElementStates.Selected) ==
					DataGridViewElementStates.Selected)
				{
					objGrid.EditingPanel.BackColor = dataGridViewCellStyle.SelectionBackColor;
				}

				DataGridViewRow objRow = objGrid.Rows[rowIndex];
				var txtDropDown = this.EditingPropertyControl;
				if (txtDropDown != null)
				{
					PropertyEntry objPropertyEntry;
					// When an editing control exists but no entry can be found for the row, an
					// exception is thrown. The catch below wraps it again while keeping the inner
					// exception.
					if (!this.TryGetPropertyEntry(objGrid, rowIndex, out objPropertyEntry))
						throw new ApplicationException("Unable to get the property entry!");

					// Culture, scale units and preview mode are set before Initialize, presumably
					// so the control formats the entry with them. The later properties only change
					// how the control looks.
					txtDropDown.SetCultureManager(this.CultureManager, false);
					txtDropDown.SetScaleUnitManager(this.ScaleUnitManager, false);
					txtDropDown.ShowPreviewControl = this.ShowPreviewControl;
					txtDropDown.Initialize(objPropertyEntry, false);

					var objColumn = this.OwningColumn;
					txtDropDown.BorderStyle = BorderStyle.None;
					txtDropDown.ScrollBars = objColumn.ScrollBars;
					// Multiline is on unless WrapMode is explicitly False, so NotSet behaves like
					// True here.
					txtDropDown.Multiline = !(dataGridViewCellStyle.WrapMode == DataGridViewTriState.False);
					txtDropDown.TextAlign = objColumn.TextAlign;
					txtDropDown.CustomEditor = objColumn.CustomEditor;
					// Automatic validation is disabled because validation happens in SetValue
					// through ValidateAndSetValue when the grid commits the value.
					txtDropDown.AutoValidate = AutoValidate.Disable;
					txtDropDown.Font = dataGridViewCellStyle.Font;
					txtDropDown.ShowPreviewBorder = this.m_bShowPreviewBorder;
					txtDropDown.CheckAlign = ContentAlignment.MiddleCenter;
					// These handlers are removed in DetachEditingControl. If a new subscription is
					// added here it must also be removed there, or a reused editing control keeps
					// calling a previous cell.
					txtDropDown.ValueChanged += new EventHandler(this.EditControl_ValueChanged);
					txtDropDown.TextChanged += new EventHandler(this.EditControl_TextChanged);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Detaches the System.Windows.Forms.DataGridView editing control from the cell.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override void DetachEditingControl()
		{
			DataGridView objGrid = this.DataGridView;
			// Detaching without a grid or without an editing control throws instead of passing the
			// call to the base.
			if (objGrid == null || objGrid.EditingControl == null)
				throw new InvalidOperationException("Cell is detached or its grid has no editing Control!");

			DataGridViewUITypeEditorControl txtDropDown = this.EditingPropertyControl;
			if (txtDropDown != null)
			{
				txtDropDown.ValueChanged -= new EventHandler(this.EditControl_ValueChanged);
				txtDropDown.TextChanged -= new EventHandler(this.EditControl_TextChanged);
				var objTextBox = txtDropDown.TextBox;
				// Clearing undo keeps the text box's undo history from carrying over into the next
				// cell that reuses this editing control.
				if (objTextBox != null)
					objTextBox.ClearUndo();
			}

			base.DetachEditingControl();
		}

		// Property to get the currently manipulated control assigned to the grid's editing control.
		private DataGridViewUITypeEditorControl EditingPropertyControl
		{
			get
			{
				DataGridView objGrid = this.DataGridView;
				return objGrid != null ? objGrid.EditingControl as DataGridViewUITypeEditorControl : null;
			}
		}

		private void EditControl_TextChanged(object sender, EventArgs e)
		{
			// Every keystroke marks the current cell dirty so that the grid later calls SetValue
			// to commit the edit.
			this.NotifyDataGridViewOfValueChange();
		}

		private void EditControl_ValueChanged(object sender, EventArgs e)
		{
			this.NotifyDataGridViewOfValueChange();
			// A value change also repaints the cell, or the whole row when the entry's
			// RefreshProperties is not None.
			this.InvalidateProperty();
		}

		private void NotifyDataGridViewOfValueChange()
		{
			DataGridView objGrid = this.DataGridView;
			if (objGrid != null)
				objGrid.NotifyCurrentCellDirty(true);
		}

		/// <summary>
		/// Gets the default value of the cell in the row for new records
		/// </summary>
		public override object DefaultNewRowValue
		{
			get
			{
				PropertyEntry pePropertyEntry;
				// New rows take the property entry's own default value. Without an entry, the base
				// default is used.
				if (this.OwningRow != null && this.OwningColumn != null
					&& this.TryGetPropertyEntry(out pePropertyEntry))
				{
					return pePropertyEntry.DefaultValue;
				}

				return base.DefaultNewRowValue;
			}
		}

		private void EditControl_ValueRefreshed(object sender, EventArgs e)
		{
		}

		private void SetErrorText(int intRowIndex, string strErrorText)
		{
			this.ErrorText = strErrorText;
			DataGridView objGrid = this.DataGridView;
			// Only the cell's error text is set. The row-level error text is cleared whenever the
			// row index is within range.
			if (objGrid != null && intRowIndex >= 0 && intRowIndex < objGrid.Rows.Count)
			{
				objGrid.Rows[intRowIndex].ErrorText = null;
			}
		}

		/// <summary>
		/// Retrieves the column value
		/// </summary>
		/// <param name="intRowIndex">Indice de la fila</param>
		protected override object GetValue(int intRowIndex)
		{
			// Row values always come from the owning column. Negative indexes, such as shared or
			// template rows, use base storage.
			if (intRowIndex >= 0)
			{
				var objColumn = this.OwningColumn;
				if (objColumn != null)
					return objColumn.GetValue(intRowIndex);
			}

			return base.GetValue(intRowIndex);
		}

		/// <summary>
		/// Sets the column value
		/// </summary>
		/// <param name="rowIndex">Indice de la fila</param>
		/// <param name="value">Datos de la celda</param>
		protected override bool SetValue(int rowIndex, object value)
		{
			if (rowIndex < 0)
				return base.SetValue(rowIndex, value);

			DataGridView objGrid = this.DataGridView;
			// The path below runs only for a commit of the current row while it is being edited.
			// Other calls store the value through the base.
			if (objGrid != null && rowIndex == this.RowIndex && this.IsInEditMode)
			{
				var objEditingControl = this.EditingPropertyControl;
				if (objEditingControl != null)
				{
					// When the editor holds no changes, nothing is written. Only CellValueChanged
					// is raised and the cell redisplayed, so an unchanged edit does not overwrite
					// the property.
					if (!objEditingControl.IsModified)
					{
						this.RaiseCellValueChanged(new DataGridViewCellEventArgs(this.ColumnIndex,
							this.RowIndex));
						objGrid.UpdateCellValue(this.ColumnIndex, this.RowIndex);
						return true;
					}

					try
					{
						// With ThrowException set, a value that fails validation throws, and the
						// catch below reports it instead of storing anything.
						objEditingControl.ValidateAndSetValue(EPropertyControlValueOptions.ValidateValue |
							EPropertyControlValueOptions.ThrowException);

						object objValue = objEditingControl.GetCurrentValue();
						// The error text is cleared before the base store so a successful commit
						// removes a previous error.
						this.SetErrorText(rowIndex, null);
						bool bIsPropertySetted = base.SetValue(rowIndex, objValue);

						// Refresh current property entry
						this.ReleasePropertyEntry();

						// Necesario para ciertas columnas que tienen un bool y que se pueda actualizar el aspecto de la fila
						this.InvalidateProperty();

						return bIsPropertySetted;
					}
					catch (Exception ex)
					{
						// A validation failure is shown in a dialog and the editor is reset to the
						// stored value. Returning true tells the grid the commit was handled, so
						// the grid does not raise DataError for it.
						WindowsApplicationUtility.ShowExceptionDialog(objGrid, ex, "Validation",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						objEditingControl.RefreshControlValue(true);
						return true;
					}
					finally
					{
						// The modified flag is cleared on every outcome, so the next SetValue
						// without new typing takes the unchanged branch.
						objEditingControl.ClearModified();
					}
				}
				else
					return true;
			}

			return base.SetValue(rowIndex, value);
		}

		// Necesario para ciertas columnas que tienen un bool y que se pueda actualizar el aspecto de la fila
		private void InvalidateProperty()
		{
			var objGrid = this.DataGridView;
			PropertyEntry pePropertyEntry;
			if (objGrid != null && this.TryGetPropertyEntry(out pePropertyEntry))
			{
				// An entry whose RefreshProperties is not None invalidates the whole row, because
				// other cells in the row may depend on this value.
				if (pePropertyEntry.RefreshProperties == RefreshProperties.None)
					objGrid.InvalidateCell(this.ColumnIndex, this.RowIndex);
				else
					objGrid.InvalidateRow(this.RowIndex);
			}
		}

		private Rectangle GetAdjustedEditingControlBounds(Rectangle rcBounds, DataGridViewCellStyle intCellStyle)
		{
			return rcBounds;
		}

		// Positions the editing panel and the editing control within the panel...
		/// <summary>
		/// Gets the position of the control for editing it's value
		/// </summary>
		/// <param name="setLocation">Allows the editing control to be moved</param>
		/// <param name="setSize">Allows the editing control to be resized</param>
		/// <param name="cellBounds">Cell celda rectangle value</param>
		/// <param name="cellClip">Displayed cell rectangle value</param>
		/// <param name="cellStyle">Celda style</param>
		/// <param name="singleVerticalBorderAdded">Indicates some border cell</param>
		/// <param name="singleHorizontalBorderAdded">Indicates if borders are displayed</param>
		/// <param name="isFirstDisplayedColumn">Indicates if borders are displayed</param>
		/// <param name="isFirstDisplayedRow">Indicates if cell is in row 0</param>
		public override void PositionEditingControl(bool setLocation, bool setSize,
			Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle,
			bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded,
			bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
		{
			Rectangle rcEditingPanelBounds = this.PositionEditingPanel(cellBounds, cellClip, cellStyle,
				singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn,
				isFirstDisplayedRow);

			// Adjust the editing control bounds to accommodate vertical alignment...
			Rectangle rcEditingControlBounds = this.GetAdjustedEditingControlBounds(rcEditingPanelBounds, cellStyle);

			// Set the bounds of the editing control itself...
			this.EditingPropertyControl.Bounds = rcEditingControlBounds;
		}

		/// <summary>
		/// Gets the bounding rectangle that encloses the content area.
		/// </summary>
		/// <param name="graphics">The System.Drawing.Graphics used to paint in the System.Windows.Forms.DataGridView.</param>
		/// <param name="cellStyle">The System.Windows.Forms.DataGridViewCellStyle that specifies the System.Drawing.Font
		/// for the string; System.Windows.Forms.DataGridViewCellStyle.NullValue and System.Windows.Forms.DataGridViewCellStyle.DataSourceNullValue,
		/// the String representations of the null value; System.Windows.Forms.DataGridViewCellStyle.NullValue
		/// the String representation of the new row value; and the System.Windows.Forms.DataGridViewCellStyle.Alignment
		/// value used for scaling the image.</param>
		/// <param name="rowIndex">The row index of the cell.</param>
		/// <returns>The bounding rectangle that encloses the content area.</returns>
		protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle,
			int rowIndex)
		{
			// The content area is the whole cell size at origin 0,0, so a click anywhere in the
			// cell counts as a content click.
			return new Rectangle(new Point(0, 0), this.GetSize(rowIndex));
		}

		/// <summary>
		/// Gets the formatted value of the cell.
		/// </summary>
		/// <param name="value">The cell value to be formatted.</param>
		/// <param name="rowIndex">The index of the cell's parent row.</param>
		/// <param name="cellStyle">The cell style to use for formatting the cell value.</param>
		/// <param name="valueTypeConverter">The System.ComponentModel.TypeConverter associated
		/// with the cell's value type and that can convert from that type to the formatted
		/// type, or null if no such type converter exists.</param>
		/// <param name="formattedValueTypeConverter">The System.ComponentModel.TypeConverter
		/// associated with the formattedValueType type that can convert to the formatted
		/// value type from the cell value type, or null if no such type converter exists.</param>
		/// <param name="context">A bitwise combination of System.Windows.Forms.DataGridViewDataErrorContexts
		/// values that specifies the context in which the data is needed.</param>
		/// <returns>The formatted value of the cell or System.DBNull.Value if the cell contains
		/// no value.</returns>
		/// <exception cref="InvalidOperationException">The cell does not belong to a System.Windows.Forms.DataGridView
		/// control.-or-The System.Windows.Forms.DataGridView control does not contain the
		/// row specified by rowIndex parameter.</exception>
		protected override object GetFormattedValue(object value, int rowIndex,
			ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
			TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			// No formatting is applied. The raw value is passed to Paint, where checkboxes draw it
			// directly.
			return value;
		}

		/// <summary>
		/// Determina la dimensión predeterminada de una celda en base al tipo de datos.
		/// </summary>
		/// <param name="objGraphics">Conexto gráfico.</param>
		/// <param name="cellStyle">Estilo de la celda.</param>
		/// <param name="rowIndex">Indice de la fila</param>
		/// <param name="constraintSize">Área de visualización</param>
		protected override Size GetPreferredSize(
			Graphics objGraphics,
			DataGridViewCellStyle cellStyle,
			int rowIndex,
			Size constraintSize)
		{
			var objGrid = this.DataGridView;
			if (objGrid == null)
				return new Size(-1, -1);

			// Obtine el ancho y alto de los bordes
			Rectangle cellSize = StandardBorderWidths;
			// The horizontal overhead is the left border, the right border (stored in Width) and
			// the horizontal padding. Height is computed the same way using Top and Height.
			int intPaddingAndBordersWidth = cellSize.Left + cellSize.Width
				+ cellStyle.Padding.Horizontal;
			int intPaddingAndBordersHeight = cellSize.Top + cellSize.Height
				+ cellStyle.Padding.Vertical;

			// Determina el alto y ancho preferidos
			Size preferredSize = new Size();
			PropertyEntry pePropertyEntry;
			if (this.TryGetPropertyEntry(objGrid, rowIndex, out pePropertyEntry))
			{
				// Solo especifica el ancho o el alto, pero al celda se autoajusta en la otra dimensión
				EDataGridViewFreeDimension intFreeDimension =
					DataGridViewCellBase.GetFreeDimensionFromConstraint(constraintSize);
				EEditControlType intControlType = pePropertyEntry.EditControlType;
				switch (intControlType)
				{
					case EEditControlType.Textbox:
					{
						string strFormattedData = this.GetStringValue(this.CurrentCulture, pePropertyEntry);
						if (String.IsNullOrEmpty(strFormattedData))
							strFormattedData = " ";

						TextFormatFlags flags = DataGridViewCellBase.ComputeTextFormatFlagsForCellStyleAlignment(
							objGrid.RightToLeft == RightToLeft.Yes, cellStyle.Alignment,
							cellStyle.WrapMode);
						// Wrapped measurement applies only to text longer than one character. A
						// single character is measured as one line.
						if (cellStyle.WrapMode == DataGridViewTriState.True &&
							strFormattedData.Length > 1)
						{
							switch (intFreeDimension)
							{
								case EDataGridViewFreeDimension.Height:
									preferredSize = new Size(0, DataGridViewCell.MeasureTextHeight(objGraphics,
										strFormattedData, cellStyle.Font, Math.Max(1, constraintSize.Width
										- intPaddingAndBordersWidth), flags));
									break;
								case EDataGridViewFreeDimension.Width:
									preferredSize = new Size(DataGridViewCell.MeasureTextWidth(objGraphics,
										strFormattedData, cellStyle.Font, Math.Max(1, constraintSize.Height
										- intPaddingAndBordersHeight - 1 - 1), flags), 0);
									break;
								default:
									preferredSize = DataGridViewCell.MeasureTextPreferredSize(objGraphics,
										strFormattedData, cellStyle.Font, 5.0F /*Maximum ratio height/width for preferred shape*/, flags);
									break;
							}

						}
						else
						{
							switch (intFreeDimension)
							{
								case EDataGridViewFreeDimension.Height:
									preferredSize = new Size(0, DataGridViewCell.MeasureTextSize(objGraphics,
										strFormattedData, cellStyle.Font, flags).Height);
									break;
								case EDataGridViewFreeDimension.Width:
									preferredSize = new Size(DataGridViewCell.MeasureTextSize(objGraphics,
										strFormattedData, cellStyle.Font, flags).Width, 0);
									break;
								default:
									preferredSize = DataGridViewCell.MeasureTextSize(objGraphics,
										strFormattedData, cellStyle.Font, flags);
									break;
							}
						}
						break;
					}

					case EEditControlType.Checkbox2:
					case EEditControlType.Checkbox3:
					{
						// The size of the glyph
						preferredSize = CheckBoxRendererUtility.GetGlyphSize(objGraphics,
							FlatStyle.Standard);
						break;
					}
				}

				// The width overhead is added only when width is being computed. The error-icon
				// minimum is padding plus 8 plus 12 pixels, for example 5 + 8 + 12 = 25 when the
				// padding and borders are 5.
				if (intFreeDimension != EDataGridViewFreeDimension.Height)
				{
					preferredSize.Width += intPaddingAndBordersWidth;
					if (this.DataGridView.ShowCellErrors)
					{
						// Make sure the cell is wide enough to show the error icon if we are showing errors
						preferredSize.Width = Math.Max(preferredSize.Width,
							intPaddingAndBordersWidth + 8 + 12);
					}
				}

				if (intFreeDimension != EDataGridViewFreeDimension.Width)
				{
					// This matches the top offset used in Paint: 1 pixel when wrapping, otherwise
					// 2, plus 1 at the bottom. The error-icon minimum height is padding plus 8
					// plus 11 pixels.
					int intMinimumHeight = (cellStyle.WrapMode == DataGridViewTriState.True) ? 1 : 2;
					preferredSize.Height += intMinimumHeight + 1 + intPaddingAndBordersHeight;
					if (this.DataGridView.ShowCellErrors)
					{
						// Make sure the cell is high enough to show the error icon if we are showing errors
						preferredSize.Height = Math.Max(preferredSize.Height,
							intPaddingAndBordersHeight + 8 + 11);
					}
				}

				// The preview and drop-down button widths are added even when only the height is
				// free, so the returned width is not 0 for those entries.
				if (this.ShowPreviewControl && pePropertyEntry.HasPreviewControl)
					preferredSize.Width += PropertyEntryRenderer.PreviewWidth;
				if (pePropertyEntry.HasDropdownControl)
					preferredSize.Width += PropertyEntryRenderer.ButtonWidth;
			}

			return preferredSize;
		}

		/// <summary>
		/// Gets the bounding rectangle that encloses the cell's error icon given the specified
		/// row and cell bounds.
		/// </summary>
		/// <param name="graphics">The System.Drawing.Graphics used to paint in the System.Windows.Forms.DataGridView.</param>
		/// <param name="cellStyle">The System.Windows.Forms.DataGridViewCellStyle that specifies the System.Drawing.Font
		/// for the string.</param>
		/// <param name="rowIndex">The row index of the cell.</param>
		/// <returns>The System.Drawing.Rectangle that holds the cell's error icon.</returns>
		protected override Rectangle GetErrorIconBounds(Graphics graphics,
			DataGridViewCellStyle cellStyle, int rowIndex)
		{
			return base.GetErrorIconBounds(graphics, cellStyle, rowIndex);
		}

		/// <summary>
		/// Prepares the parts of the cell that will be painted in the System.Windows.Forms.DataGridView
		/// control and then delegates the actual painting to the System.Windows.Forms.DataGridViewCell.Paint(System.Drawing.Graphics,System.Drawing.Rectangle,System.Drawing.Rectangle,System.Int32,System.Windows.Forms.DataGridViewElementStates,System.Object,System.Object,System.String,System.Windows.Forms.DataGridViewCellStyle,System.Windows.Forms.DataGridViewAdvancedBorderStyle,System.Windows.Forms.DataGridViewPaintParts)
		/// method.
		/// </summary>
		/// <param name="objGraphics">The System.Drawing.Graphics used to paint in the System.Windows.Forms.DataGridView.</param>
		/// <param name="clipBounds">A System.Drawing.Rectangle that contains the area that
		/// needs to be painted.</param>
		/// <param name="cellBounds">A System.Drawing.Rectangle that contains the coordinates
		/// of the area in which the cell should be painted.</param>
		/// <param name="rowIndex">The index of the row to be painted.</param>
		/// <param name="cellState">A bitwise combination  of System.Windows.Forms.DataGridViewElementStates
		/// values that specifies the state of the cell.</param>
		/// <param name="value">The data of the cell to be painted.</param>
		/// <param name="formattedValue">The formatted data of the cell to be painted.</param>
		/// <param name="errorText">The error text of the cell to be painted.</param>
		/// <param name="objCellStyle">A System.Windows.Forms.DataGridViewCellStyle that contains
		/// formatting and style information about the cell.</param>
		/// <param name="advancedBorderStyle">A System.Windows.Forms.DataGridViewAdvancedBorderStyle
		/// that contains border styles to be painted for the new cell.</param>
		/// <param name="paintParts">One or more System.Windows.Forms.DataGridViewPaintParts
		/// that specifies the parts of the cell to paint.</param>
		/// <exception cref="InvalidOperationException">The cell does not belong to a System.Windows.Forms.DataGridView
		/// control.-or-The cell does not belong to a System.Windows.Forms.DataGridViewRow.</exception>
		protected override void Paint(Graphics objGraphics,
			Rectangle clipBounds,
			Rectangle cellBounds,
			int rowIndex,
			DataGridViewElementStates cellState,
			object value,
			object formattedValue,
			string errorText,
			DataGridViewCellStyle objCellStyle,
			DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			DataGridView objGrid = this.DataGridView;
			if (objGrid != null)
			{
				// Draw the cell border, if specified.
				if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
				{
					this.PaintBorder(objGraphics, clipBounds, cellBounds, objCellStyle,
						advancedBorderStyle);
				}

				// Adjust the cell bounds for the border.
				Rectangle rcBorders = this.BorderWidths(advancedBorderStyle);
				Rectangle rcPaint = cellBounds;
				// The border rectangle stores the right and bottom widths in Right and Bottom, so
				// the paint area is shifted by the left and top widths and then shrunk by the
				// right and bottom ones.
				rcPaint.Offset(rcBorders.X, rcBorders.Y);
				rcPaint.Width -= rcBorders.Right;
				rcPaint.Height -= rcBorders.Bottom;

				bool bCellCurrent = DataGridViewUtility.IsCurrentCell(this, rowIndex);
				// A cell being edited skips the selection colour, the focus rectangle and the
				// text, because the editing control covers it.
				bool bCellEdited = bCellCurrent && (objGrid.EditingControl != null);
				// If the cell is selected, paint the selection background, otherwise, paint the
				// background color of the cell.
				bool bCellSelected = (cellState & DataGridViewElementStates.Selected) != 0;
				Color objBackColor = System.Drawing.Color.Black;

				if ((paintParts & DataGridViewPaintParts.SelectionBackground) ==
					DataGridViewPaintParts.SelectionBackground && bCellSelected && !bCellEdited)
				{
					objBackColor = objCellStyle.SelectionBackColor;
				}
				else
				{
					objBackColor = objCellStyle.BackColor;
				}

				// Rectangle must be greater than zero for filling
				if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background
					&& !ColorUtility.IsTransparent(objBackColor)
					&& rcPaint.Width > 0 && rcPaint.Height > 0)
				{
					using (Brush objBrushBack = new SolidBrush(objBackColor))
					{
						objGraphics.FillRectangle(objBrushBack, rcPaint);
					}
				}

				// Specifies the relative position of the cell contents
				if (objCellStyle.Padding != Padding.Empty)
				{
					rcPaint.Offset(objCellStyle.Padding.Left, objCellStyle.Padding.Top);
					rcPaint.Width = rcPaint.Width - objCellStyle.Padding.Horizontal;
					rcPaint.Height = rcPaint.Height - objCellStyle.Padding.Vertical;
				}

				// Paint the focus rectangle
				if (bCellCurrent && !bCellEdited &&
					(paintParts & DataGridViewPaintParts.Focus) == DataGridViewPaintParts.Focus
					&& objGrid.Focused && rcPaint.Width > 0 && rcPaint.Height > 0)
				{
					ControlPaint.DrawFocusRectangle(objGraphics, rcPaint, Color.Empty, objBackColor);
				}

				// Draw the cell content
				PropertyEntry pePropertyEntry;
				if (this.TryGetPropertyEntry(objGrid, rowIndex, out pePropertyEntry))
				{
					if (this.ShowPreviewControl && pePropertyEntry.IsPaintValueSupported
						&& pePropertyEntry.PaintEditor != null)
					{
						// The preview is a fixed 20 pixel box inset by 2 pixels. The text then
						// starts 25 pixels further in: 2 + 20 + 3 spacing.
						Rectangle rcPreview = new Rectangle(rcPaint.X + 2, rcPaint.Y + 2, 20, rcPaint.Height - 4);
						PreviewControl.PaintValue(pePropertyEntry, objGraphics, rcPreview,
							this.m_bShowPreviewBorder);
						int intAlphaWidth = 25;
						rcPaint.X += intAlphaWidth;
						rcPaint.Width -= intAlphaWidth;
					}

					EEditControlType intControlType = pePropertyEntry.EditControlType;
					switch (intControlType)
					{
						case EEditControlType.Textbox:
						{
							string strFormattedData = this.GetStringValue(this.CurrentCulture,
								pePropertyEntry);
							// No paint current cell if current edited
							if (strFormattedData != null && !bCellEdited)
							{
								int intMinimumHeight = (objCellStyle.WrapMode == DataGridViewTriState.True)
									? 1 : 2;
								// The text is pushed down 1 pixel when wrapping and 2 when not,
								// and the height loses that amount plus 1. This matches the height
								// added in GetPreferredSize.
								rcPaint.Offset(0, intMinimumHeight);
								rcPaint.Width = rcPaint.Width;
								rcPaint.Height -= intMinimumHeight + 1;
								if (rcPaint.Width > 0 && rcPaint.Height > 0)
								{
									TextFormatFlags flags = DataGridViewCellBase.
										ComputeTextFormatFlagsForCellStyleAlignment(objGrid.RightToLeft
										== RightToLeft.Yes, objCellStyle.Alignment, objCellStyle.WrapMode);
									if ((paintParts & DataGridViewPaintParts.ContentForeground) ==
										DataGridViewPaintParts.ContentForeground)
									{
										// Multi-line text gets an ellipsis when it runs past the
										// bounds. Single-line flags are left as computed.
										if ((flags & TextFormatFlags.SingleLine) != TextFormatFlags.SingleLine)
										{
											flags |= TextFormatFlags.EndEllipsis;
										}

										TextRenderer.DrawText(objGraphics, strFormattedData, objCellStyle.Font, rcPaint,
											bCellSelected ? objCellStyle.SelectionForeColor : objCellStyle.ForeColor, flags);
									}
								}
							}
							break;
						}

						case EEditControlType.Checkbox2:
						case EEditControlType.Checkbox3:
						{
							// The size of the glyph
							Size sizeGlyph = CheckBoxRendererUtility.GetGlyphSize(objGraphics,
										FlatStyle.Standard);

							// The location of the glyph
							Point glyphLocation = PropertyEntry.GetControlLocation(rcPaint,
								sizeGlyph, ContentAlignment.MiddleCenter, true, true);

							// The checkbox is drawn from formattedValue, which is the raw cell
							// value because GetFormattedValue returns it unchanged.
							CheckBoxRendererUtility.DrawCheckBox(objGraphics, glyphLocation,
										FlatStyle.Standard,
										formattedValue);

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the string value to be rendered
		/// </summary>
		internal virtual string GetStringValue(System.Globalization.CultureInfo objCulture,
			PropertyEntry peProperty)
		{
			return peProperty.GetStringValue(objCulture);
		}

		/// <summary>
		/// Descripción del objeto
		/// </summary>
		/// <returns>Descripción del objeto</returns>
		public override string ToString()
		{
			return this.GetType().Name + " { ColumnIndex=" + this.ColumnIndex.ToString() + ", RowIndex="
				+ this.RowIndex.ToString() + " }";
		}


		private void OnCommonChange()
		{
			DataGridView objGrid = this.DataGridView;
			if (objGrid != null && !objGrid.IsDisposed && !objGrid.Disposing)
			{
				// A header or template cell, where RowIndex is -1, invalidates the whole column.
				// Otherwise only this cell's value is refreshed.
				if (this.RowIndex == -1)
				{
					objGrid.InvalidateColumn(this.ColumnIndex);
				}
				else
				{
					objGrid.UpdateCellValue(this.ColumnIndex, this.RowIndex);
				}
			}
		}

		/// <summary>
		///	Retrieves de tooltip text
		/// </summary>
		/// <param name="objCulture">Application culture</param>
		/// <returns>Tooltip text</returns>
		public string GetToolTipText(System.Globalization.CultureInfo objCulture)
		{
			DataGridView objGrid = this.DataGridView;
			if (objGrid != null)
			{
				string strToolTipText = GetToolTipText(objGrid, this.RowIndex, objCulture);
				// An empty tooltip is returned as null, so callers see a single "no tooltip"
				// value.
				if (!string.IsNullOrEmpty(strToolTipText))
					return strToolTipText;
			}
			return null;
		}
		/// <summary>
		///	Retrieves de tooltip text
		/// </summary>
		/// <param name="objGrid">Property grid</param>
		/// <param name="intRowIndex">Dgrid row index</param>
		/// <param name="objCulture">Application culture</param>
		/// <returns>Tooltip text</returns>
		private string GetToolTipText(DataGridView objGrid, int intRowIndex,
			System.Globalization.CultureInfo objCulture)
		{
			PropertyEntry pePropertyEntry;
			if (this.TryGetPropertyEntry(objGrid, intRowIndex, out pePropertyEntry))
			{
				return pePropertyEntry.GetToolTipText(objCulture);
			}

			return null;
		}

		#region IDataGridViewEditingCell Members

		object IDataGridViewEditingCell.EditingCellFormattedValue
		{
			get
			{
				return ((IDataGridViewEditingCell)this).GetEditingCellFormattedValue(
					DataGridViewDataErrorContexts.Formatting);
			}

			set { this.SetEditingCellFormattedValue(value); }
		}

		private void SetEditingCellFormattedValue(object value)
		{
			// Setting the value through the editing-cell interface is refused for read-only cells.
			// ReadOnly is true when there is no row or no descriptor.
			if (this.ReadOnly)
				throw new System.ApplicationException("The cell is read-only!");
			this.SetValueCore(value);
		}

		object IDataGridViewEditingCell.GetEditingCellFormattedValue(DataGridViewDataErrorContexts context)
		{
			// The formatted value is the raw column value for any context. It is null when the
			// cell has no row.
			return this.RowIndex >= 0 ? this.GetValue(this.RowIndex) : null;
		}

		bool IDataGridViewEditingCell.EditingCellValueChanged
		{
			// The edited value is always reported as changed and the setter ignores its value, so
			// the grid always treats the edit as changed.
			get { return true; }
			set { }
		}

		void IDataGridViewEditingCell.PrepareEditingCellForEdit(bool selectAll) { }

		#endregion

	}
}
