namespace Privivan.Ui.Forms
{
	/// <summary>
	/// RadioButtonEx - Double the Radio Button, double the fun!
	/// 
	/// Features:
	/// - Allows multiple radio button groups, GroupName is optional so use of GroupFrame is still permitted
	/// - Automatically switches off other radiobuttons of the same group so that names never need to change
	/// </summary>
	public class RadioButtonEx : System.Windows.Forms.RadioButton
	{
		private string m_strGroupName;

		public RadioButtonEx ()
		{
		}

		public string GroupName
		{
			// GroupName; the name of the radio button group
			get
			{ 
				return m_strGroupName; 
			}
			set
			{   
				m_strGroupName = value; 
			}
		}

		protected override void OnCheckedChanged(System.EventArgs e)
		{
			base.OnCheckedChanged(e);
			if ( Checked )
			{ // if this radiobutton is checked, search out through the child controls
				// of the form the topmost parent
				System.Windows.Forms.Control objTopLevelControl = this.TopLevelControl;
				if ( objTopLevelControl != null )
				{ // recursively set other controls on the page false, but only if they are the same group
					foreach ( RadioButtonEx objAllRadioButtonChild in ControlCollectionUtility.GetAll<RadioButtonEx>(objTopLevelControl.Controls) )
					{   //this radio button is in the same group as this, but is not this one
						// Names compare ignoring case, and a null GroupName matches only other
						// null names, so ungrouped buttons all share one group.
						if ( !object.ReferenceEquals(objAllRadioButtonChild, this)
							&& string.Equals(objAllRadioButtonChild.GroupName, GroupName, System.StringComparison.OrdinalIgnoreCase)
							&& objAllRadioButtonChild.Checked )
						{
							objAllRadioButtonChild.Checked = false;
						}
					}
				}
			}
		}

		protected override void Dispose (bool bIsDisposing)
		{
			if ( !base.IsDisposed )
			{
				if ( bIsDisposing )
				{
					m_strGroupName = null;
				}
			}
			base.Dispose (bIsDisposing);
		}

	}

}
