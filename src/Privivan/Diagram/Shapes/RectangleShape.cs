/*
 * A control shape that draws a filled rectangle with an optional border through its geometry
 * object. Border is stored on that geometry, and because a border stroke can reach past the shape
 * edge, the invalidate rectangle is grown by the pen width so that repaints cover it. Painting
 * shifts the graphics so that the geometry draws relative to the bounds' top-left, then shifts
 * back before base painting runs.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Resource;

using Privivan.Ui;
using Privivan.Ui.Serialization;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a shape that renders a rectangle/line
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(RectangleShapeDesigner))]
	public class RectangleShape : ControlShape, IRectangleShape
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleShape"/> class.
		/// </summary>
		public RectangleShape()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleShape"/> class based on another shape
		/// </summary>
		protected RectangleShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		#region Rectangle border

		/// <summary>
		/// Gets/sets the border style
		/// </summary>
		[Category("Appearance")]
		public virtual RectangleBorder2D Border
		{
			get
			{
				// Border has no field of its own; reads and writes go through Geometry.
				return Geometry.Border;
			}

			set
			{
				if (value != Border)
				{
					OnPropertyChanging("Border", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
					Geometry.Border = value;
					// Layout is redone after the geometry changes and before the changed event is
					// raised, so listeners see the updated layout.
					PerformLayout();
					OnPropertyChanged("Border", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
				}
			}
		}

		public override RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView)
		{
			RectangleF rcInvalidate = base.GetInvalidateRectangle(objDpiProvider, objPageView);

			if (Border != null)
			{
				// The stroke can reach beyond the bounds, so the area to repaint is widened by the
				// border pen width.
				float fltPenWidth = Border.GetPenWidth();
				RectangleUtility.InflateF(ref rcInvalidate, fltPenWidth);
			}

			return rcInvalidate;
		}

		#endregion

		protected override void OnPaint(ShapePaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;
			RectangleF rcShape = NormalizedBounds;

			// With zero or negative width or height there is nothing to fill, so geometry drawing
			// is skipped, but base.OnPaint still runs.
			if (rcShape.Width > 0 && rcShape.Height > 0)
			{
				// With bounds at (50, 20), a geometry point at (50, 20) lands at the graphics
				// origin.
				objGraphics.TranslateTransform(-rcShape.X, -rcShape.Y);

				Geometry.DrawFill(objGraphics, Fill);
				Geometry.DrawBorder(objGraphics);

				// The opposite translation restores the transform, so base.OnPaint draws with the
				// caller's origin.
				objGraphics.TranslateTransform(rcShape.X, rcShape.Y);
			}

			base.OnPaint(e);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
				}
			}

			base.Dispose(bIsDisposing); // always do this last
		}

		#region IVisualElement Members

		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}

		event ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add
			{
				ParentAdded += value;
			}

			remove
			{
				ParentAdded -= value;
			}
		}


		#endregion
	}
}
