/*
 * BindableRadioButtonGroupBox turns the BindableRadioButton controls placed directly inside a
 * group box into one data-bindable SelectedValue. Each added button has its CheckedChanged handler
 * attached in OnControlAdded, and that handler is detached again in OnControlRemoved. When a
 * button becomes checked, its Value is pushed into SelectedValue. When SelectedValue is set from
 * code or by binding, the setter finds the button with an equal Value, checks it and raises
 * SelectedValueChanged. ValueValidationErrorEventArgs carries an exception plus a Handled flag
 * that a handler can set.
 */
namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Represents arguments for a Validating event handler.
	/// </summary>
	public class ValueValidationErrorEventArgs
	{
		private System.Exception m_objException;
		private bool m_bHandled;

		/// <summary>
		/// Null is rejected here, so Exception never returns null.
		/// </summary>
		public ValueValidationErrorEventArgs (System.Exception e)
		{
			if ( e == null )
			{
				throw new System.ArgumentNullException("e");
			}
			m_objException = e;
		}

		public System.Exception Exception
		{
			get
			{
				return m_objException;
			}
		}

		public bool Handled
		{
			get
			{
				return m_bHandled;
			}
			set
			{
				m_bHandled = value;
			}
		}
	}

	/// <summary>
	/// DefaultBindingProperty makes SelectedValue the property that data binding targets by
	/// default.
	/// </summary>
	[System.ComponentModel.DefaultProperty("SelectedValue")]
	[System.ComponentModel.DefaultEvent("SelectedValueChanged")]
	[System.ComponentModel.DefaultBindingProperty("SelectedValue")]
	public class BindableRadioButtonGroupBox : System.Windows.Forms.GroupBox, System.ComponentModel.ISupportInitialize
	{
		private object m_objSelectedValue = null;

		public BindableRadioButtonGroupBox ()
		{
			base.CausesValidation = false;
			// Don't set causes validation to true to allow the form to still process a cancel action (like the cancel button) on data bound controls.
		}

		[
		System.ComponentModel.Browsable(false),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public object SelectedValue
		{
			get
			{
				return m_objSelectedValue;
			}
			set
			{
				// DBNull from a bound data source is treated like null, so a database null clears
				// the selection instead of going through the throwing path below.
				if ( System.Convert.IsDBNull(value) )
				{
					value = null;
				}
				// Setting the value that is already stored does nothing and raises no event.
				if ( !System.Object.Equals(m_objSelectedValue, value) )
				{
					// Only direct children are searched; a BindableRadioButton nested inside
					// another container is never matched.
					for ( int i = 0 ; i < this.Controls.Count ; ++i )
					{
						BindableRadioButton objRadioButton = this.Controls[i] as BindableRadioButton;
						if ( (objRadioButton != null) && (System.Object.Equals(objRadioButton.Value, value)) )
						{
							// The field is stored before Checked is set because checking raises
							// CheckedChanged, which calls back into this setter; the nested call
							// then sees an equal value and returns at once, so
							// SelectedValueChanged fires only once.
							m_objSelectedValue = value;
							objRadioButton.Checked = true;
							this.OnSelectedValueChanged(System.EventArgs.Empty);
							return;
						}
					}
					// Null with no matching button unchecks every button and stores null, but
					// raises no SelectedValueChanged.
					if ( value == null )
					{
						for (int i=0;i<this.Controls.Count;++i)
						{
							BindableRadioButton objRadioButton = this.Controls[i] as BindableRadioButton;
							if ( (objRadioButton != null) && objRadioButton.Checked )
							{
								objRadioButton.Checked = false;
							}
						}
						m_objSelectedValue = null;
					}
					else
					{
						// A non-null value that no child button carries is rejected, and the
						// stored value and the checked buttons stay as they were.
						throw new System.ArgumentOutOfRangeException("value");
					}
				}
			}
		}

		#region ISupportInitialize Members
		void System.ComponentModel.ISupportInitialize.BeginInit ()
		{
		}

		void System.ComponentModel.ISupportInitialize.EndInit ()
		{
		}
		#endregion

		[
		field: System.NonSerialized
		]
		public event System.EventHandler SelectedValueChanged;

		protected virtual void OnSelectedValueChanged (System.EventArgs e)
		{
			if ( SelectedValueChanged != null )
			{
				SelectedValueChanged(this, e);
			}
		}

		/// <summary>
		/// Hides the inherited property so that it always reads false and ignores writes, keeping
		/// the false value set in the constructor.
		/// </summary>
		[
		System.ComponentModel.Browsable(false),
		System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public new bool CausesValidation
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		protected override void OnValidating (System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidating (e);
		}

		protected override void OnValidated (System.EventArgs e)
		{
			base.OnValidated (e);
		}

		/// <summary>
		/// Only BindableRadioButton children are wired, and OnControlRemoved detaches the same two
		/// handlers so that removed buttons stop driving the group.
		/// </summary>
		protected override void OnControlAdded (System.Windows.Forms.ControlEventArgs e)
		{
			base.OnControlAdded(e);
			BindableRadioButton objRadioButton = e.Control as BindableRadioButton;
			if ( objRadioButton != null )
			{
				objRadioButton.CheckedChanged += RadioButton_CheckedChanged;
				objRadioButton.ValueChanged += RadioButton_ValueChanged;
			}
		}

		protected override void OnControlRemoved (System.Windows.Forms.ControlEventArgs e)
		{
			base.OnControlRemoved (e);
			BindableRadioButton objRadioButton = e.Control as BindableRadioButton;
			if ( objRadioButton != null )
			{
				objRadioButton.CheckedChanged -= RadioButton_CheckedChanged;
				objRadioButton.ValueChanged -= RadioButton_ValueChanged;
			}
		}

		/// <summary>
		/// A button turning off is ignored; only the newly checked button sets the value.
		/// </summary>
		private void RadioButton_CheckedChanged (object sender, System.EventArgs e)
		{
			BindableRadioButton objRadioButton = sender as BindableRadioButton;
			if ( objRadioButton != null && objRadioButton.Checked )
			{
				SelectedValue = objRadioButton.Value;
			}
		}

		private void RadioButton_ValueChanged (object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clearing the event drops every subscriber, so handlers are not kept alive after
		/// disposal.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					m_objSelectedValue = null;
					SelectedValueChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
