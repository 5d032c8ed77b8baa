using Privivan.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Privivan.Ui.Forms;
using System.Resources;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Privivan.Ui.Forms.KeyboardFilterToolStrip
	/// </summary>
	public class KeyboardFilterToolStrip:ToolStrip
	{
		#region Data

		/// <summary>
		/// The system sends this message when the input language changes, so the letter buttons are
		/// rebuilt for the new keyboard.
		/// </summary>
		private const int WM_INPUTLANGCHANGE = 0x0051;

		private StringList m_objLetters = null;
		private ToolStripButton m_objRemoveFilterButton = null;
		private bool m_bIsFiltered=false;

		#endregion // Data
		#region -> Letters

		private StringList Letters
		{
			get
			{
				return m_objLetters = ((m_objLetters != null) ? m_objLetters : new StringList());
			}
		}

		#endregion
		#region -> IsFiltered

		/// <summary>
		/// Gets if currently a filter is applied.
		/// </summary>
		public bool IsFiltered
		{
			get { return m_bIsFiltered; }
			private set { m_bIsFiltered = value; }
		}

		#endregion
		#region Constructor

		/// <summary>
		/// Initializes a new instance of this type.
		/// </summary>
		public KeyboardFilterToolStrip()
		{
			// This call is required by the designer
			InitializeComponent();
		}
		#endregion // Constructor
		#region Initialization

		/// <summary>
		/// Initializes the keyboard toolstrip.
		/// </summary>
		public void InitalizeKeyboardFilter()
		{
			SuspendLayout();
			try
			{
				// Clear items
				for (int nIndex = Items.Count - 1; nIndex >= 0; nIndex--)
				{
					var objItem = Items[nIndex];
					Items.RemoveAt(nIndex);
					objItem.Dispose();
				}

				// Create 'All' button
				m_objRemoveFilterButton = new ToolStripButton();
				m_objRemoveFilterButton.Text = resAll;
				m_objRemoveFilterButton.ToolTipText = resRemoveFilter;
				// A null Tag is what marks this as the 'All' button in Button_Click.
				m_objRemoveFilterButton.Tag = null;
				m_objRemoveFilterButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
				m_objRemoveFilterButton.Font = new Font(Font, FontStyle.Bold);
				m_objRemoveFilterButton.Click += new EventHandler(Button_Click);
				// After a rebuild the buttons are all unchecked, yet IsFiltered keeps its value,
				// so 'All' stays enabled while a filter is active.
				m_objRemoveFilterButton.Enabled = IsFiltered;
				Items.Add(m_objRemoveFilterButton);

				// Determine the keyboard letters
				Letters.Clear();
				Letters.AddRange(KeyboardUtility.GetKeyboardLetters());

				// Create the separator
				for (int nLetterIndex = 0; nLetterIndex < Letters.Count; nLetterIndex++)
				{
					// A separator is added for every letter, even an empty one that gets no
					// button.
					ToolStripSeparator objSep = new ToolStripSeparator();
					Items.Add(objSep);

					string strLetter = Letters[nLetterIndex];
					if (!string.IsNullOrEmpty(strLetter))
					{
						// Convert to upper case
						strLetter = strLetter.ToUpper();

						// Create a button
						ToolStripButton objButton = new ToolStripButton();
						objButton.Text = strLetter;
						objButton.ToolTipText = string.Format(resFilterLastNameBy, strLetter);
						objButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
						// The Tag is an array so that a button could carry more than one letter;
						// FilterChangedEventArgs takes the whole array.
						objButton.Tag = new string[] { strLetter };
						objButton.Click += new EventHandler(Button_Click);
						Items.Add(objButton);
					}
				}
			}
			finally
			{
				// Performs the pending layout pass after the rebuild.
				ResumeLayout();
			}
		}

		#endregion
		#region Events

		/// <summary>
		/// Occurs when the filter is changed.
		/// </summary>
		[field: NonSerialized]
		public event FilterChangedEventHandler FilterChanged;
		
		private void Button_Click(object sender, EventArgs e)
		{
			ToolStripButton objSender = sender as ToolStripButton;
			if (objSender == null)
			{
				throw new ArgumentException("Unable to get button reference from sender!");
			}

			// A null Tag means the 'All' button.
			string[] arrLetters = objSender.Tag as string[];

			if (arrLetters == null)
			{
				// Remove the filter
				RemoveFilter();
			}
			else
			{
				SuspendLayout();
				try
				{
					// Remove any 'checked' state
					foreach (ToolStripItem objItem in Items)
					{
						// Only one letter can be checked at a time; the 'All' button is unchecked
						// too, which it never is anyway.
						if (objItem != objSender)
						{
							ToolStripButton objOtherButton = objItem as ToolStripButton;
							if (objOtherButton != null)
							{
								// Uncheck it
								objOtherButton.Checked = false;
							}
						}
					}

					// Switch the button state
					objSender.Checked = (objSender.Checked == false);
				}
				finally
				{
					ResumeLayout();
				}

				if (objSender.Checked)
				{
					// Enable the all button
					if (m_objRemoveFilterButton != null)
					{
						m_objRemoveFilterButton.Enabled = true;
					}

					// Its the active button
					IsFiltered = true;

					// Apply the filter
					OnFilterChanged(new FilterChangedEventArgs(arrLetters));
				}
				else
				{
					// Remove the filter
					RemoveFilter();
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:FilterChanged"/> event.
		/// </summary>
		/// <param name="args">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnFilterChanged(FilterChangedEventArgs args)
		{
			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			if (FilterChanged != null)
			{
				FilterChanged(this, args);
			}
		}
		#endregion // Events
		#region RemoveFilter

		/// <summary>
		/// Removes the filter and raises the <see cref="FilterChanged"/> event.
		/// </summary>
		public void RemoveFilter()
		{
			RemoveFilter(true);
		}

		/// <summary>
		/// Removes the filter and optionally raises the <see cref="FilterChanged"/> event.
		/// </summary>
		/// <param name="bRaiseEvent">Value indicating if the <see cref="FilterChanged"/> must be raised.</param>
		public void RemoveFilter(bool bRaiseEvent)
		{
			// Only unchecks and disables when a filter is active, but the event is still raised
			// below when asked for, even if nothing was filtered.
			if (IsFiltered)
			{
				SuspendLayout();
				try
				{
					// Reset the 'reset' filter button
					if (m_objRemoveFilterButton != null)
					{
						m_objRemoveFilterButton.Enabled = false;
					}

					// Reset the (c)checked state
					foreach (object obj in Items)
					{
						ToolStripButton objButton = obj as ToolStripButton;
						if (objButton != null)
						{
							// Uncheck it
							objButton.Checked = false;
						}
					}
				}
				finally
				{
					ResumeLayout();
				}

				IsFiltered = false;
			}

			// Now the filter is removed, remove it for the user also
			if (bRaiseEvent)
			{
				OnFilterChanged(new FilterChangedEventArgs(true));
			}
		}
		#endregion
		#region (override) OnLayout(LayoutEventArgs)

		/// <summary>
		/// See <see cref="M:ToolStrip.OnLayout(LayoutEventArgs)"/>.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
		}
		#endregion // (override) OnLayout(LayoutEventArgs)
		#region (override) WndProc(ref Message)

		/// <summary>
		/// See <see cref="M:ToolStrip.WndProc(ref Message)"/>.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_INPUTLANGCHANGE)
			{
				// Rebuilds before the base handling; the rebuild keeps IsFiltered but clears the
				// checked state.
				InitalizeKeyboardFilter();
			}

			base.WndProc (ref m);
		}
		#endregion // (override) WndProc(ref Message)
		#region (override) Dispose(bool)

		/// <summary>
		/// See <see cref="M:ToolStrip.Dispose(bool)"/>.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (components != null)
					{
						// Disposes the resource string container and its strings.
						components.Dispose();
						components = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion // (override) Dispose(bool)

		#region Component Designer

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeyboardFilterToolStrip));
			this.resourceStrings = new ResourceStringContainer(this.components);
			this.resAll = new ResourceString();
			this.resRemoveFilter = new ResourceString();
			this.resFilterLastNameBy = new ResourceString();
			this.SuspendLayout();
			// 
			// resourceStrings
			// 
			this.resourceStrings.Items.Add(this.resAll);
			this.resourceStrings.Items.Add(this.resRemoveFilter);
			this.resourceStrings.Items.Add(this.resFilterLastNameBy);
			// 
			// resAll
			// 
			resources.ApplyResources(this.resAll, "resAll");
			// 
			// resRemoveFilter
			// 
			resources.ApplyResources(this.resRemoveFilter, "resRemoveFilter");
			// 
			// resFilterLastNameBy
			// 
			resources.ApplyResources(this.resFilterLastNameBy, "resFilterLastNameBy");
			this.ResumeLayout(false);

		}

		#endregion // Component Designer
		#region Data (Resource)

		/// <summary>
		/// Holds all 'ResourceString' definitions of this <see cref="T:System.ComponentModel.Component"/>.
		/// </summary>
		protected ResourceStringContainer resourceStrings = null;
		private System.ComponentModel.IContainer components;
		private ResourceString resAll;
		private ResourceString resRemoveFilter;
		private ResourceString resFilterLastNameBy;

		#endregion // Data (Resource)
	}
}
