using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Resource;
using Privivan.Drawing.Transform;

using Privivan.Ui;
using Privivan.Ui.Serialization;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a polyline with automatic hit testing
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(PolyLineShapeDesigner))]
	public class PolyLineShape : Shape, IPolyLineShape
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PolyLineShape"/> class.
		/// </summary>
		
		public PolyLineShape()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PolyLineShape"/> class based on another shape
		/// </summary>
		protected PolyLineShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		#region Drawing

		/// <summary>
		/// The pen lives on the geometry. PerformLayout runs between Changing and Changed so
		/// listeners see the new layout.
		/// </summary>
		public Pen2D Pen
		{
			get
			{
				return Geometry.Pen;
			}

			set
			{
				if (value != Pen)
				{
					OnPropertyChanging("Pen", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
					Geometry.Pen = value;
					PerformLayout();
					OnPropertyChanged("Pen", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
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
			return new PolyLineGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Gets the geometry object
		/// </summary>
		protected new PolyLineGeometry2D Geometry
		{
			get
			{
				// Valid only while CreateGeometryInstance returns a PolyLineGeometry2D.
				// PolygonShape narrows this further.
				return (PolyLineGeometry2D)base.Geometry;
			}
		}

		#region Automatic bounds calculation

		/// <summary>
		/// Forbids bounds changing
		/// </summary>
		protected sealed override bool SetBoundsCore(PointF pntNewLocation, SizeF szNewSize, float fltNewRotation, ECanvasElementBoundsChangedType intSpecified)
		{
			// Any request that includes a size change throws. Pure moves and rotations are passed
			// to the base.
			if ((intSpecified & ECanvasElementBoundsChangedType.Size) != 0)  // Allow location changed
			{
				throw new ArgumentOutOfRangeException("szNewSize");
			}
			else
			{
				// Don't forbid to call; we must be able to move and rotate
				return base.SetBoundsCore(pntNewLocation, szNewSize, fltNewRotation, intSpecified);
			}
		}

		#endregion

		#region Vertices

		/// <summary>
		/// Gets/sets a specific vertex
		/// </summary>
		[TypeConverter(typeof(PointFConverter))]
		public PointF this[int intIndex]
		{
			// The index is checked by the geometry, not here.
			get
			{
				return Geometry[intIndex];
			}

			set
			{
				// There is no equality check, so every assignment raises the undoable change
				// notifications, even for an unchanged point.
				OnPropertyChanging("Geometry", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties);
				Geometry[intIndex] = value;
				PerformLayout();
				OnPropertyChanged("Geometry", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties);

				// Raised after Changed, as a location change.
				OnBoundsChanged(new CanvasElementBoundsChangedEventArgs(ECanvasElementBoundsChangedType.Location));
			}
		}

		/// <summary>
		/// Gets the vertex count
		/// </summary>
		public int VertexCount
		{
			get
			{
				return Geometry.VertexCount;
			}
		}

		/// <summary>
		/// Draws the shape
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;
			RectangleF rcShape = NormalizedBounds;

			// Shifts drawing so the geometry's coordinates line up with the shape's bounds.
			objGraphics.TranslateTransform(-rcShape.X, -rcShape.Y);

			Geometry.DrawFill(objGraphics, GetBrush());
			Geometry.DrawBorder(objGraphics);

			// Undoes the shift so base.OnPaint and later painting see the original transform. It
			// must stay paired with the translation above.
			objGraphics.TranslateTransform(rcShape.X, rcShape.Y);

			base.OnPaint(e);
		}

		/// <summary>
		/// Gets the brush to use
		/// </summary>
		protected virtual Brush2D GetBrush()
		{
			// Returns null here. PolygonShape overrides this to supply its fill brush.
			return null;
		}

		/// <summary>
		/// Adds a vertex to the end of the collection and perfoms layout
		/// </summary>
		/// <param name="pntPoint">The vertex to add.</param>
		public void AddPoint(PointF pntPoint)
		{
			// Uses ElementChanging with ElementInvalidate rather than the undoable property
			// notifications that Vertices uses.
			CanvasElementUtility.ElementChanging(this, ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
			Geometry.AppendVertex(ref pntPoint);
			PerformLayout();
			CanvasElementUtility.Invalidate(this);
			// Bounds are refreshed only after layout, because they derive from the updated
			// vertices.
			UpdateBounds(ECanvasElementBoundsChangedType.Location);
		}

		public PointFCollection Vertices
		{
			get
			{
				return Geometry.Vertices;
			}

			set
			{
				// Replaces the whole collection with no equality check, then refreshes bounds
				// after Changed.
				OnPropertyChanging("Vertices", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties); 
				Geometry.Vertices = value;
				PerformLayout();
				OnPropertyChanged("Vertices", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties);
				UpdateBounds(ECanvasElementBoundsChangedType.Location);
			}
		}

		#endregion
		#endregion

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
