/*
 * Decorator over another IAutoCompleteTextBox. Every property, method and event forwards to the
 * wrapped instance, and the public members are virtual, so a subclass can change one behaviour,
 * such as text or selection, while the rest passes through. Event add and remove go straight to
 * the inner box, so handlers attach to its events. Disposing drops the reference, and after that
 * the members have no box to forward to.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public class AutoCompleteTextBoxWrapper : DisposableObject, IAutoCompleteTextBox
	{
		#region <<  Private fields  >>
		private IAutoCompleteTextBox m_objTextBox;

		#endregion
		#region <<  Constructors/Destructor >>
		public AutoCompleteTextBoxWrapper(IAutoCompleteTextBox objTextBox)
		{
			m_objTextBox = objTextBox;
		}

		#endregion

		#region <<  Members  >>

		public IAutoCompleteTextBox TextBox
		{
			get{return m_objTextBox;}
		}
	
		public virtual Control Control
		{
			get{return this.TextBox.Control;}
		}
		public virtual bool AcceptsTab
		{
			get{return this.TextBox.AcceptsTab;}
		}

		public virtual bool IsReadOnly
		{
			get{return this.TextBox.IsReadOnly;}
		}

		public virtual string Text
		{
			get{return this.TextBox.Text;}
			set { this.TextBox.Text = value; }
		}

		public virtual int SelectionStart
		{
			get{return this.TextBox.SelectionStart;}
			set { this.TextBox.SelectionStart = value; }
		}

		public virtual int SelectionLength
		{
			get{return this.TextBox.SelectionLength;}
			set { this.TextBox.SelectionLength = value; }
		}

		public virtual string SelectedText
		{
			get{return this.TextBox.SelectedText;}
			set { this.TextBox.SelectedText = value; }
		}

		public virtual Point GetPositionFromCharIndex(int intCharIndex)
		{
			return this.TextBox.GetPositionFromCharIndex(intCharIndex);
		}

		public virtual event ScrollEventHandler Scroll
		{
			add { this.TextBox.Scroll += value; }
			remove { this.TextBox.Scroll -= value; }
		}

		public virtual event EventHandler LostFocus
		{
			add { this.TextBox.LostFocus += value; }
			remove { this.TextBox.LostFocus -= value; }
		}

		public virtual event KeyEventHandler KeyDown
		{
			add { this.TextBox.KeyDown += value; }
			remove { this.TextBox.KeyDown -= value; }
		}

		public virtual event MouseEventHandler MouseDown
		{
			add { this.TextBox.MouseDown += value; }
			remove { this.TextBox.MouseDown -= value; }
		}

		public virtual Form FindForm()
		{
			return this.TextBox.FindForm();
		}

		public virtual Point Location
		{
			get{return this.TextBox.Location;}
		}

		public virtual Size Size
		{
			get{return this.TextBox.Size;}
		}

		public virtual Font Font
		{
			get{return this.TextBox.Font;}
		}
		/// <summary>
		/// Releases only the reference to the wrapped box, not the box itself. The IsDisposed check
		/// keeps a repeated call from redoing this before base disposal runs.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objTextBox = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion

		#region IAutoCompleteTextBox Member

		/// <summary>
		/// This explicit interface implementation reads the wrapped box directly rather than
		/// through the virtual Control property. An override of Control therefore does not change
		/// what callers that go through IAutoCompleteTextBox receive.
		/// </summary>
		System.Windows.Forms.Control IAutoCompleteTextBox.Control
		{
			get{return this.TextBox.Control;}
		}

		#endregion

	}
}
