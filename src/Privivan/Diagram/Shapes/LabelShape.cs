/*
 * A rectangle-based diagram shape that paints a fill, a block of text inside its bounds and a
 * border. It also defines an abstract toolbox item that creates such shapes at a drop point. The
 * displayed text is cached, and the cache is cleared whenever Text changes or the UI culture
 * changes. The culture subscription is made on the first paint with non-empty bounds and removed
 * in Dispose. Painting gets a layout rectangle and the prior transform from the page view, shrinks
 * the rectangle by the padding, mirrors it for negative-size bounds, draws anti-aliased text and
 * then restores every transform it changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using Privivan.ComponentModel.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram.Shapes
{
	[ShapeDesigner(typeof(LabelShapeDesigner))]
	[UIObjectName(typeof(LabelShape), "DisplayName", Default = true)]
	[UIObjectName(typeof(LabelShape), "DisplayNamePlural", Plural = true)]
	public class LabelShape : RectangleShape, ILabelShape, IVisualElement
	{
		
		public LabelShape()
		{
		}

		/// <summary>
		/// The null check keeps the handler from being registered twice. Because only OnPaint calls
		/// this, a shape that is never painted with positive bounds never subscribes.
		/// </summary>
		private void AttachCultureManager()
		{
			if (m_objCultureManager == null)
			{
				UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
				m_objCultureManager = objUIManager.CultureManager;
				m_objCultureManager.CurrentCultureChanged += this.CultureManager_CurrentCultureChanged;
			}
		}

		/// <summary>
		/// Dropping the cache makes the next GetFormattedText call rebuild the text. The
		/// invalidation then schedules a repaint so the rebuilt text is shown.
		/// </summary>
		private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
		{
			this.ClearCachedFormattedText();
			CanvasElementUtility.Invalidate(this);
		}

		protected void ClearCachedFormattedText()
		{
			m_strCachedFormattedText = null;
		}

		[Browsable(false)]
		public new ILabelShapeDesigner Designer
		{
			// The cast throws InvalidCastException if the base designer does not implement
			// ILabelShapeDesigner.
			get { return (ILabelShapeDesigner)base.Designer; }
		}

		[Category("Appearance")]
		[Editor(typeof(AutoCompleteMultilineStringEditor), typeof(UITypeEditor))]
		public string Text
		{
			get
			{
				return m_strText;
			}
			set
			{
				// Assigning an equal value raises no notifications. The cache is cleared before
				// the Changed notification, so handlers that read the formatted text see the new
				// value.
				if (value != m_strText)
				{
					this.OnPropertyChanging("Text", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Encompassing);
					m_strText = value;
					this.ClearCachedFormattedText();
					this.OnPropertyChanged("Text", ECanvasElementChangeOptions.InvalidationRequired, ECanvasElementChangeType.Encompassing);
				}
			}
		}

		protected virtual bool ShouldFormatText
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The base version ignores objCulture and caches Text unchanged; overrides may use the
		/// culture. If Text is null, the cache stays null, so every call reads Text again.
		/// </summary>
		protected virtual string GetFormattedText(CultureInfo objCulture)
		{
			if (m_strCachedFormattedText == null)
			{
				m_strCachedFormattedText = this.Text;
			}
			return m_strCachedFormattedText;
		}

		[Category("Appearance")]
		[DisplayName("Text Alignment")]
		[DefaultValue(LabelShape.DefaultTextAlignment)]
		public ContentAlignment TextAlignment
		{
			get
			{
				return m_intTextAlignment;
			}
			set
			{
				if (value != m_intTextAlignment)
				{
					this.OnPropertyChanging("TextAlignment", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Encompassing);
					m_intTextAlignment = value;
					this.OnPropertyChanged("TextAlignment", ECanvasElementChangeOptions.InvalidationRequired, ECanvasElementChangeType.Encompassing);
				}
			}
		}

		[Category("Appearance")]
		public PaddingF Padding
		{
			get
			{
				return m_objPadding;
			}
			set
			{
				if (value != m_objPadding)
				{
					this.OnPropertyChanging("Padding", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Encompassing);
					m_objPadding = value;
					this.OnPropertyChanged("Padding", ECanvasElementChangeOptions.InvalidationRequired, ECanvasElementChangeType.Encompassing);
				}
			}
		}

		/// <summary>
		/// The designer calls this to decide whether to write Padding; it is written only when it
		/// differs from DefaultPadding.
		/// </summary>
		private bool ShouldSerializePadding()
		{
			return (Padding != LabelShape.DefaultPadding);
		}

		[Category("Appearance")]
		[DisplayName("Text Style")]
		[PropertyGridExpandedProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public virtual ShapeTextStyle TextStyle
		{
			get
			{
				// The style is created on first access. BeginInit/EndInit bracket the default-font
				// setup, and site initialization runs only after EndInit. OwnsDefaultFont is
				// cleared because the font is the shared static s_objDefaultTextFont.
				if (m_objTextStyle == null)
				{
					m_objTextStyle = new ShapeTextStyle(this);
					m_objTextStyle.BeginInit();
					try
					{
						m_objTextStyle.DefaultFont = s_objDefaultTextFont;
						m_objTextStyle.OwnsDefaultFont = false;
					}
					finally
					{
						m_objTextStyle.EndInit();
					}

					UISiteManagerUtility.InitializeObject(UISiteManagerUtility.GetUISiteManager(this), m_objTextStyle);
				}
				return m_objTextStyle;
			}
		}

		/// <summary>
		/// Checks the field rather than the property, so asking about serialization never forces
		/// the style to be created.
		/// </summary>
		private bool ShouldSerializeTextStyle()
		{
			return (m_objTextStyle != null && m_objTextStyle.ShouldSerialize);
		}

		/// <summary>
		/// Overridden only to attach designer attributes. A nonzero value also makes
		/// CreateTextFormat add NoClip.
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[DefaultValue(LabelShape.DefaultRotation)]
		public override float Rotation
		{
			get
			{
				return base.Rotation;
			}
			set
			{
				base.Rotation = value;
			}
		}

		/// <summary>
		/// For example, MiddleCenter gives a centered format with ellipsis trimming. The caller
		/// owns and disposes the returned StringFormat.
		/// </summary>
		protected virtual StringFormat CreateTextFormat()
		{
			StringFormat objTextFormat = StringFormatUtility.FromAlignment(this.TextAlignment);
			objTextFormat.Trimming = StringTrimming.EllipsisCharacter;
			if (!FloatUtility.IsZero(this.Rotation))
			{
				objTextFormat.FormatFlags |= StringFormatFlags.NoClip;
			}
			return objTextFormat;
		}

		protected override void OnPaint(ShapePaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;

			RectangleF rcBounds = this.NormalizedBounds;
			// NormalizedBounds with a zero or negative side skips all painting, including the
			// client area and the border.
			if (rcBounds.Width > 0 && rcBounds.Height > 0)
			{
				this.AttachCultureManager();

				CanvasPageView objPageView = e.PageView;

				// The fill is drawn with the origin shifted by minus the bounds location. It is
				// shifted back at once so the text steps start from the unchanged transform.
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
				this.Geometry.DrawFill(objGraphics, this.Fill);
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);

				RectangleF rcLayout;
				Matrix mxOldTransform;
				float fltScale;
				// If the page view gives no layout, only the text is skipped. The client area and
				// border are still painted.
				if (this.TryGetLayoutAndOldTransform(objPageView, objGraphics, out rcLayout, out mxOldTransform, out fltScale))
				{
					using (mxOldTransform)
					{
						CanvasPage objPage = objPageView.Page;

						PaddingF objPadding = this.Padding;
						// Deflation happens only for positive padding. For example, a 100×50
						// layout with 10 on each side becomes 80×30, and text is drawn only if
						// both sides stay above zero.
						if (objPadding.IsPositive)
						{
							objPadding = this.Padding;
							RectangleUtility.DeflateF(ref rcLayout, ref objPadding);
						}

						if (rcLayout.Width > 0 && rcLayout.Height > 0)
						{
							CultureInfo objCulture = CultureManagerUtility.GetRequiredCulture(this);
							string strText = this.GetFormattedText(objCulture);
							if (!string.IsNullOrEmpty(strText))
							{
								ShapeTextStyle objTextStyle = this.TextStyle;
								using (StringFormat objTextFormat = this.CreateTextFormat())
								{
									using (Brush objTextFillBrush = new SolidBrush(objTextStyle.ForeColor))
									{
										RectangleF rcShapeBounds = this.Bounds;
										Matrix2D mxFlipTransform = new Matrix2D();
										// Bounds keeps its sign, unlike NormalizedBounds. For a
										// negative width or height, a translation by the layout
										// offset on that axis is prepended, followed by a flip
										// about the bounds size. Only a non-identity result is
										// applied, and the saved transform is restored after
										// drawing.
										if (rcShapeBounds.Width < 0)
										{
											mxFlipTransform.Translate(rcLayout.X, 0, MatrixOrder.Prepend);
										}
										if (rcShapeBounds.Height < 0)
										{
											mxFlipTransform.Translate(0, rcLayout.Y, MatrixOrder.Prepend);
										}
										SizeF szFlipCenter = rcShapeBounds.Size;
										mxFlipTransform.Flip(ref szFlipCenter, MatrixOrder.Prepend);
										Matrix mxFlipOldTransform = null;
										if (!mxFlipTransform.IsIdentity)
										{
											mxFlipOldTransform = objGraphics.Transform;
											GraphicsExtension.MultiplyTransform(objGraphics, ref mxFlipTransform, MatrixOrder.Prepend);
										}

										// The rendering hint is saved and put back so later
										// drawing on this Graphics keeps its own setting.
										TextRenderingHint eOldTextRendertingHint = objGraphics.TextRenderingHint;
										objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
										objPage.DrawStringInScaleUnits(objGraphics, strText, objTextStyle.Font,
											objTextFillBrush, rcLayout, objTextFormat);
										objGraphics.TextRenderingHint = eOldTextRendertingHint;

										if (mxFlipOldTransform != null)
										{
											objGraphics.Transform = mxFlipOldTransform;
											mxFlipOldTransform.Dispose();
											mxFlipOldTransform = null;
										}
									}
								}
							}
						}

						// The page view's transform must be restored before PaintClientArea and
						// the border are drawn. The using block then disposes the saved matrix.
						objGraphics.Transform = mxOldTransform;
					}
				}

				this.PaintClientArea(e);

				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
				this.Geometry.DrawBorder(objGraphics);
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
			}
		}

		/// <summary>
		/// Every call adds AutoScaleTextNegativeSizeFlipXY to the page view's own options before
		/// asking for the layout.
		/// </summary>
		protected bool TryGetLayoutAndOldTransform(CanvasPageView objPageView, Graphics objGraphics, out RectangleF rcOutLayout, out Matrix mxOutOldTransform, out float fltOutScale)
		{
			ECanvasElementLayoutOptions eOptions = objPageView.GetCanvasElementLayoutOptions();
			eOptions |= ECanvasElementLayoutOptions.AutoScaleTextNegativeSizeFlipXY;

			return objPageView.TryGetLayoutAndOldTransform(objGraphics, this, eOptions, out rcOutLayout, out mxOutOldTransform, out fltOutScale);
		}

		/// <summary>
		/// Unsubscribing removes the culture manager's reference to this shape. The base Dispose
		/// runs even when this shape is already disposed.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objTextStyle != null)
					{
						m_objTextStyle.Dispose();
						m_objTextStyle = null;
					}
					if (m_objCultureManager != null)
					{
						m_objCultureManager.CurrentCultureChanged -= this.CultureManager_CurrentCultureChanged;
						m_objCultureManager = null;
					}
					m_strText = null;
					m_strCachedFormattedText = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		public const string DefaultClipboardEmptyText = "(No text available)";
		public const float DefaultWidthInInches = 2.0f;
		public const float DefaultHeightInInches = 2.0f;
		public const ContentAlignment DefaultTextAlignment = ContentAlignment.MiddleCenter;
		public const float DefaultRotation = 0.0f;
		public static readonly Color DefaultBorderColor = Color.Black;
		public static readonly PaddingF DefaultPadding = new PaddingF();

		/// <summary>
		/// A single static font shared by every label's default text style.
		/// </summary>
		private static readonly System.Drawing.Font s_objDefaultTextFont = System.Windows.Forms.Control.DefaultFont;

		private string m_strText;
		protected string m_strCachedFormattedText;
		private ShapeTextStyle m_objTextStyle;
		private ICultureManager m_objCultureManager;
		/// <summary>
		/// Starts at MiddleCenter, the same as DefaultTextAlignment, so the DefaultValue attribute
		/// on TextAlignment holds for new shapes.
		/// </summary>
		private ContentAlignment m_intTextAlignment = ContentAlignment.MiddleCenter;
		private PaddingF m_objPadding = DefaultPadding;

        /// <summary>
        /// Forwards the interface call to the shape's own IsInside.
        /// </summary>
        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            return this.IsInside(in rcRectangle);
        }

        /// <summary>
        /// Adding or removing a handler here goes straight to the base ParentAdded event.
        /// </summary>
        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add
            {
                base.ParentAdded += value;
            }

            remove
            {
                base.ParentAdded -= value;
            }
        }
    }

    public abstract class LabelToolboxItem : Tools.RectangleToolboxItem
    {
        public LabelToolboxItem()
        {
            
        }

        /// <summary>
        /// The fixed size in inches is converted to page units, giving a square with equal sides at
        /// the drop point. Exactly one shape is added, and the method always returns true.
        /// </summary>
        protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager,
            PointF pntLocation, LoadShapeStateCollection objResult)
        {
            ShapePage objPage = objPageView.Page;
            float fltDefaultShapeSize = ScaleUnitUtility.Convert(0.010416667f, EScaleUnit.Inch, objPage.Unit, null);

            RectangleF rcBounds = new RectangleF(pntLocation, new SizeF(fltDefaultShapeSize, fltDefaultShapeSize));
            LabelShape objNewShape = this.CreateLabelShapeInstance(objPageView, rcBounds);
            objResult.Add(objNewShape);

            return true;
        }

        /// <summary>
        /// Subclasses decide the concrete label type and its initial settings for the given bounds.
        /// </summary>
        protected abstract LabelShape CreateLabelShapeInstance(ShapePageView objPageView, RectangleF rcBounds);
    }
}
