/*
 * A menu entry that holds a title, a description, an image and a category, and that can show a
 * progress bar while an operation runs. MeasureLayout measures the entry and stores the bounds of
 * each part in fields, and OnPaint then draws into those stored rectangles, so a measure pass must
 * come before painting. Setters raise change events only when the value actually differs.
 * BeginProgress creates a nested progress state, whose updates trigger relayout or repaint of the
 * owner, and the IProgressStateProvider.EndProgress call hands that same state back to clear it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Privivan;
using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Active menu item.
	/// </summary>
	public class ActiveMenuItem : ActiveMenuObject, IProgressStateProvider
	{
		public const string DEFAULT_DESCRIPTION = null;
		public const Image DEFAULT_IMAGE = null;
		public const string DEFAULT_CATEGORY = "Misc";

		#region Constructor

		public ActiveMenuItem() : this((string) null)
		{
		}

		public ActiveMenuItem(string strText) : this(strText, (string) null)
		{
		}

		public ActiveMenuItem(string strText, string strDescription)
			: this(strText, strDescription, (Image) null)
		{
		}

		public ActiveMenuItem(string strText, string strDescription, Image objImage)
			: this(strText, strDescription, objImage, ActiveMenuItem.DEFAULT_CATEGORY)
		{
		}

		public ActiveMenuItem(string strText, string strDescription, Image objImage, string strCategory)
			: this(strText, strDescription, objImage, strCategory, (string) null)
		{
		}

		public ActiveMenuItem(string strText, string strDescription, Image objImage, string strCategory, string strTooltipText)
			: base(strTooltipText)
		{
			m_strText = strText;
			m_strDescription = strDescription;
			m_objImage = objImage;
			m_strCategory = strCategory;
		}

		#endregion Constructor

		#region Public

		#region Text

		string m_strText;

		public virtual string Text
		{
			get
			{
				return m_strText;
			}
			set
			{
				// object.Equals treats two nulls as equal, so setting the same text again, null
				// included, neither relayouts nor raises TextChanged.
				if (!object.Equals(value, Text))
				{
					m_strText = value;
					PerformLayout();
					OnTextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Applied to the compiler-generated backing field, so handlers are left out when the item
		/// is serialized.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler TextChanged;

		protected virtual void OnTextChanged(EventArgs e)
		{
			if (TextChanged != null) TextChanged(this, e);
		}

		#endregion Text

		#region Description

		string m_strDescription;

		public virtual string Description
		{
			get
			{
				return m_strDescription;
			}
			set
			{
				if (!object.Equals(value, Description))
				{
					m_strDescription = value;
					PerformLayout();
					OnDescriptionChanged(EventArgs.Empty);
				}
			}
		}

		[field: NonSerialized]
		public event EventHandler DescriptionChanged;

		protected virtual void OnDescriptionChanged(EventArgs e)
		{
			if (DescriptionChanged != null) DescriptionChanged(this, e);
		}

		#endregion Description

		#region Image

		Image m_objImage;

		public virtual Image Image
		{
			get
			{
				return m_objImage;
			}
			set
			{
				// Compares by reference, so assigning a different Image object with identical
				// pixels still raises ImageChanged. Unlike Text and Description, the image setter
				// requests no layout.
				if (!object.ReferenceEquals(value, Image))
				{
					m_objImage = value;
					OnImageChanged(EventArgs.Empty);
				}
			}
		}

		[field: NonSerialized]
		public event EventHandler ImageChanged;

		protected virtual void OnImageChanged(EventArgs e)
		{
			if (ImageChanged != null) ImageChanged(this, e);
		}

		#endregion Image

		#region Category

		string m_strCategory;

		public virtual string Category
		{
			get
			{
				return m_strCategory;
			}
			set
			{
				// A category change raises CategoryChanged but requests no layout.
				if (!object.Equals(value, Category))
				{
					m_strCategory = value;
					OnCategoryChanged(EventArgs.Empty);
				}
			}
		}

		[field: NonSerialized]
		public event EventHandler CategoryChanged;

		protected virtual void OnCategoryChanged(EventArgs e)
		{
			if (CategoryChanged != null) CategoryChanged(this, e);
		}

		#endregion Category

		#endregion Public

		#region Protected

		#region OnPaint

		protected override void OnPaint(ControlDrawingContext e, ActiveMenuStyle objStyle)
		{
			Graphics objGraphics = e.Graphics;

			EActiveMenuItemDrawState	intDrawState = DrawState;
			// Progress takes precedence, so a disabled item that is in progress is drawn with the
			// progress style, not the disabled one.
			if (InProgress)
				intDrawState |= EActiveMenuItemDrawState.Progress;
			else if (!Enabled)
				intDrawState |= EActiveMenuItemDrawState.Disabled;

			ActiveMenuItemDrawStateStyle objDrawStateStyle = ((ActiveMenuItemStyle) objStyle).GetStyle(intDrawState);

			Image objImage = Image;
			if (objImage != null)
			{
				// Locks the image and the shared ImageAttributes so that another thread drawing
				// with the same GDI+ objects cannot use them at the same time.
				lock (objImage)
				{
					lock (objDrawStateStyle.ImageAttributes)
					{
						RectangleF rcSource = new RectangleF(0, 0, objImage.Width, objImage.Height);
						GraphicsExtension.DrawImage(
							objGraphics,
							objImage,
							ref m_rcImageBounds,
							ref rcSource,
							GraphicsUnit.Pixel,
							objDrawStateStyle.ImageAttributes);
					}
				}
			}

			if (!string.IsNullOrEmpty(Text))
			{
				objGraphics.DrawString(
					Text,
					objDrawStateStyle.Text.Font,
					objDrawStateStyle.Text.Brush,
					m_rcTextBounds,
					objDrawStateStyle.Text.Format);
			}

			// The pen is as wide as the line bounds are tall, and the line runs along their top
			// edge. Smoothing is switched to Default only for this line and then restored.
			using (Pen objLinePen = new Pen(objDrawStateStyle.TextLineColor, m_rcLineBounds.Height))
			{
				var objSmoothingMode = objGraphics.SmoothingMode;
				objGraphics.SmoothingMode = SmoothingMode.Default;
				objGraphics.DrawLine(
					objLinePen,
					new PointF(m_rcLineBounds.Left, m_rcLineBounds.Top),
					new PointF(m_rcLineBounds.Right, m_rcLineBounds.Top));
				objGraphics.SmoothingMode = objSmoothingMode;
			}

			if (!string.IsNullOrEmpty(Description))
			{
				objGraphics.DrawString(
					Description,
					objDrawStateStyle.Description.Font,
					objDrawStateStyle.Description.Brush,
					m_rcDescriptionBounds,
					objDrawStateStyle.Description.Format);
			}

			// The progress caption and bar use the rectangles laid out in the progress branch of
			// MeasureLayout.
			if (InProgress)
			{
				if (!string.IsNullOrEmpty(ProgressState.Description))
				{
					objGraphics.DrawString(
						ProgressState.Description,
						objDrawStateStyle.Progress.Font,
						objDrawStateStyle.Progress.Brush,
						m_rcProgressBarTextBounds,
						objDrawStateStyle.Progress.Format);
				}
				// PaintProgressBar checks InProgress again and skips empty bounds.
				ProgressState.PaintProgressBar(objGraphics, m_rcProgressBarBounds);
			}
		}

		#endregion OnPaint

		#endregion Protected

		#region Layout

		/// <summary>
		/// Set by MeasureLayout and read by OnPaint. An early return from MeasureLayout leaves the
		/// later rectangles holding their previous values.
		/// </summary>
		RectangleF m_rcImageBounds;
		RectangleF m_rcTextBounds;
		RectangleF m_rcDescriptionBounds;
		RectangleF m_rcProgressBarTextBounds;
		RectangleF m_rcProgressBarBounds;
		RectangleF m_rcLineBounds;

		#region MeasureLayout

		/// <summary>
		/// Returns the size the item needs and stores part bounds as it goes. TitleOnly returns
		/// only the measured title height. TitleAndDescriptionOnly adds the description below the
		/// rule. Any other option uses fltMaxNormalItemHeight plus the progress area. The last two
		/// are raised to at least the image size. bSetValues is not read.
		/// </summary>
		public SizeF MeasureLayout(
			ContentLayoutEventArgs e,
			ActiveMenuStyle objStyle,
			EActiveMenuItemMeasureOptions	intOptions,
			float fltTextWidth,
			float fltMaxTitleHeight,
			float fltMaxNormalItemHeight,
			bool bSetValues
			)
		{
			Graphics objGraphics = e.Drawing.Graphics;

			EActiveMenuItemDrawState	intDrawState = DrawState;
			// Unlike OnPaint, measurement never adds Disabled, so a disabled item is measured with
			// its non-disabled style.
			if (InProgress)
				intDrawState |= EActiveMenuItemDrawState.Progress;

			ActiveMenuItemDrawStateStyle objDrawStateStyle = ((ActiveMenuItemStyle) objStyle).GetStyle(intDrawState);

			SizeF szCumulativeSize = new SizeF(
				61 + fltTextWidth,	// Includes 13 pixel gab, 48 image + 13 side.
				0);

			// Image layout
			Image objImage = Image;
			if (objImage != null)
			{
				// Scales the image to fit a square of ITEM_IMAGE_SIZE while keeping its aspect
				// ratio, then centres it. For a 100 by 50 image and size S, the aspect is
				// min(S/100, S/50) = S/100, giving S by S/2 placed at a vertical offset of S/4.
				float fltAspectX = GroupView.ITEM_IMAGE_SIZE / (float) objImage.Width;
				float fltAspectY = GroupView.ITEM_IMAGE_SIZE / (float) objImage.Height;
				float fltAspect = Math.Min(fltAspectX, fltAspectY);

				SizeF szImage = new SizeF(objImage.Width * fltAspect, objImage.Height * fltAspect);
				m_rcImageBounds = new RectangleF((GroupView.ITEM_IMAGE_SIZE - szImage.Width) / 2, (GroupView.ITEM_IMAGE_SIZE - szImage.Height) / 2, szImage.Width, szImage.Height);
			}

			// Text layout
			m_rcTextBounds = new RectangleF(61, 0, fltTextWidth, GroupView.ITEM_TITLE_MAX_HEIGHT);
			// Measures the title within fltTextWidth and ITEM_TITLE_MAX_HEIGHT. The result
			// replaces only the size, so the rectangle keeps its location.
			SizeF szText = objGraphics.MeasureString(
				Text,
				objDrawStateStyle.Text.Font,
				m_rcTextBounds.Size,
				objDrawStateStyle.Text.Format);
			m_rcTextBounds.Size = szText;

			if (intOptions == EActiveMenuItemMeasureOptions.TitleOnly)
			{
				szCumulativeSize.Height = m_rcTextBounds.Height;
				return szCumulativeSize;
			}

			// Starts from the passed fltMaxTitleHeight rather than this item's measured title, so
			// the rule and the description sit below that height.
			szCumulativeSize.Height = fltMaxTitleHeight;
			szCumulativeSize.Height += GroupView.ITEM_TITLE_LINE_SPACE;	// Extra margin.

			m_rcLineBounds = new RectangleF(61, szCumulativeSize.Height, fltTextWidth, GroupView.ITEM_LINE_HEIGHT);
			szCumulativeSize.Height += 6;

			// Description layout.
			m_rcDescriptionBounds = new RectangleF(61, szCumulativeSize.Height, fltTextWidth, GroupView.ITEM_DESCRIPTION_MAX_HEIGHT);
			SizeF szDescription = objGraphics.MeasureString(
				Description,
				objDrawStateStyle.Description.Font,
				m_rcDescriptionBounds.Size,
				objDrawStateStyle.Description.Format);
			m_rcDescriptionBounds.Size = szDescription;

			if (intOptions == EActiveMenuItemMeasureOptions.TitleAndDescriptionOnly)
			{
				szCumulativeSize.Height += m_rcDescriptionBounds.Height;
				szCumulativeSize.Height = Math.Max(szCumulativeSize.Height, GroupView.ITEM_IMAGE_SIZE);
				return szCumulativeSize;
			}

			// The height is reset to the passed maximum, so the description height measured above
			// does not add to the result on this path.
			szCumulativeSize.Height = fltMaxNormalItemHeight;

			// Progress Layout.
			if (InProgress)
			{
				szCumulativeSize.Height += GroupView.ITEM_PROGRESSBAR_SPACE;
				// With a text width of 100 and a bar width of 80, the caption gets max(0, 100 - 80
				// - 5) = 15 and the bar is right-aligned at 61 + 20. If the bar takes the full
				// width, the caption width clamps to 0.
				float fltProgressBarWidth = Math.Min(GroupView.ITEM_PROGRESSBAR_WIDTH, fltTextWidth);
				float fltProgressTextWidth = Math.Max(0, fltTextWidth - fltProgressBarWidth - 5);
				m_rcProgressBarTextBounds = new RectangleF(61, szCumulativeSize.Height, fltProgressTextWidth, GroupView.ITEM_PROGRESSBAR_AREA_HEIGHT);
				m_rcProgressBarBounds = new RectangleF(61 + (fltTextWidth - fltProgressBarWidth), szCumulativeSize.Height + 10, fltProgressBarWidth, GroupView.ITEM_PROGRESSBAR_HEIGHT);
				szCumulativeSize.Height += GroupView.ITEM_PROGRESSBAR_AREA_HEIGHT;
			}

			szCumulativeSize.Height = Math.Max(szCumulativeSize.Height, GroupView.ITEM_IMAGE_SIZE);
			return szCumulativeSize;
		}

		#endregion MeasureLayout

		#endregion Layout

		#region Progress

		#region ProgressState

		class ActiveMenuProgressState : ProgressState
		{
			public ActiveMenuProgressState(ActiveMenuItem objOwner) : base(objOwner)
			{
			}

			public new virtual ActiveMenuItem Owner => (ActiveMenuItem) base.Owner;

			protected override void OnUpdate(ProgressStateUpdateEventArgs e)
			{
				// A description change needs a relayout because the caption is measured text.
				// Minimum, maximum or value changes only repaint. When the description and the
				// value change together, only the layout is requested.
				if ((e.Changed & EProgressStateChangedOptions.Description) == EProgressStateChangedOptions.Description)
					Owner.PerformLayout();
				else if ((e.Changed & (
					EProgressStateChangedOptions.Minimum |
					EProgressStateChangedOptions.Maximum |
					EProgressStateChangedOptions.Value
					)) != 0)
					Owner.Invalidate();
			}

			public void PaintProgressBar(Graphics objGraphics, RectangleF rcBounds)
			{
				// Draws nothing once progress has ended or while the bounds are empty.
				if (InProgress && rcBounds.Width > 0 && rcBounds.Height > 0)
					UiProgressBarRenderer.Draw(objGraphics, rcBounds, this);
			}
		}

		#endregion ProgressState

		ActiveMenuProgressState m_objProgressState;

		ActiveMenuItem.ActiveMenuProgressState ProgressState
		{
			get
			{
				return m_objProgressState;
			}
			set
			{
				m_objProgressState = value;
			}
		}

		public virtual IProgressState BeginProgress()
		{
			// Only one progress state may exist at a time. A state stays here until EndProgress
			// clears it, even after it stops reporting InProgress.
			if (ProgressState != null) throw new ApplicationException("Already in progress!");

			ProgressState = new ActiveMenuProgressState(this);
			// The owning menu is relaid out and repainted so that room for the progress area is
			// made at once.
			ActiveMenu objMenu = Control;
			if (objMenu != null)
			{
				objMenu.PerformLayout();
				objMenu.Invalidate();
			}
			return ProgressState;
		}

		/// <summary>
		/// Explicit implementation. Only the exact state object returned by BeginProgress is
		/// accepted, and the item is relaid out without the progress area before EndProgress is
		/// raised.
		/// </summary>
		void IProgressStateProvider.EndProgress(IProgressState objProgressState)
		{
			if (!object.ReferenceEquals(objProgressState, m_objProgressState))
				throw new ApplicationException("Invalid progress object!");

			m_objProgressState = null;
			PerformLayout();

			OnEndProgress(EventArgs.Empty);
		}

		[field: NonSerialized]
		public event EventHandler EndProgress;

		protected virtual void OnEndProgress(EventArgs e)
		{
			if (EndProgress != null) EndProgress(this, e);
		}

		/// <summary>
		/// Requires both a state object and that state's own InProgress flag.
		/// </summary>
		public bool InProgress => ProgressState != null && ProgressState.InProgress;

		#endregion Progress

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			// Disposes the progress state, drops references to the strings and the image, and
			// detaches all event handlers before the base class disposes.
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objProgressState != null)
					{
						m_objProgressState.Dispose();
						m_objProgressState = null;
					}
					m_strText = null;
					m_strDescription = null;
					m_objImage = null;
					m_strCategory = null;

					TextChanged = null;
					DescriptionChanged = null;
					ImageChanged = null;
					CategoryChanged = null;
					EndProgress = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion Dispose
	}
}
