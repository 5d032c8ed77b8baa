/*
 * Abstract adapter that presents a Windows Forms control as an IAutoCompleteTextBox. Focus, key
 * and mouse events, form lookup, location, size and font come from the control. Text, selection,
 * read-only state, tab handling, caret position and scrolling are left to subclasses, one per
 * control type. Disposing drops the control reference without disposing the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public abstract class ControlAutoCompleteTextBoxWrapper : Privivan.DisposableObject, IAutoCompleteTextBox
	{
		#region <<  Private fields  >>

		private Control m_objTextBox;

		#endregion

		#region <<  Constructors/Destructor >>

		protected ControlAutoCompleteTextBoxWrapper(Control objTextBox)
		{
			m_objTextBox = objTextBox;
		}

		#endregion

		#region <<  Members  >>

		public Control Control
		{
			get
			{
				return m_objTextBox;
			}
		}
		public abstract string Text
		{
			get;
			set;
		}

		public abstract int SelectionStart
		{
			get;
			set;
		}

		public abstract int SelectionLength
		{
			get;
			set;
		}

		public abstract string SelectedText
		{
			get;
			set;
		}

		public abstract bool IsReadOnly
		{
			get;
		}

		public abstract bool AcceptsTab
		{
			get;
		}

		public abstract Point GetPositionFromCharIndex(int intCharIndex);

		public abstract event ScrollEventHandler Scroll;

		/// <summary>
		/// Handlers attach to the control itself. Once disposal clears the reference, add and
		/// remove here no longer reach the control.
		/// </summary>
		public event EventHandler LostFocus
		{
			add { this.Control.LostFocus += value; }
			remove { this.Control.LostFocus -= value; }
		}

		public event KeyEventHandler KeyDown
		{
			add { this.Control.KeyDown += value; }
			remove { this.Control.KeyDown -= value; }
		}

		public event MouseEventHandler MouseDown
		{
			add { this.Control.MouseDown += value; }
			remove { this.Control.MouseDown -= value; }
		}

		public virtual Form FindForm()
		{
			return this.Control.FindForm();
		}

		public virtual Point Location
		{
			get{return this.Control.Location;}
		}

		public virtual Size Size
		{
			get{return this.Control.Size;}
		}

		public virtual Font Font
		{
			get{return this.Control.Font;}
		}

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
	}
}
