/*
 * Holds the font and fore colour used to draw a shape's text, each paired with a default that the
 * serialization checks compare against. Setting a default also sets the current value through its
 * property, so change notifications run and the current value is replaced. The reflected
 * ShouldSerialize methods write a value only when it differs from its default. Dispose releases
 * fonts according to which one is shared with the default and whether the default is owned.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.ComponentModel;
using Privivan.Drawing.Design;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
	[UIObjectName(typeof(ShapeTextStyle), "DisplayName")]
	[UIObjectName(typeof(ShapeTextStyle), "DisplayNamePlural", Plural=true)]
	[System.ComponentModel.TypeConverterAttribute(typeof(ShapeTextStyleConverter))]
	public class ShapeTextStyle : ShapeStyle
	{
		/// <summary>
		/// Current font; null makes the Font getter fall back to Control.DefaultFont.
		/// </summary>
		private Font	m_objFont;
		private Font	m_objDefaultFont;
		/// <summary>
		/// Read only by Dispose, to decide whether the default font is disposed.
		/// </summary>
		private bool	m_bOwnsDefaultFont;
		
		/// <summary>
		/// Both colours start black, so a fresh style has no colour to serialize.
		/// </summary>
		private Color	m_intForeColor         = Color.Black;
		private Color	m_intDefaultForeColor  = Color.Black;
		
		protected ShapeTextStyle()
		{
		}

		public ShapeTextStyle( IShape objOwner ) : base( objOwner )
		{
		}
		
		[Category("Appearance")]
		[TypeConverter(typeof(NotExpandableFontConverter))]
		[PropertyOrder(2)]
		public virtual Font Font
		{
			get
			{
				return this.m_objFont ?? Control.DefaultFont;
			}
			
			set
			{
				// Compared by reference, so a new but equal Font instance still raises change
				// events and a layout pass.
				if (!ReferenceEquals( this.m_objFont, value ))
				{
					OnPropertyChanging( "Font", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed );
					
					// Do not dispose the old font, as it might be shared by multiple shapes until
					// after the Font change event occured (PropertyGridViewItem relies on that for undo playback)
					//
					this.m_objFont = value;

					PerformLayout();
					
					OnPropertyChanged( "Font", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed );
				}
			}
		}
		
		// [DON'T REMOVE!  The next function is evaluated by reflection!!!]
		//
		private bool ShouldSerializeFont()
		{
			// Font is written only when it was set explicitly, is not the default instance and is
			// not a system font, so a system font set here is not persisted.
			if (this.m_objFont == null)
			{
				return false;
			}
			if (ReferenceEquals( this.m_objDefaultFont, this.m_objFont ))
			{
				return false;
			}
			if (FontUtility.IsSystemFont( this.m_objFont ))
			{
				return false;
			}
			return true;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public Font DefaultFont
		{
			get
			{
				return this.m_objDefaultFont;
			}
			set
			{
				// Setting a default also assigns Font and replaces any custom font. If Font was A
				// and DefaultFont is set to B, both fields hold B, and Dispose then treats B as
				// the default rather than the current font.
				if (!ReferenceEquals( this.m_objDefaultFont, value ))
				{
					this.m_objDefaultFont = value;
					this.Font             = value;
				}
			}
		}
		
		// [DON'T REMOVE!  The next function is evaluated by reflection!!!]
		//
		private bool ShouldSerializeDefaultFont()
		{
			// The default font is never written; only a Font that differs from it is.
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public bool OwnsDefaultFont
		{
			get
			{
				return this.m_bOwnsDefaultFont;
			}
			
			set
			{
				this.m_bOwnsDefaultFont = value;
			}
		}
		
		[DisplayName("Fore Color")]
		[Category("Appearance")]
		[PropertyOrder(0)]
		public Color ForeColor
		{
			get
			{
				return this.m_intForeColor;
			}
			
			set
			{
				// Color equality also compares the name and known-colour state, so setting an
				// ARGB-built black over Color.Black still counts as a change.
				if (value != this.m_intForeColor)
				{
					OnPropertyChanging( "ForeColor", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed );

					this.m_intForeColor = value;
					
					OnPropertyChanged( "ForeColor", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed );
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public Color DefaultForeColor
		{
			get
			{
				return this.m_intDefaultForeColor;
			}
			
			set
			{
				if (value != this.m_intDefaultForeColor)
				{
					this.m_intDefaultForeColor = value;
					
					// As with DefaultFont, assigning a default overwrites the current colour and
					// raises its change events.
					this.ForeColor = value;
				}
			}
		}
		
		// [DON'T REMOVE!  The next function is evaluated by reflection!!!]
		//
		private bool ShouldSerializeForeColor()
		{
			// A colour equal to the default is left out even if it was set explicitly.
			return (this.ForeColor != this.DefaultForeColor);
		}
		
		[Browsable(false)]
		public virtual bool ShouldSerialize
		{
			get
			{
				// True when either the font or the colour would be written; derived styles can
				// override this.
				return (this.ShouldSerializeFont() || this.ShouldSerializeForeColor());
			}
		}

		protected override void
		Dispose( bool bIsDisposing )
		{
			// The font cleanup runs at most once, while base.Dispose is still called every time.
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (this.m_objFont != null)
					{
						// The current font is disposed unless it is a system font or the same
						// instance as the default. After DefaultFont = B, both fields hold B, so
						// only the ownership check below can dispose it.
						if (!FontUtility.IsSystemFont( this.m_objFont ) && !ReferenceEquals( this.m_objFont, this.m_objDefaultFont ))
						{
							this.m_objFont.Dispose();
						}
						this.m_objFont = null;
					}
					
					if (this.m_objDefaultFont != null)
					{
						// The default font is disposed only when OwnsDefaultFont is true and it is
						// not a system font.
						if (!FontUtility.IsSystemFont( this.m_objDefaultFont ) && this.m_bOwnsDefaultFont)
						{
							this.m_objDefaultFont.Dispose();
						}
						
						this.m_objDefaultFont = null;
					}
				}
			}
			
			base.Dispose( bIsDisposing );
		}
	}
}
