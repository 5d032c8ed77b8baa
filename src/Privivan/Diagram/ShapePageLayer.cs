using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Privivan.Diagram.Shapes;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
	/// <summary>
	/// A page layer that holds shapes: it hit tests and intersects them for its page view, and
	/// its bounds are the bounds of its shapes.
	/// </summary>
	[Serializable]
	public abstract class ShapePageLayer : CanvasPageLayer, IShapeContainer, IArrangableElement
	{
		#region Init
		protected ShapePageLayer()
		{
		}

		protected ShapePageLayer(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		/// <summary>
		/// A shape layer holds shapes as its children (a layer that holds none, as the watermark,
		/// says false).
		/// </summary>
		public override bool SupportsChildren
		{
			get { return true; }
		}

		/// <summary>
		/// The children of a shape layer are shapes.
		/// </summary>
		protected override UIElementChildCollection CreateChildrenInstance()
		{
			return new ShapeCollection(this);
		}
		#endregion

		#region Shapes
		/// <summary>
		/// Gets the shapes of the layer.
		/// </summary>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public ShapeCollection Shapes
		{
			get { return (ShapeCollection)this.Children; }
		}

		/// <summary>
		/// Gets a value indicating whether the shapes of the layer can be selected.
		/// </summary>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual bool AreShapesSelectable
		{
			get { return this.IsSelectable; }
		}
		#endregion

		#region Bounds
		/// <summary>
		/// The bounds of a shape layer are the bounds of its visible shapes (empty without shapes).
		/// </summary>
		public override RectangleF GetBounds(EElementBoundType2D intBoundType)
		{
			if (this.SupportsChildren && this.HasChildren)
				return this.Shapes.GetBounds(intBoundType);

			return RectangleF.Empty;
		}
		#endregion

		#region Paint
		/// <summary>
		/// Paints the shapes of the layer.
		/// </summary>
		protected override void OnPaint(CanvasElementPaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.SupportsChildren && this.HasChildren)
				this.Shapes.OnPaint(e);
		}
		#endregion

		#region Hit test
		/// <summary>
		/// Gets the topmost shape of the layer at a page client location, or null. bOutStopHitTest
		/// tells the caller not to search the layers below.
		/// </summary>
		public virtual IShape HitTest(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions, out bool bOutStopHitTest)
		{
			bOutStopHitTest = false;
			// A hidden layer or one without shapes is skipped, so the layers below are searched.
			if (this.Visible == false || this.SupportsChildren == false || this.HasChildren == false)
				return null;

			return this.Shapes.HitTest(objPageView, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions);
		}

		/// <summary>
		/// Adds the layer's shapes that intersect a page rectangle to objResult; true when any was
		/// added. bOutStopHitTest tells the caller not to search the layers below.
		/// </summary>
		public virtual bool PopulateIntersectsWith(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions, out bool bOutStopHitTest)
		{
			bOutStopHitTest = false;
			if (this.Visible == false || this.SupportsChildren == false || this.HasChildren == false)
				return false;

			return this.Shapes.PopulateIntersectsWith(objPageView, in rcPageIntersect, objResult, intOptions);
		}
		#endregion
	}
}
