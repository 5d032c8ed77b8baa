/*
 * Edits a string property in a resizable drop-down text box inside a Windows Forms designer.
 * EditValue builds the nested text box and sets its cue text and line mode from the virtual
 * CueText and IsMultiline. It sizes the box, then calls Initialize, shows the drop-down and calls
 * Finalize, in that order, around a container that is disposed once the drop-down closes.
 * Subclasses add behaviour through those two hooks. The text box closes the drop-down on Enter or
 * Ctrl+Enter, depending on the line mode, and records Escape so EditValue can keep the old value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Privivan.Ui.Forms;
using Privivan.Resource;

namespace Privivan.ComponentModel.Design
{
	public class MultilineStringEditor : UITypeEditor
	{
		/// <summary>
		/// Drop-down text box that decides which Enter closes the editor and remembers whether
		/// Escape was pressed.
		/// </summary>
		private class TextBoxDropDownControl : CueBannerTextBox
		{
			private IWindowsFormsEditorService m_objEditorService;
			private bool m_bIsEscapePressed = false;
			private Size m_szMinimumSize;
			private Size m_szWatermarkSize;
			private bool m_bAllowNewLine;

			public TextBoxDropDownControl(IWindowsFormsEditorService objEditorService)
			{
				this.m_objEditorService = objEditorService;
			}

			public bool AllowNewLine
			{
				get
				{
					return this.m_bAllowNewLine;
				}
				set
				{
					this.m_bAllowNewLine = value;
				}
			}

			protected override bool ShowCueTextOnFocus
			{
				get
				{
					return true;
				}
			}

			protected override StringAlignment CueTextHAlign
			{
				get
				{
					return StringAlignment.Center;
				}
			}

			protected override StringAlignment CueTextVAlign
			{
				get
				{
					return StringAlignment.Center;
				}
			}

			protected override bool ShouldSelectAllOnEnter
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Because &amp;&amp; binds tighter than ||, the close branch runs for Ctrl+Enter with
			/// no other modifier, or for any Enter when new lines are off. Either way, Return is
			/// marked handled here.
			/// </summary>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);

				if (e.KeyCode == Keys.Return)
				{
					if (e.Control && e.Modifiers == Keys.Control || !AllowNewLine)
					{
						e.SuppressKeyPress = true;
						m_objEditorService.CloseDropDown();
					}

					e.Handled = true;
				}
			}

			/// <summary>
			/// Reporting Return as an input key, unless Alt is held, keeps it in the text box when
			/// new lines are allowed. Plain Ctrl+A is reported as not an input key, so it reaches
			/// ProcessDialogKey, which selects all.
			/// </summary>
			protected override bool IsInputKey(Keys keyData)
			{
				Keys objKey = keyData & Keys.KeyCode;

				if (objKey == Keys.Return && this.AllowNewLine && ((keyData & Keys.Alt) == 0))
					return true;

				if ((keyData & Keys.Control) == Keys.Control && objKey == Keys.A && (keyData & (Keys.Shift | Keys.Alt)) == 0)
				{
					return false;
				}

				return base.IsInputKey(keyData);
			}

			protected override bool ProcessDialogKey(Keys keyData)
			{
				Keys objKey = keyData & Keys.KeyCode;

				if ((keyData & Keys.Control) == Keys.Control && objKey == Keys.A)
				{
					this.SelectAll();

					return true;
				}
				else if ((keyData & (Keys.Shift | Keys.Alt)) == 0 && objKey == Keys.Escape && (keyData & Keys.Control) == 0)
				{
					// Only an unmodified Escape marks the edit as cancelled, and the key still
					// goes on to the base handling.
					m_bIsEscapePressed = true;
				}

				return base.ProcessDialogKey(keyData);
			}

			/// <summary>
			/// Measured once and cached, from the cue text or from "Test" when there is none.
			/// EditValue sets the cue text before calling UpdateSize, so the measurement uses the
			/// real cue text.
			/// </summary>
			private Size WatermarkSize
			{
				get
				{
					if (m_szWatermarkSize.IsEmpty)
					{
						string strText = base.CueText;
						if (string.IsNullOrEmpty(strText))
							strText = "Test";

						using (Graphics objGraphics = CreateGraphics())
						{
							SizeF objSize = objGraphics.MeasureString(strText, Font);
							m_szWatermarkSize = Drawing.SizeUtility.CeilingF(objSize).ToSize();
						}
					}

					return m_szWatermarkSize;
				}
			}

			/// <summary>
			/// Width is 1.75 times the cue text width, capped at a quarter of the screen's
			/// working-area width. Height is ten font lines, capped at a quarter of the
			/// working-area height. With a 200-pixel cue text, a 15-pixel font and a 1920 by 1040
			/// area, width is min(350, 480) = 350 and height is min(150, 260) = 150. The result is
			/// cached.
			/// </summary>
			private Size GetMinimumSize()
			{
				if (m_szMinimumSize.IsEmpty)
				{
					Rectangle objScreen = Screen.GetWorkingArea(this);

					this.m_szMinimumSize = new Size((int)Math.Min(Math.Ceiling(WatermarkSize.Width * 1.75), objScreen.Width / 4), Math.Min(Font.Height * 10, objScreen.Height / 4));
				}

				return m_szMinimumSize;
			}

			public void UpdateSize()
			{
				this.ClientSize = GetMinimumSize();
			}

			public override Size MinimumSize
			{
				get
				{
					return base.MinimumSize;
				}
				// Assigning this property always throws; UpdateSize sizes the box through
				// ClientSize instead.
				set
				{
					throw new NotSupportedException();
				}
			}

			public bool IsCancelled
			{
				get
				{
					return m_bIsEscapePressed;
				}
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if (IsDisposed == false)
				{
					if (bIsDisposing)
					{
						this.m_objEditorService = null;
					}
				}

				base.Dispose(bIsDisposing);
			}
		}
	
		public MultilineStringEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override bool IsDropDownResizable
		{
			get
			{
				return true;
			}
		}

		protected virtual string CueText
		{
			get
			{
				return "Press Enter to begin a new line." + "\r\n" + "Press Ctrl+Enter to accept Text.";
			}
		}

		protected virtual bool IsMultiline
		{
			get
			{
				return true;
			}
		}

        protected virtual void Initialize(ITypeDescriptorContext objContext, Container objContainer, TextBox objTextBox)
        {
        }

        protected virtual void Finalize(ITypeDescriptorContext objContext, Container objContainer, TextBox objTextBox)
        {
        }

		/// <summary>
		/// Without an editor service, the value comes back unchanged.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext objContext, IServiceProvider objServiceProvider, object value)
		{
			IWindowsFormsEditorService objEditorService = ServiceProviderUtility.GetService<IWindowsFormsEditorService>(objServiceProvider);
			if (objEditorService != null)
			{
				using (TextBoxDropDownControl objTextBox = new TextBoxDropDownControl(objEditorService))
				{
                    objTextBox.CueText = this.CueText;
					// The cast requires the edited value to be a string or null.
					objTextBox.Text = (string) value;
					objTextBox.SelectionStart = 0;
					objTextBox.TabStop = false;
					objTextBox.Multiline = true;
					objTextBox.WordWrap = true;
					objTextBox.ScrollBars = ScrollBars.Vertical;
					objTextBox.BorderStyle = BorderStyle.None;
					objTextBox.AcceptsTab = true;
					objTextBox.AllowNewLine = IsMultiline;
					objTextBox.UpdateSize();

                    using (Container objContainer = new Container())
                    {
                        Initialize(objContext, objContainer, objTextBox);
                        // DropDownControl returns once the drop-down closes, so Finalize runs
                        // after editing ends and before the container is disposed.
                        objEditorService.DropDownControl(objTextBox);
                        Finalize(objContext, objContainer, objTextBox);

                        // After Escape, the method falls through and returns the original value.
                        if (objTextBox.IsCancelled == false)
                            return objTextBox.Text;
                    }
				}
			}

			return value;
		}
	}
}
