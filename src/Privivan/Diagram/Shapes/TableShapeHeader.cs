using System;
using System.ComponentModel;
using System.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A row or a column of a <see cref="TableShape" />: its header (title, look), its size across
	/// the table (a row's height or a column's width) and the cells that lie in it.
	/// </summary>
	[TypeConverter(typeof(TableShapeHeaderConverter))]
	public abstract class TableShapeHeader : ShapeHeaderWithText
	{
		private float m_fltSize;
		private TableShapeHeaderCellCollection m_objCells;

		protected TableShapeHeader()
		{
		}

		/// <summary>
		/// Gets or sets the height of a row or the width of a column, in page units.
		/// </summary>
		[Category("Layout")]
		public float Size
		{
			get { return m_fltSize; }
			set
			{
				if (value != m_fltSize)
				{
					this.OnPropertyChanging("Size", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.PositionAndSize);
					m_fltSize = value;
					this.PerformLayout();
					this.OnPropertyChanged("Size", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.PositionAndSize);
				}
			}
		}

		/// <summary>
		/// Gets the cells of the row or column, in order.
		/// </summary>
		[Browsable(false)]
		public TableShapeHeaderCellCollection Cells
		{
			get { return m_objCells ?? (m_objCells = new TableShapeHeaderCellCollection()); }
		}

		/// <summary>
		/// Gets the side of the table the header lies on.
		/// </summary>
		public abstract EShapeHeaderAlignment GetAlignment();

		/// <summary>
		/// Gets the smallest size that shows the header's text with its padding, in page units.
		/// </summary>
		public SizeF GetMinimumSizeInScaleUnits(CanvasPageView objPageView, Graphics objGraphics)
		{
			string strText = string.IsNullOrEmpty(this.Text) ? " " : this.Text;
			using (StringFormat objFormat = this.CreateTextFormat())
			{
				SizeF szText = objPageView.Page.MeasureStringInScaleUnits(objGraphics, strText, this.Font, objFormat);
				return new SizeF(szText.Width + this.Padding.Horizontal, szText.Height + this.Padding.Vertical);
			}
		}
	}
}
