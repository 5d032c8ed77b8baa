/*
 * A text box that edits a set of page ranges as text, parsing it into a PageRangeCollection and
 * rewriting it in normalized form when an edit is committed. Typing marks the text dirty, and the
 * commit happens on Enter, on focus loss and on validation. Each commit goes through
 * PerformValueChanged, which parses, reformats and then raises ValueChanged. Because setting Text
 * throws, Initialize is the way to load ranges, and it suppresses ValueChanged while the text is
 * written. A culture change reformats the current ranges, and select-all on focus happens once per
 * focus for both keyboard and mouse entry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Globalization;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
	[DefaultEvent("ValueChanged")]
	public class PageRangeTextBox : TextBox
	{
		public PageRangeTextBox()
		{
			// Validation must stay on so that OnValidating commits pending edits; the new setter
			// below throws to keep it on.
			base.CausesValidation = true;
		}

		private ICultureManager m_objCultureManager;

		private void AddCultureManagerListeners(ICultureManager value)
		{
			// Subscribes through the field, so the field must be set first, as the CultureManager
			// setter does.
			m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
		}

		private void RemoveCultureManagerListeners(ICultureManager value)
		{
			m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICultureManager CultureManager
		{
			get { return m_objCultureManager; }
			set
			{
				if (m_objCultureManager != value)
				{
					if (m_objCultureManager != null)
					{
						RemoveCultureManagerListeners(m_objCultureManager);
						m_objCultureManager = null;
					}
					m_objCultureManager = value;
					if (m_objCultureManager != null)
					{
						AddCultureManagerListeners(m_objCultureManager);
					}
				}
			}
		}

		private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
		{
			// Reformats the ranges with the new culture; if the text is dirty, PageRanges parses
			// it again first.
			UpdateTextInternal();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CultureInfo CurrentCulture
		{
			get
			{
				if (m_objCultureManager != null)
				{
					return CultureManagerUtility.GetRequiredCulture(m_objCultureManager);
				}
				return CultureManagerUtility.DefaultCulture;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CultureInfo CurrentUICulture
		{
			get
			{
				return CultureInfo.CurrentUICulture;
			}
		}

		[DefaultValue(false)]
		public bool SelectAllOnFocus
		{
			get { return m_bSelectAllOnFocus; }
			set { m_bSelectAllOnFocus = value; }
		}

		private bool
			m_bSelectAllOnFocus;

		private bool
			m_bSelectAllCompleted;

		private void PerformSelectAll()
		{
			// m_bSelectAllCompleted limits select-all to once per focus, so later clicks can place
			// the caret; OnLostFocus resets it.
			if (SelectAllOnFocus && !m_bSelectAllCompleted)
			{
				m_bSelectAllCompleted = true;
				SelectAll();
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Focus gained by keyboard selects all at once; for a mouse click the selection waits
			// for OnMouseUp.
			if (System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
			{
				PerformSelectAll();
			}
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			m_bSelectAllCompleted = false;
			PerformValueChanged();
			base.OnLostFocus(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			PerformSelectAll();
			base.OnMouseUp(e);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public sealed override string Text
		{
			get { return base.Text; }
			set { throw new NotSupportedException(); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool CausesValidation
		{
			get { return base.CausesValidation; }
			set { throw new NotSupportedException(); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AcceptsReturn
		{
			get { return base.AcceptsReturn; }
			set { throw new NotSupportedException(); }
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter commits the text, and returning true marks the key as handled so the form does
			// not process it further.
			if ((keyData & Keys.KeyCode) == Keys.Return)
			{
				PerformValueChanged();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PageRangeCollection PageRanges
		{
			get
			{
				// Parses again while dirty but does not clear the flag, so each read before a
				// commit parses the current text; a null result becomes an empty collection, so
				// this getter never returns null.
				if (m_bIsDirty)
				{
					m_objPageRanges = PageRangeUtility.Parse(base.Text, 1);
				}
				if (m_objPageRanges == null)
				{
					m_objPageRanges = new PageRangeCollection();
				}
				return m_objPageRanges;
			}
		}

		private PageRangeCollection
			m_objPageRanges;

		protected override void OnTextChanged(EventArgs e)
		{
			// Any change sets the flag, including one made by UpdateTextInternal, so code that
			// writes the text resets the flag afterwards.
			m_bIsDirty = true;
			base.OnTextChanged(e);
		}

		private bool
			m_bIsDirty;

		protected void PerformValueChanged()
		{
			// Does nothing unless the text changed since the last commit, so Enter, focus loss and
			// validation together raise ValueChanged at most once per edit.
			if (m_bIsDirty)
			{
				try
				{
					m_objPageRanges = PageRangeUtility.Parse(base.Text, 1);
					// Writing the normalized text raises TextChanged, which sets the flag again,
					// so the finally below clears it; if Parse throws, the flag is still cleared
					// and ValueChanged is not raised.
					UpdateTextInternal();
				}
				finally
				{
					m_bIsDirty = false;
				}
				OnValueChanged(EventArgs.Empty);
			}
		}

		private void UpdateTextInternal()
		{
			try
			{
				base.Text = PageRangeUtility.ToString(PageRanges, CurrentCulture, 1);
			}
			finally
			{
				// Clears the flag that the Text assignment just set, so formatted text is not
				// taken as a user edit.
				m_bIsDirty = false;
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			// Raised only when the suspend guard allows it and there is at least one subscriber.
			if (m_objSuspendValueChanged.Perform() && ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		public event EventHandler ValueChanged;

		private Privivan.SuspendEvent
			m_objSuspendValueChanged;

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			PerformValueChanged();
		}

		public void Initialize(EPrintRange intPrintRange, PageRangeCollection objPageRanges, int intMinimumPage, int intMaximumPage, bool bUseAllPages)
		{
			if (objPageRanges == null)
			{
				objPageRanges = new PageRangeCollection();
			}
			// For example, a minimum of 1 and a maximum of 10 with AllPages, an empty collection
			// or bUseAllPages give the single range 1–10; the caller's collection is cleared and
			// refilled in place and then kept as the control's own.
			if (((objPageRanges.Count == 0 || intPrintRange == EPrintRange.AllPages)) || bUseAllPages)
			{
				objPageRanges.Clear();
				objPageRanges.Add(new PageRange(intMinimumPage, intMaximumPage));
			}
			// ValueChanged stays suspended while the text is written and is resumed in finally
			// even if formatting throws.
			m_objSuspendValueChanged.Suspend();
			try
			{
				m_bIsDirty = false;
				m_objPageRanges = objPageRanges;
				UpdateTextInternal();
			}
			finally
			{
				m_bIsDirty = false;
				m_objSuspendValueChanged.Resume();
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// Releases the culture subscription, the cached ranges and all ValueChanged
					// subscribers.
					if (m_objCultureManager != null)
					{
						RemoveCultureManagerListeners(m_objCultureManager);
						m_objCultureManager = null;
					}
					m_objPageRanges = null;
					ValueChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

	}
}
