/*
 * Implements a diagram rectangle shape whose text is edited and drawn by a lazily created text
 * services engine, seeded from the Text property. The shape passes focus, keyboard, mouse, drag,
 * cursor and layout events to that engine and paints fill, text and border in that order. The
 * nested host class answers the engine's callbacks for window, graphics, timers, capture and
 * coordinates. It uses a stack of page views that the shape pushes around paint, drag, cursor and
 * editing calls, so every push must be matched by a pop. Coordinates go from text-box pixels to
 * shape page units by scaling and flipping, then on to client or screen space.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

using System.Globalization;
using System.Runtime.CompilerServices;

using System.ComponentModel;


using System.Drawing.Drawing2D;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.RichText;
using Privivan.ComponentModel.Design;

using System.Drawing.Design;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Globalization;

using Privivan.Windows.Win32;
using System.ComponentModel.Design;
using Privivan.ComponentModel;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a rectangle shape that can contain text.
	/// </summary>
	[ShapeDesigner(typeof(TextBoxShapeDesigner))]	
	[UIObjectName(typeof (TextBoxShape), "DisplayName", Default = true)]
	[UIObjectName(typeof (TextBoxShape), "DisplayNamePlural", Plural = true)]	
	public class TextBoxShape : RectangleShape, ITextBoxShape
	{
		#region Members

		/// <summary>
		/// Every style created by TextStyle shares this one static font instance, so the styles
		/// must not dispose it.
		/// </summary>
		private static readonly System.Drawing.Font s_objDefaultTextFont = System.Windows.Forms.Control.DefaultFont;

		public static readonly Color DefaultBorderColor = Color.Black;

		public static readonly PaddingF DefaultPadding = default(PaddingF);

		public const string DefaultClipboardEmptyText = "(No text available)";

		public const float DefaultWidthInInches = 2;

		public const float DefaultHeightInInches = 2;

		public const ContentAlignment DefaultTextAlignment = ContentAlignment.MiddleCenter;

		public const float DefaultRotation = 0;

		/// <summary>
		/// Created on first access through the TextServices property; null means no engine exists
		/// yet, which HasTextServices reports without creating one.
		/// </summary>
		private TextServices m_objTextServices;
		/// <summary>
		/// The raw Text value; it is also handed to the engine's Rtf property whenever the engine
		/// exists or is created.
		/// </summary>
		private string m_strText;
		/// <summary>
		/// Lazily filled by GetFormattedText and reset to null when Text changes or the current
		/// culture changes, so the next call rebuilds it.
		/// </summary>
		protected string m_strCachedFormattedText;

		/// <summary>
		/// Created on first read of TextStyle; stays null until then, which
		/// ShouldSerializeTextStyle relies on.
		/// </summary>
		private ShapeTextStyle m_objTextStyle;
		/// <summary>
		/// Set by AttachCultureManager the first time the shape paints with a non-empty size;
		/// Dispose unsubscribes through it.
		/// </summary>
		private ICultureManager m_objCultureManager;
		#endregion

		#region Constructors

		public TextBoxShape()
		{

		}
		#endregion
	
		#region Overrides
	
		/// <summary>
		/// BeginEdit pushes the page view before the engine is activated, so host callbacks made
		/// during activation can find a view on the stack.
		/// </summary>
		protected override void	OnGotFocus(VisualElementGotLostFocusEventArgs e)
		{
			Host.BeginEdit((ShapePageView)e.PageView);

			TextServices.OnActivate();
			
			base.OnGotFocus (e);
		}

		/// <summary>
		/// The engine is deactivated before EndEdit pops the editing view, so the view is still on
		/// the stack while deactivation runs; the metafile handle is then released.
		/// </summary>
		protected override void	OnLostFocus(VisualElementGotLostFocusEventArgs e)
		{
			TextServices.OnDeactivate();

			Host.EndEdit((ShapePageView)e.PageView);

			UpdateRichTextImageInternal();

			base.OnLostFocus (e);
		}

		/// <summary>
		/// When an ancestor is added or removed, any caret the engine created for the old placement
		/// is destroyed; other change types are ignored.
		/// </summary>
		protected override void	OnAncestorParentChanged(CanvasElementParentChangeEventArgs e)
		{
			base.OnAncestorParentChanged (e);

			switch (e.ChangeType)
			{
				case ECanvasElementParentChildChangeType.Adding:
				case ECanvasElementParentChildChangeType.Removing:
					DestroyCaretInternal();
					break;
			}
		}

		/// <summary>
		/// Checks HasTextServices rather than touching TextServices, so a shape that never had an
		/// engine does not create one just to destroy a caret.
		/// </summary>
		private void DestroyCaretInternal()
		{
			if (HasTextServices)
				Host.TxDestroyCaret();
		}

		

		protected override void	OnKeyDown(CanvasElementKeyEventArgs e)
		{
			// Handled takes the engine's return value before the base handler runs, so base and
			// later handlers see whether the engine consumed the key.
			e.Handled = TextServices.OnKeyDown(new KeyEventArgs(e.KeyData));
					
			base.OnKeyDown (e);
		}

		protected override void	OnKeyUp(CanvasElementKeyEventArgs e)
		{
			e.Handled = TextServices.OnKeyUp(new KeyEventArgs(e.KeyData));
					
			base.OnKeyUp (e);
		}

		

		/// <summary>
		/// Characters go to the engine as a WinForms KeyPressEventArgs; as with the key handlers,
		/// Handled reflects the engine's answer.
		/// </summary>
		protected override void OnKeyPress(CanvasElementKeyPressEventArgs e)
		{
			e.Handled = TextServices.OnKeyPress(new KeyPressEventArgs(e.KeyChar));
					
			base.OnKeyPress (e);
		}

		/// <summary>
		/// The IsDisposed guard makes repeat calls a no-op for this class's resources. Disposal
		/// frees the metafile handle, disposes the engine and text style, and unsubscribes from the
		/// culture manager, since the subscription would otherwise keep a reference to this shape.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_hRichTextMetafile != IntPtr.Zero)
					{
						NativeMethods.DeleteEnhMetaFile(m_hRichTextMetafile);
						m_hRichTextMetafile = IntPtr.Zero;
					}
					
					m_objTextServices?.Dispose();
					m_objTextServices = null;

					m_objTextStyle?.Dispose();
					m_objTextStyle = null;

					if (m_objCultureManager != null)
					{
						m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
						m_objCultureManager = null;
					}

					m_strText = null;
					m_strCachedFormattedText = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion

		#region Properties

		/// <summary>
		/// This and the following flag properties store their value in the engine, so reading any
		/// of them creates the engine. Each setter follows the same order: change-notify, write to
		/// the engine, PerformLayout, then notify changed.
		/// </summary>
		[DefaultValue(true)]
		public bool IsRichText
		{
			get { return TextServices.IsRichText; }
			set
			{
				if (value != IsRichText)
				{
					OnPropertyChanging("IsRichText", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Content);

					TextServices.IsRichText = value;

					PerformLayout();

					// Visual flags such as this one notify with ElementInvalidate so the shape
					// repaints; flags that only affect behaviour, like Multiline,
					// AutoWordSelection, AllowTextDrag and AllowBeep, pass None.
					OnPropertyChanged("IsRichText", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return TextServices.ReadOnly; }
			set
			{
				if (value != ReadOnly)
				{
					OnPropertyChanging("ReadOnly", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.ReadOnly = value;
					PerformLayout();

					OnPropertyChanged("ReadOnly", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(true)]
		public bool Multiline
		{
			get { return TextServices.Multiline; }
			set
			{
				if (value != Multiline)
				{
					OnPropertyChanging("Multiline", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.Multiline = value;
					PerformLayout();

					OnPropertyChanged("Multiline", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(true)]
		public bool WordWrap
		{
			get { return TextServices.WordWrap; }
			set
			{
				if (value != WordWrap)
				{
					OnPropertyChanging("WordWrap", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.WordWrap = value;
					
					PerformLayout();

					OnPropertyChanged("WordWrap", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool IsVertical
		{
			get { return TextServices.IsVertical; }
			set
			{
				if (value != IsVertical)
				{
					OnPropertyChanging("IsVertical", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.IsVertical = value;
					
					PerformLayout();

					OnPropertyChanged("IsVertical", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool AutoWordSelection
		{
			get { return TextServices.AutoWordSelection; }
			set
			{
				if (value != AutoWordSelection)
				{
					OnPropertyChanging("AutoWordSelection", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.AutoWordSelection = value;
					
					PerformLayout();

					OnPropertyChanged("AutoWordSelection", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(true)]
		public bool AllowTextDrag
		{
			get { return TextServices.AllowDrag; }
			set
			{
				if (value != AllowTextDrag)
				{
					OnPropertyChanging("AllowTextDrag", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.AllowDrag = value;
					
					PerformLayout();

					OnPropertyChanged("AllowTextDrag", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool ShowAccelerator
		{
			get { return TextServices.ShowAccelerator; }
			set
			{
				if (value != ShowAccelerator)
				{
					OnPropertyChanging("ShowAccelerator", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.ShowAccelerator = value;
					
					PerformLayout();

					OnPropertyChanged("ShowAccelerator", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool AllowBeep
		{
			get { return TextServices.AllowBeep; }
			set
			{
				if (value != AllowBeep)
				{
					OnPropertyChanging("AllowBeep", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.AllowBeep = value;
					
					PerformLayout();

					OnPropertyChanged("AllowBeep", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);
				}
			}
		}


		[DefaultValue(true)]
		public bool HideSelection
		{
			get { return TextServices.HideSelection; }
			set
			{
				if (value != HideSelection)
				{
					OnPropertyChanging("HideSelection", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.HideSelection = value;
					
					PerformLayout();

					OnPropertyChanged("HideSelection", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}


		[DefaultValue(true)]
		public bool SaveSelection
		{
			get { return TextServices.SaveSelection; }
			set
			{
				if (value != SaveSelection)
				{
					OnPropertyChanging("SaveSelection", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.SaveSelection = value;
					
					PerformLayout();

					OnPropertyChanged("SaveSelection", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}


		[DefaultValue(true)]
		public bool UseCurrentBackground
		{
			get { return TextServices.UseCurrentBackground; }
			set
			{
				if (value != UseCurrentBackground)
				{
					OnPropertyChanging("UseCurrentBackground", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.UseCurrentBackground = value;
					
					PerformLayout();

					OnPropertyChanged("UseCurrentBackground", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue('*')]
		public char PasswordChar
		{
			get { return TextServices.PasswordChar; }
			set
			{
				if (value != PasswordChar)
				{
					OnPropertyChanging("PasswordChar", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.PasswordChar = value;
					
					PerformLayout();

					// Changing the mask character only repaints when password mode is on;
					// otherwise the character is not visible, so no invalidation is requested.
					OnPropertyChanged("PasswordChar", IsPassword ? ECanvasElementChangeOptions.ElementInvalidate : ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);
				}
			}
		}

		[DefaultValue(false)]
		public bool IsPassword
		{
			get { return TextServices.IsPassword; }
			set
			{
				if (value != IsPassword)
				{
					OnPropertyChanging("IsPassword", ECanvasElementChangeOptions.None,  ECanvasElementChangeType.Content);

					TextServices.IsPassword = value;
					
					PerformLayout();

					OnPropertyChanged("IsPassword", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Only releases the cached enhanced metafile handle and zeroes the field; nothing is
		/// rebuilt here. It runs on focus loss and size changes so a stale image is not kept.
		/// </summary>
		private void UpdateRichTextImageInternal()
		{
			if (m_hRichTextMetafile != IntPtr.Zero)
			{
				NativeMethods.DeleteEnhMetaFile(m_hRichTextMetafile);
				m_hRichTextMetafile = IntPtr.Zero;
			}
		}

		
		/// <summary>
		/// Hidden from the property grid and from both serializers because it is runtime state, not
		/// a stored property.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		protected TextServices TextServices
		{
			get
			{
				if (m_objTextServices == null)
				{
					// The host gets a back-reference to this shape, and every host callback relies
					// on that reference.
					m_objTextServices = TextServicesFactory.CreateTextServices(new TextBoxShapeTextHost(this));
					
					// The engine is seeded with the current Text only at creation; afterwards the
					// Text setter pushes new values itself.
					if (!string.IsNullOrEmpty(Text))
						m_objTextServices.Rtf = Text;
				}

				return m_objTextServices;
			}
		}

		/// <summary>
		/// Lets code check for an engine without the creating side effect of the TextServices
		/// getter.
		/// </summary>
		protected bool HasTextServices
		{
			get { return m_objTextServices != null; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		private TextBoxShapeTextHost Host
		{
			// Reading Host goes through TextServices, so it creates the engine if none exists yet.
			get { return (TextBoxShapeTextHost)TextServices.Host; }
		}

		public void ApplyChanges()
		{
			TextServices.ApplyChanges();
		}

		/// <summary>
		/// Pending engine changes are applied before the base layout runs, so the base sees the
		/// engine's updated state.
		/// </summary>
		protected override void	OnLayout(CanvasElementLayoutEventArgs e)
		{
			ApplyChanges();

			base.OnLayout (e);
		}

		/// <summary>
		/// Subscribes only once; later calls see a non-null field and return. GetRequiredUIManager
		/// is used, so a shape with no UI manager cannot attach here.
		/// </summary>
		private void AttachCultureManager()
		{
			if (m_objCultureManager == null)
			{
				var objUIManager = this.GetRequiredUIManager();
				m_objCultureManager = objUIManager.CultureManager;

				m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
			}
		}

		/// <summary>
		/// The formatted-text cache depends on culture, so it is dropped and the shape repaints to
		/// rebuild it.
		/// </summary>
		private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
		{
			ClearCachedFormattedText();
			
			this.Invalidate();
		}

		protected void	ClearCachedFormattedText()
		{
			m_strCachedFormattedText = null;
		}
		#endregion

		#region ITextBox Member

		/// <summary>
		/// Hides the base Designer with a narrower type; the explicit cast throws
		/// InvalidCastException if the base designer does not implement ITextBoxShapeDesigner.
		/// </summary>
		[Browsable(false)]
		public new ITextBoxShapeDesigner Designer
		{
			get { return (ITextBoxShapeDesigner)base.Designer; }
		}

		/// <summary>
		/// Reads the whole file as one string with StreamReader's default encoding handling. The
		/// result goes through the Text setter, so change notifications fire and an existing engine
		/// receives it as Rtf.
		/// </summary>
		public void LoadTextFromFile(string strFilename)
		{
			using (var objStream = File.OpenRead(strFilename))
			{
				using (var objReader = new StreamReader(objStream))
				{
					Text = objReader.ReadToEnd();
				}
			}
		}

		[Category("Appearance")]
		[Editor(typeof(AutoCompleteMultilineStringEditor), typeof(UITypeEditor))]
		public string Text
		{
			get { return m_strText; }
			// Equal strings are ignored, so setting the same text raises no notifications.
			// Assigning null also goes through this path and clears the cache.
			set
			{
				if (value != m_strText)
				{
					OnPropertyChanging("Text", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Content);

					m_strText = value;

					ClearCachedFormattedText();

					// The engine is only updated if it already exists; an engine created later
					// picks up this value in the TextServices getter.
					if (m_objTextServices != null)
						m_objTextServices.Rtf = value;

					OnPropertyChanged("Text", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		protected virtual bool ShouldFormatText
		{
			get { return true; }
		}

		/// <summary>
		/// Returns Text unchanged and caches it on first call, until Text changes or the culture
		/// changes. The culture argument is not used in this implementation.
		/// </summary>
		protected virtual string GetFormattedText(CultureInfo objCulture)
		{
			if (m_strCachedFormattedText == null)
			{
				string strText = this.Text;

				m_strCachedFormattedText = strText;
            }

			return m_strCachedFormattedText;
		}

		/***** Alignment *****/
		private ContentAlignment m_intTextAlignment = DefaultTextAlignment;

		[Category("Appearance")]
		[DisplayName("Text Alignment")]
		[DefaultValue(DefaultTextAlignment)]
		public ContentAlignment TextAlignment
		{
			get { return m_intTextAlignment; }
			set
			{
				if (value != m_intTextAlignment)
				{
					// Alignment and Padding only raise change notifications and invalidate; unlike
					// the engine flags they do not call PerformLayout.
					OnPropertyChanging("TextAlignment", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Content);

					m_intTextAlignment = value;

					OnPropertyChanged("TextAlignment", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}


		/***** Padding *****/
		private PaddingF m_objPadding = DefaultPadding;

		[Category("Appearance")]
		public PaddingF Padding
		{
			get { return m_objPadding; }
			set
			{
				if (value != m_objPadding)
				{
					OnPropertyChanging("Padding", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Content);

					m_objPadding = value;

					OnPropertyChanged("Padding", ECanvasElementChangeOptions.ElementInvalidate,  ECanvasElementChangeType.Content);
				}
			}
		}

		/// <summary>
		/// Padding is serialized only when it differs from the zero DefaultPadding.
		/// </summary>
		private bool ShouldSerializePadding()
		{
			return Padding != DefaultPadding;
		}

		/***** TextStyle *****/
		
		[Category("Appearance")]
		[DisplayName("Text Style")]
		[PropertyGridExpandedProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public virtual ShapeTextStyle TextStyle
		{
			// Created on first read and initialized between BeginInit and EndInit. EndInit sits in
			// a finally block, so the style leaves init mode even if a setter throws.
			get
			{
				if (m_objTextStyle == null)
				{
					m_objTextStyle = new ShapeTextStyle(this);

					m_objTextStyle.BeginInit();

					try
					{
						m_objTextStyle.DefaultFont = s_objDefaultTextFont;
						// The default font is the shared static Control.DefaultFont, so the style
						// is marked as not owning it.
						m_objTextStyle.OwnsDefaultFont = false;
					}
					finally
					{
						m_objTextStyle.EndInit();
					}

					// The style is registered with the site manager only after initialization has
					// finished.
					this.GetUISiteManager().InitializeObject(m_objTextStyle);
				}

				return m_objTextStyle;
			}
		}

		/// <summary>
		/// Reads the field, not the property, so checking for serialization never creates a style
		/// that was never used.
		/// </summary>
		private bool ShouldSerializeTextStyle()
		{
			return m_objTextStyle != null && m_objTextStyle.ShouldSerialize;
		}
		#endregion
		#region IRotatable Member

		/// <summary>
		/// Overridden only to add designer attributes; get and set pass straight to the base.
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[DefaultValue(DefaultRotation)]
		public override float Rotation
		{
			get { return base.Rotation; }
			set { base.Rotation = value; }
		}
		#endregion

		protected override void	OnBoundsChanged(CanvasElementBoundsChangedEventArgs e)
		{
			// Only size changes matter here: the engine is told its layout changed and the cached
			// metafile is dropped. Pure moves skip both steps.
			if ((e.BoundsChangedType & ECanvasElementBoundsChangedType.Size) == ECanvasElementBoundsChangedType.Size)
			{
				// Update the container size..
				if (m_objTextServices != null)
					m_objTextServices.OnLayoutChanged();
			
				UpdateRichTextImageInternal();
			}
			
			base.OnBoundsChanged (e);
		}

		/// <summary>
		/// Paints in three layers: fill, then text through the engine, then client area and border.
		/// The Paint view is pushed first so host callbacks during drawing use this page view, and
		/// the finally block always pops it.
		/// </summary>
		protected override void	OnPaint(ShapePaintEventArgs e)
		{
			ShapePageView objPageView = e.PageView;

			Host.PushView(objPageView, EPageViewState.Paint);

			try
			{
				var objGraphics = e.Graphics;
				var rcBounds = NormalizedBounds;

				// Zero-width or zero-height shapes draw nothing, not even fill or border, and do
				// not attach the culture manager.
				if (rcBounds.Width > 0 && rcBounds.Height > 0)
				{
					AttachCultureManager();

					// Try to draw the fill area only
					objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
					// Geometry draws in shape-local coordinates, so the graphics is shifted by the
					// bounds origin and shifted back afterwards. Example: bounds at (10, 20) gives
					// translate (-10, -20), draw, then translate (10, 20).
					Geometry.DrawFill(objGraphics, this.Fill);
					objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);

					RectangleF rcLayout;
					Matrix mxOldTransform;
					float fltScale;

					// When no layout is available the text is skipped, but client area and border
					// are still painted. The returned old transform is disposed by the using block
					// after being restored.
					if (TryGetLayoutAndOldTransform(objPageView, objGraphics, out rcLayout, out mxOldTransform, out fltScale))
					{
						using (mxOldTransform)
						{
							CanvasPage objPage = objPageView.Page;
							PaddingF objPadding = Padding;

							// Deflation runs only for positive padding; a layout that collapses to
							// zero or negative size after deflation skips the text.
							if (objPadding.IsPositive)
							{
								objPadding = Padding;
								RectangleUtility.DeflateF(ref rcLayout, ref objPadding);
							}

							// Now draw the text..
							if (rcLayout.Width > 0 && rcLayout.Height > 0)
							{
								RectangleF rcClip = this.RelativeNormalizedBounds;

								using (Region objOldClip = objGraphics.Clip)
								{
									// The text is clipped to the shape's bounds in parent-relative
									// coordinates; the original clip is captured first and
									// restored after drawing.
									objGraphics.IntersectClip(rcClip);

									// If the transform flips any axis we must apply a flipping transform here,
									// otherwise we will get inverted text.
									Matrix2D mxFlip = default(Matrix2D);

									// The flip correction is built from the shape's size. It is
									// applied only when it is not the identity, and the transform
									// it replaces is saved for restoring.
									SizeF szBounds = Size;
									mxFlip.Flip(ref szBounds, MatrixOrder.Prepend);

									Matrix mxRestore = null;
									if (!mxFlip.IsIdentity)
									{
										mxRestore = objGraphics.Transform;
										objGraphics.MultiplyTransform(ref mxFlip, MatrixOrder.Prepend);
									}

									EScaleUnit intPageUnit = objPage.Unit;

									try
									{
										// The page's scale unit is passed so the engine can map
										// the layout rectangle from page units.
										TextServices.TxDrawInScaleUnits(objGraphics, rcLayout, ref rcLayout, intPageUnit, TXTVIEW.TXTVIEW_ACTIVE);
									}
									catch (COMException)
									{
										// Some components may try to handle the draw opeation on other thread.
										// We cannot do anything about that..
									}

									// The pre-flip transform is put back before the clip is
									// restored, and its matrix is disposed because it came from
									// the Transform getter.
									if (mxRestore != null)
									{
										objGraphics.Transform = mxRestore;
										mxRestore.Dispose();
										mxRestore = null;
									}

									objGraphics.Clip = objOldClip;
								}
							}

							// Restores the transform that was current before the layout transform,
							// whether or not text was drawn.
							objGraphics.Transform = mxOldTransform;
						}
					}

					// Runs after the text so its output and the border appear above the text.
					PaintClientArea(e);

					// Now draw the border
					objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
					Geometry.DrawBorder(objGraphics);
					objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
				}
			}
			finally
			{
                // Always pops the view pushed at the top, even when drawing throws, so the host's
                // view stack stays balanced.
                Host.PopView(objPageView, EPageViewState.Paint);
			}
		}

		/// <summary>
		/// Starts from the page view's layout options; any non-zero rotation removes Snap before
		/// asking the page view for the layout rectangle, old transform and scale.
		/// </summary>
		protected bool TryGetLayoutAndOldTransform(CanvasPageView objPageView, Graphics objGraphics, out RectangleF rcOutLayout, out Matrix mxOutOldTransform, out float fltOutScale)
		{
			ECanvasElementLayoutOptions intLayout = objPageView.GetCanvasElementLayoutOptions();
			
			// If there is a rotation involved we cannot snap to pixel..
			if (this.Rotation != 0)
				intLayout &= ~ECanvasElementLayoutOptions.Snap;

			return objPageView.TryGetLayoutAndOldTransform(objGraphics, this, intLayout, out rcOutLayout, out mxOutOldTransform, out fltOutScale);
		}

		/// <summary>
		/// Converts the shape-local point to parent coordinates and hit-tests the geometry with
		/// zero tolerance.
		/// </summary>
		protected EGeometry2DHitTestOptions	HitTestClient(in PointF pntShapeLocationInScaleUnits)
		{
			var objParent = this.Parent;

			var pntLocation = CanvasElementUtility.ElementToParent(this, objParent, ETransformOptions.None, pntShapeLocationInScaleUnits);

			var intResult = Geometry.HitTest(ref pntLocation, 0);

			// A miss is reported as Path, so this method never returns None; callers treat every
			// point passed in as a hit.
			if (intResult == EGeometry2DHitTestOptions.None)
				return EGeometry2DHitTestOptions.Path;

			return intResult;
		}

		/// <summary>
		/// The mouse handlers push no view of their own, so host callbacks made during them use
		/// whatever view is on top of the stack, such as the one BeginEdit pushed on focus.
		/// </summary>
		protected override void	OnMouseDown(CanvasElementMouseEventArgs e)
		{
			var objPageView		= e.PageView;
			var objGraphics		= e.Graphics;
			var objDpiProvider	= new GraphicsDpiProvider(objGraphics);
			var pntLocation		= e.Location;
			var rcClientRectangle = ClientRectangle;

			// The event is forwarded while this shape holds mouse capture even if the pointer has
			// left the client rectangle, so drag-selection keeps working outside the shape.
			if (objPageView.HasMouseCapture(this) || rcClientRectangle.Contains(pntLocation))
			{
				// The page-unit location is converted to the engine's integer pixel coordinates
				// before building the WinForms mouse arguments.
				var pnt = Host.ShapeLocationToTextBox(objDpiProvider, pntLocation);

				TextServices.OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, pnt.X, pnt.Y, e.Delta));
				e.Handled = true;
			}

			base.OnMouseDown (e);
		}

		protected override void	OnMouseMove(CanvasElementMouseEventArgs e)
		{
			var objPageView		= e.PageView;
			var objGraphics		= e.Graphics;
			var objDpiProvider	= new GraphicsDpiProvider(objGraphics);
			var pntLocation		= e.Location;
			var rcClientRectangle = ClientRectangle;

			if (objPageView.HasMouseCapture(this) || rcClientRectangle.Contains(pntLocation))
			{
				var pnt = Host.ShapeLocationToTextBox(objDpiProvider, pntLocation);

				TextServices.OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, pnt.X, pnt.Y, e.Delta));
				e.Handled = true;
			}

			base.OnMouseMove (e);
		}

		protected override void	OnMouseUp(CanvasElementMouseEventArgs e)
		{
			var objPageView		= e.PageView;
			var objGraphics		= e.Graphics;
			var objDpiProvider	= new GraphicsDpiProvider(objGraphics);
			var pntLocation		= e.Location;
			var rcClientRectangle = ClientRectangle;

			if (objPageView.HasMouseCapture(this) || rcClientRectangle.Contains(pntLocation))
			{
				var pnt = Host.ShapeLocationToTextBox(objDpiProvider, pntLocation);

				TextServices.OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, pnt.X, pnt.Y, e.Delta));
				e.Handled = true;
			}

			base.OnMouseUp (e);
		}

		/// <summary>
		/// Capture loss is always forwarded, whether or not the pointer is inside the shape.
		/// </summary>
		protected override void	OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			TextServices.OnMouseCaptureReleased(e);
			
			base.OnMouseCaptureReleased (e);
		}

		/// <summary>
		/// Each drag handler pushes a view tagged with its own state, gives the engine
		/// WinForms-style arguments built from the screen location, and pops the view in finally.
		/// </summary>
		protected override void	OnDragEnter(DropTargetElementDragEventArgs e)
		{
			var objPageView = (ShapePageView)e.PageView;

			Host.PushView(objPageView, EPageViewState.DragEnter);

			try
			{
				var objArgs = new DragEventArgs(e.Data, (int)e.KeyState, e.ScreenLocation.X, e.ScreenLocation.Y, e.AllowedEffect, e.Effect);
            
				TextServices.OnDragEnter(objArgs);
				
				// The engine decides the drop effect; it is copied back so the canvas shows the
				// engine's answer.
				e.Effect = objArgs.Effect;
				e.Handled = true;

				base.OnDragEnter(e);
			}
			finally
			{
				Host.PopView(objPageView, EPageViewState.DragEnter);
			}
		}

		protected override void	OnDragLeave(DropTargetElementEventArgs e)
		{
			var objPageView = (ShapePageView)e.PageView;
			
			Host.PushView(objPageView, EPageViewState.DragLeave);

			try
			{
				TextServices.OnDragLeave(e);

				base.OnDragLeave(e);
			}
			finally
			{
				Host.PopView(objPageView, EPageViewState.DragLeave);
			}
		}

		protected override void	OnDragDrop(DropTargetElementDragEventArgs e)
		{
			var objPageView = (ShapePageView)e.PageView;

			Host.PushView(objPageView, EPageViewState.DragDrop);
			
			try
			{
				var objArgs = new DragEventArgs(e.Data, (int)e.KeyState, e.ScreenLocation.X, e.ScreenLocation.Y, e.AllowedEffect, e.Effect);
            
				TextServices.OnDragDrop(objArgs);
				
				e.Effect = objArgs.Effect;
				e.Handled = true;

				base.OnDragDrop(e);
			}
			finally
			{
				Host.PopView(objPageView, EPageViewState.DragDrop);
			}
		}

		protected override void	OnDragOver(DropTargetElementDragEventArgs e)
		{
			var objPageView = (ShapePageView)e.PageView;

			Host.PushView(objPageView, EPageViewState.DragOver);

			try
			{
				var objArgs = new DragEventArgs(e.Data, (int)e.KeyState, e.ScreenLocation.X, e.ScreenLocation.Y, e.AllowedEffect, e.Effect);
            
				TextServices.OnDragOver(objArgs);
				
				e.Effect = objArgs.Effect;
				e.Handled = true;

				base.OnDragOver(e);
			}
			finally
			{
				Host.PopView(objPageView, EPageViewState.DragOver);
			}
		}

		/// <summary>
		/// Inside the client rectangle the engine is asked for a cursor and Host.Cursor, which
		/// TxSetCursor sets, is returned. Outside it the base cursor applies.
		/// </summary>
		public override Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
		{
			RectangleF rcClientRectangle = ClientRectangle;

			if (rcClientRectangle.Contains(pntShapeLocation))
			{
				Host.PushView(objPageView, EPageViewState.GetCursor);

				try
				{
					var objDpiProvider = new GraphicsDpiProvider(objGraphics);

					Point pntTextBoxLocation = Host.ShapeLocationToTextBox(objDpiProvider, pntShapeLocation);

					TextServices.OnTxSetCursor(ref pntTextBoxLocation, false);

					return Host.Cursor;
				}
				finally
				{
					Host.PopView(objPageView, EPageViewState.GetCursor);
				}
			}
			else
				return base.GetCursor(objPageView, objGraphics, pntShapeLocation);
		}
		#region TextBoxShapeTextHost

		/// <summary>
		/// Tags each stacked view with the operation that pushed it.
		/// </summary>
		private enum EPageViewState : byte
		{
			None,

			Paint,
			BeginEdit,
			GetCursor,
			DragEnter,
			DragDrop,
			DragOver,
			DragLeave
		}

		/// <summary>
		/// Immutable pair of a page view and the state that pushed it; these are the entries of the
		/// host's view stack.
		/// </summary>
		private class PageViewtate
		{
			public PageViewtate(ShapePageView objPageView, EPageViewState intState)
			{
				this.PageView = objPageView;
				this.State = intState;
			}

			public ShapePageView PageView { get; private set; }

			public EPageViewState State { get; private set; }
		}

		/// <summary>
		/// A timer that carries the engine's timer id, so the shared tick handler can tell the
		/// engine which timer fired.
		/// </summary>
		private class TxTimer : SafeTimer
		{
			private uint m_intTimerId;

			public TxTimer()
			{
				
			}

			public TxTimer(IContainer objContainer) : base(objContainer)
			{
				
			}

			public uint TimerId
			{
				get { return m_intTimerId; }
				set { m_intTimerId = value; }
			}
		}

		/// <summary>
		/// Adapts the engine's host callbacks to the canvas. The top entry of the view stack
		/// supplies the control for window handle, graphics, synchronization, capture and timers.
		/// </summary>
		private class TextBoxShapeTextHost : TextHost
		{
			private TextBoxShape m_objOwner;
			/// <summary>
			/// Engine timers keyed by id; created on the first TxSetTimer.
			/// </summary>
			private Dictionary<uint, TxTimer> m_objTimers;
			/// <summary>
			/// Last cursor stored by TxSetCursor and read by the shape's GetCursor.
			/// </summary>
			private Cursor m_objCursor;
			/// <summary>
			/// True between BeginEdit and EndEdit; EndEdit uses it so that only an edit that
			/// actually started pops its view.
			/// </summary>
			private bool m_bIsEditing;
			/// <summary>
			/// Created lazily by PushView. Peeking requires a non-empty stack, so callbacks that
			/// peek must run inside a PushView/PopView pair.
			/// </summary>
			private Stack<PageViewtate> m_objPageViews;

			public override bool TxIsDoubleClickPending()
			{
				throw new NotImplementedException();
			}

			
			/// <summary>
			/// Returns the canvas control's window handle when the top view's control is a
			/// CanvasControl.
			/// </summary>
			public override int TxGetWindow(out IntPtr pOutWnd)
			{
				var objPageView = PeekViewInternal();

				var objCanvasControl = objPageView.CanvasControl as CanvasControl;
				if (objCanvasControl != null)
				{
					pOutWnd = objCanvasControl.Handle;
					return NativeMethods.S_OK;
				}
				
				pOutWnd = default(IntPtr);
				// When the control is some other type the handle is zero, yet the result is still
				// S_OK.
				return NativeMethods.S_OK;
			}
			

			
			public override int TxSetForegroundWindow()
			{

				return NativeMethods.S_OK;
			}
			

			
			public override IntPtr TxGetPalette()
			{
				throw new NotImplementedException();
			}

			
			public override int TxGetEastAsianFlags(out int pFlags)
			{
				throw new NotImplementedException();
			}

			
			public override void TxFreeTextServicesNotification()
			{
				
			}
			

			public override int TxGetEditStyle(uint dwItem, out TXES pdwData)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Reports no window style bits at all.
			/// </summary>
			public override int TxGetWindowStyles(out uint pdwStyle, out uint pdwExStyle)
			{
				pdwStyle	= default(uint);
				pdwExStyle	= default(uint);

				return NativeMethods.S_OK;
			}

			/// <summary>
			/// The engine's marshalling target is the canvas control's InvokeManager; a view
			/// without a CanvasControl raises NotSupportedException.
			/// </summary>
			protected override ISynchronizeInvoke GetSynchronizationObject()
			{
				var objPageView = PeekViewInternal();

				var objCanvasControl = objPageView.CanvasControl as CanvasControl;
				if (objCanvasControl != null)
				{
					return objCanvasControl.InvokeManager;
				}
				
				throw new NotSupportedException();
			}

			/// <summary>
			/// Uses the top view's canvas control when a view is pushed; with no view, or with a
			/// control of another type, falls back to desktop graphics.
			/// </summary>
			protected override Graphics CreateGraphics()
			{
				if (HasViewsInternal)
				{
					var objPageView = PeekViewInternal();

					var objCanvasControl = objPageView.CanvasControl as CanvasControl;
					if (objCanvasControl != null)
					{
						return objCanvasControl.CreateGraphics();
					}
				}

				// This fallback lets the engine measure before any view has been pushed.
				return DesktopUtility.GetDesktopGraphics();
			}

			/// <summary>
			/// After the base setup, the graphics gets the text-box-to-client transform and is
			/// clipped to the shape's client area. If the transform cannot be built, both steps are
			/// skipped.
			/// </summary>
			protected override void InitializeGraphics(Graphics objGraphics)
			{
				base.InitializeGraphics(objGraphics);

				var objDpiProvider	= new GraphicsDpiProvider(objGraphics);
			
				Matrix2D mxTransform;

				// Building this transform peeks at the view stack, so a view must already be
				// pushed at this point.
				if (TryGetTextBoxToClientTransformInternal(objDpiProvider, out mxTransform))
				{
					using (Matrix mxGraphicsTransform = mxTransform.CreateMatrix())
					{
						objGraphics.Transform = mxGraphicsTransform;
					}
				
					// The clip is applied after the transform is set, so it is taken in the
					// engine's pixel space.
					var rcClip = (RectangleF)GetClientRectangleInPixels(new GraphicsDpiProvider(objGraphics));	
					objGraphics.IntersectClip(rcClip);
				}
			}

			/// <summary>
			/// Builds the text-box pixel to shape page-unit transform: the identity, scaled by the
			/// pixel-to-page-unit ratio, with a flip over the shape's size appended. Example: with
			/// a ratio of 1/96, the pixel point (96, 48) scales to (1, 0.5) before the flip.
			/// </summary>
			private bool TryGetTextBoxToShapeTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				var objOwner = this.Owner;

				mxOutTransform = Matrix2D.Identity;
			
				var objPage = objOwner.GetPage();

				if (objPage != null)
				{
					SizeF szDpi;

					// If no conversion ratio is available the scale step is skipped, and the
					// transform still gets the flip.
					if (ScaleUnitUtility.TryGetConversionRatio(objDpiProvider, EScaleUnit.Pixel, objPage.Unit, out szDpi))
					{
						mxOutTransform.ScaleAppend(ref szDpi);
					}
					
					var rcBounds = objOwner.Bounds;
					var szBounds = rcBounds.Size;

					mxOutTransform.Flip(ref szBounds, MatrixOrder.Append);
				
					return true;
				}
			
				// A shape that is not on a page has no unit to convert to, so the result is
				// failure with a default matrix.
				mxOutTransform = default(Matrix2D);
				return false;
			}

			/// <summary>
			/// Inverse of the text-box-to-shape transform; it fails in the same cases.
			/// </summary>
			private bool TryGetShapeToTextBoxTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				if (TryGetTextBoxToShapeTransformInternal(objDpiProvider, out mxOutTransform))
				{
					mxOutTransform.Invert();
					return true;
				}

				return false;
			}

			/// <summary>
			/// Extends text-box-to-shape with the shape-to-client transform of the top view's
			/// control; fails if either step fails.
			/// </summary>
			private bool TryGetTextBoxToClientTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				if (TryGetTextBoxToShapeTransformInternal(objDpiProvider, out mxOutTransform))
				{
					var objPageView = PeekViewInternal();
					var objCanvasControl = objPageView.CanvasControl;

					var objOwner = this.Owner;

					Matrix2D mxShapeToClientTransform;
				
					if (CanvasUtility.TryGetElementToClientTransform(objCanvasControl, objOwner, objDpiProvider, ETransformOptions.None, out mxShapeToClientTransform))
					{
						mxOutTransform.MultiplyAppend(ref mxShapeToClientTransform);

						return true;
					}
				}

				mxOutTransform = default(Matrix2D);
				return false;
			}

			/// <summary>
			/// Inverse of text-box-to-client.
			/// </summary>
			private bool TryGetClientToTextBoxTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				if (TryGetTextBoxToClientTransformInternal(objDpiProvider, out mxOutTransform))
				{
					mxOutTransform.Invert();
					return true;
				}
			
				mxOutTransform = default(Matrix2D);
				return false;
			}

			/// <summary>
			/// Like the client version, but appends the shape-to-screen transform, which only a
			/// CanvasControl supplies.
			/// </summary>
			private bool TryGetTextBoxToScreenTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				if (TryGetTextBoxToShapeTransformInternal(objDpiProvider, out mxOutTransform))
				{
					var objPageView = PeekViewInternal();
					var objCanvasControl = objPageView.CanvasControl as CanvasControl ;

					var objOwner = this.Owner;
				
					Matrix2D mxShapeToScreenTrans;

					if (objCanvasControl != null &&
						objCanvasControl.TryGetElementToScreenTransform(objOwner, objDpiProvider, ETransformOptions.None, out mxShapeToScreenTrans))
					{
						mxOutTransform.MultiplyAppend(ref mxShapeToScreenTrans);
					
						return true;
					}
				}
			
				mxOutTransform = default(Matrix2D);
				return false;
			}

			/// <summary>
			/// Inverse of text-box-to-screen; ScreenToClient uses it.
			/// </summary>
			private bool TryGetScreenToTextBoxTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
			{
				if (TryGetTextBoxToScreenTransformInternal(objDpiProvider, out mxOutTransform))
				{
					mxOutTransform.Invert();

					return true;
				}

				mxOutTransform = default(Matrix2D);
				return false;
			}
		

			/// <summary>
			/// The update rectangle and erase flag are ignored; the whole shape is invalidated.
			/// </summary>
			protected override void InvalidateInPixels(in Rectangle rcUpdate, bool bShouldEraseBackground)
			{
				Owner.Invalidate();
			}

			/// <summary>
			/// Without a pushed view there is no control to ask, so screen DPI is used.
			/// </summary>
			protected override IDpiProvider GetDpiProvider()
			{
				if (!HasViewsInternal)
					return new ScreenDpiProvider();

				return base.GetDpiProvider();
			}

			/// <summary>
			/// Converts the owner's client rectangle from page units to pixels and rounds it. A
			/// shape with no page yields an empty rectangle.
			/// </summary>
			public override Rectangle GetClientRectangleInPixels(IDpiProvider objDpiProvider)
			{
				var objOwner	= this.Owner;
				var rcPage		= objOwner.ClientRectangle;

				RectangleF rcClient = default(RectangleF);

				ShapePage objPage = objOwner.GetPage();
				if (objPage != null)
				{
					var intPageUnit = objPage.Unit;
					rcClient = ScaleUnitUtility.Convert(rcPage, intPageUnit, EScaleUnit.Pixel, objDpiProvider);
				}

				return Rectangle.Round(rcClient);
			}

			/// <summary>
			/// Converts the client rectangle to HIMETRIC, so it fails with E_FAIL and a zero extent
			/// when the shape has no page.
			/// </summary>
			public override int TxGetExtentInHimetric(out NativeMethods.SIZE lpOutExtent)
			{
				// Must return the current size of the text as it appears on the page.
				var objOwner = this.Owner;
				var rcPage = objOwner.ClientRectangle;

				var objPage = objOwner.GetPage();

				if (objPage != null)
				{
					EScaleUnit intPageUnit = objPage.Unit;

					var rcHimetric = ScaleUnitUtility.Convert(rcPage, intPageUnit, EScaleUnit.Himetric, this);

					// Rounds up so the reported extent is never smaller than the shape. Example:
					// 2540.2 by 1270.0 becomes 2541 by 1270.
					lpOutExtent = new NativeMethods.SIZE((int)Math.Ceiling(rcHimetric.Width), (int)Math.Ceiling(rcHimetric.Height));

					return NativeMethods.S_OK;
				}

				lpOutExtent = default(NativeMethods.SIZE);
				return NativeMethods.E_FAIL;
			}

			/// <summary>
			/// Despite the name, it maps a screen point into the engine's text-box pixel space. It
			/// creates and disposes a graphics only to get DPI.
			/// </summary>
			public override Point ScreenToClient(in Point pntScreenLocation)
			{
				using (var objGraphics = CreateGraphics())
				{
					var objDpiProvider	= new GraphicsDpiProvider(objGraphics);

					Matrix2D mxTransform;

					if (TryGetScreenToTextBoxTransformInternal(objDpiProvider, out mxTransform))
					{
						PointF pntResult = mxTransform.TransformPointF(pntScreenLocation);

						// The int casts truncate toward zero: (12.9, -3.7) becomes (12, -3).
						return new Point((int)pntResult.X, (int)pntResult.Y);
					}
				}

				// Reached when no screen transform exists, for example with no page or no
				// CanvasControl.
				throw new NotSupportedException();
			}

			public override Point ClientToScreen(in Point pntClientLocation)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Capture is taken or released on the top view, on behalf of the owning shape.
			/// </summary>
			protected override bool TxSetCaptureCore(bool fCapture)
			{
				var objPageView = PeekViewInternal();

				return objPageView.SetMouseCapture(Owner, fCapture);
			}

			public override void TxSetFocus()
			{
				var objOwner = this.Owner;

				VisualElementUtility.Focus(objOwner);
			}

			/// <summary>
			/// Timers are created once per id and reused. A second call with an existing id
			/// restarts the existing timer and keeps the interval it was first given.
			/// </summary>
			public override bool TxSetTimer(uint idTimer, uint uTimeout)
			{
				if (m_objTimers == null)
					m_objTimers = new Dictionary<uint, TxTimer>();

				TxTimer objCaretTimer;

				if (!m_objTimers.TryGetValue(idTimer, out objCaretTimer))
				{
					var objPageView = PeekViewInternal();
					// The hard cast means the first TxSetTimer for an id needs a view whose
					// control is a CanvasControl; otherwise it throws.
					var objCanvasControl = (CanvasControl)objPageView.CanvasControl;

					// Ticks are marshalled through the control's InvokeManager, so the engine's
					// OnTimer runs through the same synchronization object
					// GetSynchronizationObject returns.
					objCaretTimer = new TxTimer
					{
						IntervalInMilliseconds = uTimeout,
						AutoReset = true,
						TimerId = idTimer,
						SynchronizingObject = objCanvasControl.InvokeManager
					};

					objCaretTimer.Tick += TxTimer_Tick;

					m_objTimers.Add(idTimer, objCaretTimer);
				}

				objCaretTimer.Start();
				return true;
			}

			/// <summary>
			/// Reads the id carried by the firing timer and passes it to the owner's engine.
			/// </summary>
			private void TxTimer_Tick(object sender, SafeTimerTickEventArgs e)
			{
				var objTimer	= (TxTimer)sender;
				var objOwner	= Owner;

				objOwner.TextServices.OnTimer(objTimer.TimerId);
			}

			/// <summary>
			/// Stops, unsubscribes, disposes and removes the timer. An unknown id or an empty table
			/// does nothing.
			/// </summary>
			public override void TxKillTimer(uint idTimer)
			{
				TxTimer objCaretTimer;

				if (m_objTimers != null && m_objTimers.TryGetValue(idTimer, out objCaretTimer))
				{
					objCaretTimer.Stop();
					objCaretTimer.Tick -= TxTimer_Tick;
					objCaretTimer.Dispose();
					m_objTimers.Remove(idTimer);
				}
			}

			/// <summary>
			/// Returns the previous cursor so the caller can restore it. Text and link types are
			/// mapped to standard cursors, and any other type uses the cursor the engine supplied.
			/// </summary>
			protected override Cursor TxSetCursor(Cursor objCursor, ECursorType intCursorType)
			{
				Cursor objOldCursor = null;

				switch (intCursorType)
				{
					case ECursorType.TEXT:
						objOldCursor = Cursor;
						Cursor = Cursors.IBeam;
						break;

					case ECursorType.LINK:
						objOldCursor = Cursor;
						Cursor = Cursors.Hand;
						break;

					default:
						objOldCursor = Cursor;
						Cursor = objCursor;
						break;
				}

				return objOldCursor;
			}

			/// <summary>
			/// Reports no inset, as a null padding with S_OK.
			/// </summary>
			public override int TxGetViewInsetInHimetric(out ScaleUnitPaddingF objOutPadding)
			{
				objOutPadding = null;
				return NativeMethods.S_OK;
			}
			

			public TextBoxShapeTextHost(TextBoxShape objOwner)
			{
				this.m_objOwner = objOwner;
			}

			protected TextBoxShape	Owner
			{
				get { return m_objOwner; }
			}

			public Cursor Cursor
			{
				get { return m_objCursor; }
				set { m_objCursor = value; }
			}

			/// <summary>
			/// Shape-local page-unit point to integer engine pixels, truncating the same way
			/// ScreenToClient does; a shape with no page maps every point to (0, 0).
			/// </summary>
			public Point ShapeLocationToTextBox(IDpiProvider objDpiProvider, PointF pntShapeLocationInScaleUnits)
			{
				Matrix2D mxTransform;

				if (TryGetShapeToTextBoxTransformInternal(objDpiProvider, out mxTransform))
				{
					PointF pnt = mxTransform.TransformPointF(pntShapeLocationInScaleUnits);					
					return new Point((int)pnt.X, (int)pnt.Y);
				}
				
				return Point.Empty;
			}

			/// <summary>
			/// Each push records the view and the reason; the stack is created on first use.
			/// </summary>
			public void PushView(ShapePageView objPageView, EPageViewState intState)
			{
				if (m_objPageViews == null)
					m_objPageViews = new Stack<PageViewtate>();
			
				m_objPageViews.Push(new PageViewtate(objPageView, intState));
			}

			/// <summary>
			/// Pops whatever entry is on top, so pushes and pops must nest in strict order.
			/// </summary>
			public void PopView(ShapePageView objPageView, EPageViewState intState)
			{
				m_objPageViews.Pop();
			}

			private ShapePageView PeekViewInternal()
			{
				PeekViewInternal(out var objPageView, out _);
				return objPageView;
			}

			/// <summary>
			/// Peek throws when no view has been pushed, which is why callbacks that use it require
			/// an active PushView.
			/// </summary>
			private void PeekViewInternal(out ShapePageView objOutPageView, out EPageViewState intOutState)
			{
				PageViewtate objState = m_objPageViews.Peek();

				objOutPageView = objState.PageView;
				intOutState = objState.State;
			}

			/// <summary>
			/// CreateGraphics and GetDpiProvider check this before falling back to desktop or
			/// screen values.
			/// </summary>
			private bool HasViewsInternal
			{
				get { return m_objPageViews != null && m_objPageViews.Count > 0; }
			}

			public bool IsEditing
			{
				get { return m_bIsEditing; }
			}

			/// <summary>
			/// The editing view stays on the stack between focus gain and focus loss, so mouse and
			/// key callbacks in between have a view.
			/// </summary>
			public void BeginEdit(ShapePageView objPageView)
			{
				PushView(objPageView, EPageViewState.BeginEdit);

				m_bIsEditing = true;
			}

			public void EndEdit(ShapePageView objPageView)
			{
				// The IsEditing check keeps a stray EndEdit from popping a view some other
				// operation pushed.
				if (IsEditing)
				{
					PopView(objPageView, EPageViewState.BeginEdit);
					m_bIsEditing = false;
				}
			}

			

			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
					{
						// References are dropped here. Timers still in the dictionary are
						// stopped and disposed before the dictionary is released.
						if (m_objPageViews != null)
							m_objPageViews = null;

						if (m_objTimers != null)
						{
							foreach (var objTimer in m_objTimers.Values)
							{
								objTimer.Stop();
								objTimer.Tick -= TxTimer_Tick;
								objTimer.Dispose();
							}

							m_objTimers = null;
						}

						m_objCursor = null;
						m_objOwner = null;
					}
				}
				
				base.Dispose(bIsDisposing);
			}
		}
		#endregion

		
		#region Metafile API..

		/// <summary>
		/// Native handle of an enhanced metafile; zero means none. Each place that releases it
		/// deletes it and then resets it to zero.
		/// </summary>
		private IntPtr m_hRichTextMetafile = IntPtr.Zero;
		#endregion

		
		#region ICanvasElement Member

		/// <summary>
		/// The explicit interface member forwards to the class's own IsInside.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}
		
		/// <summary>
		/// The interface event adds and removes handlers on the inherited ParentAdded event.
		/// </summary>
		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add { ParentAdded += value; }
			remove { ParentAdded -= value; }
		}
		#endregion
	}
}
