using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The look of a shape's header band (of a swim lane, or of a table's rows and columns): where
	/// it lies, whether it shows, its fill, font, text colour and padding, and how thick it gets
	/// for a text.
	/// </summary>
	public abstract class ShapeHeaderStyle : ShapeStyle
	{
		public const bool DefaultVisible = true;
		public const EShapeHeaderAlignment DefaultAlignment = EShapeHeaderAlignment.Top;

		private bool m_bVisible = DefaultVisible;
		private EShapeHeaderAlignment m_intAlignment = DefaultAlignment;
		private Brush2D m_objFill;
		private Font m_objFont;
		private Color m_clrForeColor = Color.Black;
		private PaddingF m_objPadding;

		protected ShapeHeaderStyle()
		{
		}

		protected ShapeHeaderStyle(IShape objOwner)
			: base(objOwner)
		{
		}

		#region Properties
		[Category("Appearance")]
		[DefaultValue(DefaultVisible)]
		public bool Visible
		{
			get { return m_bVisible; }
			set
			{
				if (value != m_bVisible)
				{
					this.OnPropertyChanging("Visible", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
					m_bVisible = value;
					this.PerformLayout();
					this.OnPropertyChanged("Visible", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
				}
			}
		}

		[Category("Layout")]
		[DefaultValue(DefaultAlignment)]
		public EShapeHeaderAlignment Alignment
		{
			get { return m_intAlignment; }
			set
			{
				if (value != m_intAlignment)
				{
					this.OnPropertyChanging("Alignment", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
					m_intAlignment = value;
					this.PerformLayout();
					this.OnPropertyChanged("Alignment", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
				}
			}
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		public Brush2D Fill
		{
			get { return m_objFill; }
			set
			{
				if (ReferenceEquals(value, m_objFill) == false)
				{
					this.OnPropertyChanging("Fill", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Apperance);
					m_objFill = value;
					this.OnPropertyChanged("Fill", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Apperance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the font; the control font when none is set.
		/// </summary>
		[Category("Appearance")]
		public Font Font
		{
			get { return m_objFont ?? Control.DefaultFont; }
			set
			{
				if (ReferenceEquals(value, m_objFont) == false)
				{
					this.OnPropertyChanging("Font", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
					m_objFont = value;
					this.PerformLayout();
					this.OnPropertyChanged("Font", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
				}
			}
		}

		private bool ShouldSerializeFont()
		{
			return m_objFont != null;
		}

		[Category("Appearance")]
		public Color ForeColor
		{
			get { return m_clrForeColor; }
			set
			{
				if (value != m_clrForeColor)
				{
					this.OnPropertyChanging("ForeColor", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Apperance);
					m_clrForeColor = value;
					this.OnPropertyChanged("ForeColor", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Apperance);
				}
			}
		}

		[Category("Layout")]
		public PaddingF Padding
		{
			get { return m_objPadding; }
			set
			{
				if (value != m_objPadding)
				{
					this.OnPropertyChanging("Padding", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
					m_objPadding = value;
					this.PerformLayout();
					this.OnPropertyChanged("Padding", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
				}
			}
		}
		#endregion

		#region Text
		/// <summary>
		/// Creates the format of the header text: centred, one line per row; a left or right
		/// header writes its text vertically. The caller disposes it.
		/// </summary>
		public virtual StringFormat CreateTextFormat()
		{
			StringFormat objFormat = new StringFormat();
			objFormat.Alignment = StringAlignment.Center;
			objFormat.LineAlignment = StringAlignment.Center;
			objFormat.Trimming = StringTrimming.EllipsisCharacter;
			if (m_intAlignment == EShapeHeaderAlignment.Left || m_intAlignment == EShapeHeaderAlignment.Right)
				objFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
			return objFormat;
		}

		/// <summary>
		/// Gets the thickness of the header band, in page units: the height of the text laid out
		/// along the side the header lies on, plus the padding across it and the border's pen
		/// width. A hidden header, or one without alignment, takes no room.
		/// </summary>
		public float Measure(CanvasPageView objPageView, Graphics objGraphics, bool bVisible, EShapeHeaderAlignment intAlignment,
			RectangleBorder2D objBorder, SizeF szClient, StringFormat objFormat, string strText)
		{
			if (bVisible == false || intAlignment == EShapeHeaderAlignment.None)
				return 0f;

			bool bIsHorizontal = intAlignment == EShapeHeaderAlignment.Top || intAlignment == EShapeHeaderAlignment.Bottom;
			PaddingF objPadding = this.Padding;
			float fltAlong = bIsHorizontal ? szClient.Width - objPadding.Horizontal : szClient.Height - objPadding.Vertical;
			if (fltAlong <= 0f)
				return 0f;

			// An empty header still keeps the height of one line of its font.
			string strMeasure = string.IsNullOrEmpty(strText) ? " " : strText;
			SizeF szLayout = bIsHorizontal ? new SizeF(fltAlong, float.MaxValue) : new SizeF(float.MaxValue, fltAlong);
			SizeF szText = objPageView.Page.MeasureStringInScaleUnits(objGraphics, strMeasure, this.Font, in szLayout, objFormat);

			float fltAcross = bIsHorizontal ? szText.Height + objPadding.Vertical : szText.Width + objPadding.Horizontal;
			if (objBorder != null)
				fltAcross += objBorder.GetPenWidth();
			return fltAcross;
		}
		#endregion
	}
}
