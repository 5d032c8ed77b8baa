using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Base of the owner drawn tab controls. Pages are child controls of type
	/// <see cref="TabPageBase"/>; adding one to <see cref="Control.Controls"/> lists it in
	/// <see cref="TabPages"/>. Only the selected page is visible and it fills
	/// <see cref="DisplayRectangle"/>; derived controls place the tabs (<see cref="GetTabRect"/>)
	/// and paint them.
	/// </summary>
	[Designer(typeof(TabControlBaseDesigner))]
	[DefaultEvent("SelectedIndexChanged")]
	[DefaultProperty("TabPages")]
	public class TabControlBase : Control, ISupportInitialize
	{
		#region Fields

		private TabPageBaseCollection m_colTabPages;
		/// <summary>
		/// The selected page is kept rather than its index, so the selection stays on the same
		/// page when pages are inserted or moved before it.
		/// </summary>
		private TabPageBase m_objSelectedTab;
		private int m_intHoverIndex = -1;
		private Size m_szItemSize = Size.Empty;
		private int m_intInitializing;

		#endregion

		#region Events

		/// <summary>Raised after the selected page changed.</summary>
		public event EventHandler SelectedIndexChanged;

		/// <summary>Raised before a page is selected; may be cancelled.</summary>
		public event TabControlBaseCancelEventHandler Selecting;

		/// <summary>Raised after a page was selected.</summary>
		public event TabControlBaseEventHandler Selected;

		/// <summary>Raised before the selected page is left; may be cancelled.</summary>
		public event TabControlBaseCancelEventHandler Deselecting;

		/// <summary>Raised after the selected page was left.</summary>
		public event TabControlBaseEventHandler Deselected;

		#endregion

		public TabControlBase()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
		}

		#region Pages

		/// <summary>
		/// Gets the pages, in tab order.
		/// </summary>
		[Editor(typeof(TabPageBaseCollectionEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		[Obfuscation(Exclude = true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabPageBaseCollection TabPages
		{
			get
			{
				if (m_colTabPages == null)
				{
					m_colTabPages = CreateTabPageCollectionInstance();
				}
				return m_colTabPages;
			}
		}

		/// <summary>
		/// Creates the page list; derived controls return a list of their own page type.
		/// </summary>
		protected virtual TabPageBaseCollection CreateTabPageCollectionInstance()
		{
			return new TabPageBaseCollection(this);
		}

		/// <summary>
		/// Gets the type of page the designer and the collection editor create.
		/// </summary>
		[Browsable(false)]
		public virtual Type TabPageType
		{
			get
			{
				return typeof(TabPageBase);
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			TabPageBase objPage = e.Control as TabPageBase;
			if (objPage != null)
			{
				// Listed at the end; TabPageBaseCollection moves it to the index it was asked for.
				TabPages.InsertInternal(TabPages.Count, objPage);
				objPage.Bounds = DisplayRectangle;
				if (m_objSelectedTab == null)
				{
					// The first page becomes the selected one.
					m_objSelectedTab = objPage;
				}
				UpdatePageVisibility();
				Invalidate();
			}
			base.OnControlAdded(e);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			TabPageBase objPage = e.Control as TabPageBase;
			if (objPage != null && m_colTabPages != null)
			{
				int intIndex = m_colTabPages.IndexOf(objPage);
				if (intIndex >= 0)
				{
					m_colTabPages.RemoveInternal(intIndex, objPage);
					if (m_objSelectedTab == objPage)
					{
						// The page after the removed one takes its place; the last page when it
						// was the last.
						int intSelected = Math.Min(intIndex, m_colTabPages.Count - 1);
						m_objSelectedTab = intSelected >= 0 ? m_colTabPages[intSelected] : null;
						UpdatePageVisibility();
						OnSelectedIndexChanged(EventArgs.Empty);
					}
					Invalidate();
				}
			}
			base.OnControlRemoved(e);
		}

		#endregion

		#region Selection

		/// <summary>
		/// Gets or sets the index of the selected page, -1 for none.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(-1)]
		public virtual int SelectedIndex
		{
			get
			{
				return (m_objSelectedTab != null && m_colTabPages != null) ? m_colTabPages.IndexOf(m_objSelectedTab) : -1;
			}
			set
			{
				if (value < -1 || value >= TabPages.Count)
				{
					throw new ArgumentOutOfRangeException("value", value, "SelectedIndex must be -1 or the index of a page.");
				}
				if (value != SelectedIndex)
				{
					SelectPage(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected page; null for none. A page of another control is refused.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabPageBase SelectedTab
		{
			get
			{
				return m_objSelectedTab;
			}
			set
			{
				int intIndex = -1;
				if (value != null)
				{
					intIndex = TabPages.IndexOf(value);
					if (intIndex < 0)
					{
						throw new ArgumentException("The page is not a page of this control.", "value");
					}
				}
				SelectedIndex = intIndex;
			}
		}

		/// <summary>
		/// Moves the selection, asking Deselecting and Selecting first; either may cancel it.
		/// </summary>
		private void SelectPage(int intIndex)
		{
			TabPageBase objOld = m_objSelectedTab;
			int intOldIndex = SelectedIndex;
			TabPageBase objNew = intIndex >= 0 ? TabPages[intIndex] : null;

			TabControlBaseCancelEventArgs objDeselecting = new TabControlBaseCancelEventArgs(objOld, intOldIndex, false, TabControlAction.Deselecting);
			OnDeselecting(objDeselecting);
			if (objDeselecting.Cancel)
			{
				return;
			}
			TabControlBaseCancelEventArgs objSelecting = new TabControlBaseCancelEventArgs(objNew, intIndex, false, TabControlAction.Selecting);
			OnSelecting(objSelecting);
			if (objSelecting.Cancel)
			{
				return;
			}

			m_objSelectedTab = objNew;
			UpdatePageVisibility();
			Invalidate();

			OnDeselected(new TabControlBaseEventArgs(objOld, intOldIndex, TabControlAction.Deselected));
			OnSelected(new TabControlBaseEventArgs(objNew, intIndex, TabControlAction.Selected));
			OnSelectedIndexChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Shows the selected page on the display rectangle and hides the others.
		/// </summary>
		private void UpdatePageVisibility()
		{
			if (m_colTabPages == null)
			{
				return;
			}
			Rectangle rcDisplay = DisplayRectangle;
			for (int intIndex = 0; intIndex < m_colTabPages.Count; intIndex++)
			{
				TabPageBase objPage = m_colTabPages[intIndex];
				if (objPage == m_objSelectedTab)
				{
					objPage.Bounds = rcDisplay;
					objPage.Visible = true;
				}
				else
				{
					objPage.Visible = false;
				}
			}
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(this, e);
			}
		}

		protected virtual void OnSelecting(TabControlBaseCancelEventArgs e)
		{
			if (Selecting != null)
			{
				Selecting(this, e);
			}
		}

		protected virtual void OnSelected(TabControlBaseEventArgs e)
		{
			if (Selected != null)
			{
				Selected(this, e);
			}
		}

		protected virtual void OnDeselecting(TabControlBaseCancelEventArgs e)
		{
			if (Deselecting != null)
			{
				Deselecting(this, e);
			}
		}

		protected virtual void OnDeselected(TabControlBaseEventArgs e)
		{
			if (Deselected != null)
			{
				Deselected(this, e);
			}
		}

		#endregion

		#region Tabs

		/// <summary>
		/// Gets the size of one tab; the derived control's default until set.
		/// </summary>
		public virtual Size ItemSize
		{
			get
			{
				return m_szItemSize.IsEmpty ? DefaultItemSize : m_szItemSize;
			}
			set
			{
				if (value.Width < 0 || value.Height < 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "ItemSize must not be negative.");
				}
				if (value != m_szItemSize)
				{
					m_szItemSize = value;
					// The display rectangle follows the tab size, so the pages are laid out again.
					PerformLayout();
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeItemSize()
		{
			return !m_szItemSize.IsEmpty && m_szItemSize != DefaultItemSize;
		}

		private void ResetItemSize()
		{
			ItemSize = Size.Empty;
		}

		/// <summary>
		/// Gets the tab size used while <see cref="ItemSize"/> is not set.
		/// </summary>
		[Browsable(false)]
		public virtual Size DefaultItemSize
		{
			get
			{
				return new Size(120, 30);
			}
		}

		/// <summary>
		/// Gets the area the selected page fills: the client area below a row of tabs.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rcResult = ClientRectangle;
				int intTabHeight = ItemSize.Height;
				rcResult.Y += intTabHeight;
				rcResult.Height -= intTabHeight;
				return rcResult;
			}
		}

		/// <summary>
		/// Gets the bounds of the tab of the page at <paramref name="intTab"/>; by default the tabs
		/// stand side by side from the left.
		/// </summary>
		public virtual Rectangle GetTabRect(int intTab)
		{
			Size szItem = ItemSize;
			return new Rectangle(intTab * szItem.Width, 0, szItem.Width, szItem.Height);
		}

		/// <summary>
		/// Gets the index of the tab at a client point, -1 where there is none.
		/// </summary>
		public int GetTabIndexAt(Point ptClient)
		{
			for (int intIndex = 0; intIndex < TabPages.Count; intIndex++)
			{
				if (GetTabRect(intIndex).Contains(ptClient))
				{
					return intIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the index of the tab under the mouse, -1 for none.
		/// </summary>
		[Browsable(false)]
		public int HoverIndex
		{
			get
			{
				return m_intHoverIndex;
			}
		}

		private void SetHoverIndex(int intIndex)
		{
			if (intIndex != m_intHoverIndex)
			{
				int intOld = m_intHoverIndex;
				m_intHoverIndex = intIndex;
				if (intOld >= 0)
				{
					InvalidateTab(intOld);
				}
				if (intIndex >= 0)
				{
					InvalidateTab(intIndex);
				}
			}
		}

		/// <summary>
		/// Repaints the tab of the page at <paramref name="intTab"/>.
		/// </summary>
		protected virtual void InvalidateTab(int intTab)
		{
			Invalidate(GetTabRect(intTab));
		}

		/// <summary>
		/// Repaints the tab of <paramref name="objPage"/>; used by the pages when their text or
		/// colours change.
		/// </summary>
		internal void InvalidateTabPage(TabPageBase objPage)
		{
			int intIndex = m_colTabPages != null ? m_colTabPages.IndexOf(objPage) : -1;
			if (intIndex >= 0)
			{
				InvalidateTab(intIndex);
			}
		}

		/// <summary>
		/// Sets the quality the tabs are painted with.
		/// </summary>
		protected void PrepareGraphics(Graphics objGraphics)
		{
			if (objGraphics == null)
			{
				throw new ArgumentNullException("objGraphics");
			}
			objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			objGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				int intIndex = GetTabIndexAt(e.Location);
				if (intIndex >= 0)
				{
					SelectedIndex = intIndex;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			SetHoverIndex(GetTabIndexAt(e.Location));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetHoverIndex(-1);
		}

		#endregion

		#region Layout

		protected override void OnLayout(LayoutEventArgs e)
		{
			UpdatePageVisibility();
			base.OnLayout(e);
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			m_intInitializing++;
			SuspendLayout();
		}

		public void EndInit()
		{
			if (m_intInitializing > 0)
			{
				m_intInitializing--;
				ResumeLayout(true);
			}
		}

		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objSelectedTab = null;
					if (m_colTabPages != null)
					{
						// The pages stay child controls and are disposed with them by the base.
						TabPageBaseCollection colPages = m_colTabPages;
						m_colTabPages = null;
						colPages.Dispose();
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
