namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A radio button that carries a value: placed in a <see cref="BindableRadioButtonGroupBox"/>,
	/// checking it makes its value the box's SelectedValue, and setting the box's SelectedValue
	/// checks the button that carries the value.
	/// </summary>
	[System.ComponentModel.DefaultProperty("Value")]
	public class BindableRadioButton : System.Windows.Forms.RadioButton
	{
		private object m_objValue = null;

		/// <summary>
		/// The value this button stands for; a change raises <see cref="ValueChanged"/>.
		/// </summary>
		[
		System.ComponentModel.DefaultValue(null),
		System.ComponentModel.TypeConverter(typeof(System.ComponentModel.StringConverter))
		]
		public object Value
		{
			get
			{
				return m_objValue;
			}
			set
			{
				if ( !System.Object.Equals(m_objValue, value) )
				{
					m_objValue = value;
					this.OnValueChanged(System.EventArgs.Empty);
				}
			}
		}

		[
		field: System.NonSerialized
		]
		public event System.EventHandler ValueChanged;

		protected virtual void OnValueChanged (System.EventArgs e)
		{
			if ( ValueChanged != null )
			{
				ValueChanged(this, e);
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					m_objValue = null;
					ValueChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
