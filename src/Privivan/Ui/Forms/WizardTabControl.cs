/*
 * Tab control that draws its tab strip as a wizard progress display across the top and places the
 * pages below it. Measuring and painting are handed to WizardProgressControl. It receives this
 * control, its pages as IWizardProgressItem through WizardTabPageCollection, and the canvas left
 * after the client area is deflated by Padding. Painting passes the layout flags and both cached
 * paths by reference, so the shared helper can read and replace them between paints. Layout marks
 * every part for update and a selection change marks only the inner part; appearance setters
 * either relayout and repaint, or only repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using Privivan.Collections;
using Privivan.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace Privivan.Ui.Forms
{
	[ToolboxBitmap(typeof(TabControl))]
	public class WizardTabControl : TabControlBase, IWizardProgressControl
	{
		public const int DefaultBorderHeight = 10;

		/// <summary>
		/// Cached outer path, handed by reference to PaintContent; the control owns it and releases
		/// it in Dispose.
		/// </summary>
		private GraphicsPath m_objOuterPath;

		/// <summary>
		/// Cached inner path, handled like m_objOuterPath.
		/// </summary>
		private GraphicsPath m_objInnerPath;

		/// <summary>
		/// Null means SelectedFont returns SystemFonts.DefaultFont. A non-system font assigned here
		/// is disposed along with the control.
		/// </summary>
		private Font m_objSelectedFont;

		/// <summary>
		/// Starts at All so the first paint treats every part as needing an update.
		/// </summary>
		private EWizardLayoutUpdatedOptions m_intIsLayoutUpdateNeeded = EWizardLayoutUpdatedOptions.All;

		private HorizontalAlignment m_intTextAlignment = HorizontalAlignment.Center;

		private Color m_intSelectedForeColor = WizardProgressControl.DefaultSelectedForeColor;

		private Color m_intSelectedBackGradientBeginColor = WizardProgressControl.DefaultSelectedBackGradientBeginColor;

		private Color m_intSelectedBackGradientEndColor = WizardProgressControl.DefaultSelectedBackGradientEndColor;

		private float m_fltOuterCircleDiameter = WizardProgressControl.DefaultOuterCircleDiameter;

		private float m_fltOuterLineHeight = WizardProgressControl.DefaultOuterLineHeight;

		private float m_fltInnerCircleDiameter = WizardProgressControl.DefaultInnerCircleDiameter;

		private float m_fltInnerLineHeight = WizardProgressControl.DefaultInnerLineHeight;

		/// <summary>
		/// Gap in pixels between the measured progress strip and the page area.
		/// </summary>
		private int m_intBorderHeight = DefaultBorderHeight;

		public WizardTabControl()
		{
		}

		public override int SelectedIndex
		{
			get
			{
				return base.SelectedIndex;
			}
			set
			{
				// Only a real change marks the inner part. The flag is set before the base
				// assignment, so any repaint that follows the change already sees it.
				if (this.SelectedIndex != value)
				{
					this.m_intIsLayoutUpdateNeeded |= EWizardLayoutUpdatedOptions.Inner;
					base.SelectedIndex = value;
				}
			}
		}

		[Editor(typeof(TabPageBaseCollectionEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		[Obfuscation(Exclude = true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new WizardTabPageCollection TabPages
		{
			get
			{
				// The cast relies on base.TabPages being the instance created by
				// CreateTabPageCollectionInstance.
				return (WizardTabPageCollection)base.TabPages;
			}
		}

		protected override TabPageBaseCollection CreateTabPageCollectionInstance()
		{
			return new WizardTabPageCollection(this);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public sealed override Size ItemSize
		{
			get
			{
				return base.ItemSize;
			}
			set
			{
				base.ItemSize = value;
			}
		}

		public sealed override Size DefaultItemSize
		{
			get
			{
				return new Size(120, 30);
			}
		}

		public override Type TabPageType
		{
			get
			{
				return typeof(WizardTabPage);
			}
		}

		public Font SelectedFont
		{
			get
			{
				return this.m_objSelectedFont == null ? SystemFonts.DefaultFont : this.m_objSelectedFont;
			}
			set
			{
				if (this.m_objSelectedFont != value)
				{
					this.m_objSelectedFont = value;
					// The font changes measured text, so a new value relayouts as well as
					// repaints.
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		private bool ShouldSerializeSelectedFont()
		{
			return this.m_objSelectedFont != SystemFonts.DefaultFont;
		}

		public Color SelectedForeColor
		{
			get
			{
				return this.m_intSelectedForeColor;
			}
			set
			{
				if (this.m_intSelectedForeColor != value)
				{
					this.m_intSelectedForeColor = value;
					this.Invalidate();
				}
			}
		}

		private bool ShouldSerializeSelectedForeColor()
		{
			return this.m_intSelectedForeColor != WizardProgressControl.DefaultSelectedForeColor;
		}

		public Color SelectedBackGradientBeginColor
		{
			get
			{
				return this.m_intSelectedBackGradientBeginColor;
			}
			set
			{
				if (this.m_intSelectedBackGradientBeginColor != value)
				{
					this.m_intSelectedBackGradientBeginColor = value;
					this.Invalidate();
				}
			}
		}

		private bool ShouldSerializeSelectedBackGradientBeginColor()
		{
			return this.m_intSelectedBackGradientBeginColor != WizardProgressControl.DefaultSelectedBackGradientBeginColor;
		}

		public Color SelectedBackGradientEndColor
		{
			get
			{
				return this.m_intSelectedBackGradientEndColor;
			}
			set
			{
				if (this.m_intSelectedBackGradientEndColor != value)
				{
					this.m_intSelectedBackGradientEndColor = value;
					this.Invalidate();
				}
			}
		}

		private bool ShouldSerializeSelectedBackGradientEnd()
		{
			return this.m_intSelectedBackGradientEndColor != WizardProgressControl.DefaultSelectedBackGradientEndColor;
		}

		[DefaultValue(44f)]
		public float OuterCircleDiameter
		{
			get
			{
				return this.m_fltOuterCircleDiameter;
			}
			set
			{
				// This and the other size settings change the measured strip height and therefore
				// DisplayRectangle, so they call PerformLayout before Invalidate; the colour
				// setters only repaint.
				if (this.m_fltOuterCircleDiameter != value)
				{
					this.m_fltOuterCircleDiameter = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		[DefaultValue(20f)]
		public float OuterLineHeight
		{
			get
			{
				return this.m_fltOuterLineHeight;
			}
			set
			{
				if (this.m_fltOuterLineHeight != value)
				{
					this.m_fltOuterLineHeight = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		[DefaultValue(30f)]
		public float InnerCircleDiameter
		{
			get
			{
				return this.m_fltInnerCircleDiameter;
			}
			set
			{
				if (this.m_fltInnerCircleDiameter != value)
				{
					this.m_fltInnerCircleDiameter = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		[DefaultValue(6f)]
		public float InnerLineHeight
		{
			get
			{
				return this.m_fltInnerLineHeight;
			}
			set
			{
				if (this.m_fltInnerLineHeight != value)
				{
					this.m_fltInnerLineHeight = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		[DefaultValue(DefaultBorderHeight)]
		public int BorderHeight
		{
			get
			{
				return this.m_intBorderHeight;
			}
			set
			{
				if (this.m_intBorderHeight != value)
				{
					this.m_intBorderHeight = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		[DefaultValue(HorizontalAlignment.Center)]
		public HorizontalAlignment TextAlignment
		{
			get
			{
				return this.m_intTextAlignment;
			}
			set
			{
				if (this.m_intTextAlignment != value)
				{
					// Alignment only repaints, unlike the size settings.
					this.m_intTextAlignment = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The canvas is the client area shrunk by Padding; it is virtual, so a subclass can change
		/// it.
		/// </summary>
		protected virtual Rectangle GetCanvasRectangle(Rectangle rcClient)
		{
			Drawing.RectangleUtility.Deflate(ref rcClient, this.Padding);
			return rcClient;
		}

		protected virtual Rectangle CanvasRectangle
		{
			get
			{
				Rectangle rcClient = base.ClientRectangle;
				return this.GetCanvasRectangle(rcClient);
			}
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rcClient = base.ClientRectangle;
				Rectangle rcCanvas = this.GetCanvasRectangle(rcClient);
				// Pages start below the measured strip plus BorderHeight. For example, a 500x400
				// client with Padding 10 gives canvas (10, 10, 480, 380), and a strip height of 60
				// with a border of 10 gives (10, 80, 480, 310).
				int intDisplayYOffset = WizardProgressControl.MeasureContent<WizardTabControl>(this, this.TabPages, rcCanvas, rcCanvas, this.OuterCircleDiameter, this.TextAlignment).Height + this.BorderHeight;
				rcCanvas.Y += intDisplayYOffset;
				rcCanvas.Height -= intDisplayYOffset;
				return rcCanvas;
			}
		}

		protected override void InvalidateTab(int intTab)
		{
			// Ignores intTab and invalidates the whole strip, from the origin down to
			// DisplayRectangle.Top.
			Rectangle rcDisplay = this.DisplayRectangle;
			Rectangle rcTabs = new Rectangle(0, 0, rcDisplay.Width, rcDisplay.Top);
			base.Invalidate(rcTabs);
		}

		public override Rectangle GetTabRect(int intTab)
		{
			// Out-of-range indexes and null items give an empty rectangle; otherwise the item's
			// float bounds are rounded up to whole pixels by RectangleUtility.Ceiling.
			if (intTab >= 0 && intTab < TabPages.Count)
			{
				IWizardProgressItem objItem = this.TabPages[intTab];
				if (objItem != null)
				{
					RectangleF rcBounds = ((IArrangableItem)objItem).GetBounds();
					return Drawing.RectangleUtility.Ceiling(rcBounds);
				}
			}
			return new Rectangle();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			// A layout can move every item, so all parts are marked before the base layout runs.
			this.m_intIsLayoutUpdateNeeded |= EWizardLayoutUpdatedOptions.All;
			base.OnLayout(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Graphics objGraphics = e.Graphics;
			Rectangle rcControl = base.ClientRectangle;
			// An empty client area skips painting and leaves the flags and paths unchanged.
			if (rcControl.Width > 0 && rcControl.Height > 0)
			{
				Rectangle rcCanvas = this.GetCanvasRectangle(rcControl);
				WizardProgressControl.PaintContent<WizardTabControl>(this, this.TabPages, rcCanvas, objGraphics, ref this.m_intIsLayoutUpdateNeeded, ref this.m_objOuterPath, ref this.m_objInnerPath);
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (this.m_objOuterPath != null)
					{
						this.m_objOuterPath.Dispose();
						this.m_objOuterPath = null;
					}
					if (this.m_objInnerPath != null)
					{
						this.m_objInnerPath.Dispose();
						this.m_objInnerPath = null;
					}
					if (this.m_objSelectedFont != null)
					{
						// System fonts are not disposed; the field is cleared in either case.
						if (!Drawing.FontUtility.IsSystemFont(this.m_objSelectedFont))
						{
							this.m_objSelectedFont.Dispose();
						}
						this.m_objSelectedFont = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
