/*
 * A polyline shape that also fills the area its vertices enclose. The inherited paint routine asks
 * GetBrush for a fill, and the override here returns the Brush property, so the polygon geometry
 * supplied by CreateGeometryInstance draws both fill and border. Fill mode is stored on that
 * geometry, while the brush is held by the shape itself and disposed along with it.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Resource;

using Privivan.Ui;
using Privivan.Ui.Serialization;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a line/curve with a brush under it
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(PolygonShapeDesigner))]
	public class PolygonShape : PolyLineShape, IPolygonShape
	{
		/// <summary>
		/// Fill brush, null until set; the shape disposes it when disposed explicitly.
		/// </summary>
		private Brush2D m_objBrush;

		/// <summary>
		/// Initializes a new instance of the <see cref="PolygonShape"/> class.
		/// </summary>
		
		public PolygonShape()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PolygonShape"/> class based on another shape
		/// </summary>
		protected PolygonShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		#region Drawing

		public Brush2D Brush
		{
			get
			{
				return m_objBrush;
			}

			set
			{
				// Assigning a value equal to the current brush raises no change events and records
				// no undo step.
				if (value != Brush)
				{
					OnPropertyChanging("Brush", ECanvasElementChangeOptions.Undoable, ECanvasElementChangeType.Properties); 
					m_objBrush = value;
					OnPropertyChanged("Brush", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
				}
			}
		}

		/// <summary>
		/// PolyLineShape.OnPaint passes this to the geometry's DrawFill, so the polygon is filled
		/// with Brush; a null brush is passed through as it is.
		/// </summary>
		protected override Brush2D GetBrush()
		{
			return Brush;
		}

		public FillMode FillMode
		{
			get
			{
				return Geometry.FillMode;
			}

			set
			{
				if (value != FillMode)
				{
					OnPropertyChanging("FillMode", ECanvasElementChangeOptions.Undoable, ECanvasElementChangeType.Properties); 
					// Fill mode is kept on the geometry, and layout is redone after it changes,
					// since the GDI+ fill mode decides which enclosed regions are filled.
					Geometry.FillMode = value;
					PerformLayout();
					OnPropertyChanged("FillMode", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
				}
			}
		}

		#endregion

		#region Custom geometry

		/// <summary>
		/// Gets the custom geometry
		/// </summary>
		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			return new PolygonGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Gets the geometry object
		/// </summary>
		protected new PolygonGeometry2D Geometry
		{
			get
			{
				// The cast holds as long as CreateGeometryInstance returns a PolygonGeometry2D, as
				// the override above does.
				return (PolygonGeometry2D)(ElementGeometry2D)base.Geometry;
			}
		}

		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// The brush is released only on explicit disposal, and the field is cleared so
					// GetBrush no longer hands it out.
					if (m_objBrush != null)
					{
						m_objBrush.Dispose();
						m_objBrush = null;
					}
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
