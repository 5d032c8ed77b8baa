/*
 * Mouse event data for a shape page that adds the shape involved and the pointer position in page
 * client coordinates to the base shape mouse arguments. The three constructors differ only in the
 * extra base argument they forward: none, a connection point, or an untyped drag handle. Each
 * passes pntShapeLocation to the base and keeps pntPageClientLocation only in this class, so the
 * two positions are held separately.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Diagram;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	public class ShapePageMouseEventArgs : ShapeMouseEventArgs
	{
		public
		ShapePageMouseEventArgs( IShape objShape, ShapePageView objPageView, System.Drawing.Graphics objGraphics, MouseButtons intButton, int intClicks, System.Drawing.Point pntControlLocation, System.Drawing.PointF pntPageClientLocation, System.Drawing.PointF pntShapeLocation, int intDelta, System.Windows.Forms.Cursor objCursor, EShapeHitTest intHitTest, bool bIsHandled ) : base( objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, intHitTest, bIsHandled )
		{
			this.Shape           = objShape;
			this.PageClientLocation = pntPageClientLocation;
		}
		
		public
		ShapePageMouseEventArgs( IShape objShape, ShapePageView objPageView, System.Drawing.Graphics objGraphics, MouseButtons intButton, int intClicks, System.Drawing.Point pntControlLocation, System.Drawing.PointF pntPageClientLocation, System.Drawing.PointF pntShapeLocation, int intDelta, System.Windows.Forms.Cursor objCursor, EShapeHitTest intHitTest, IConnectionPoint objConnectionPoint, bool bIsHandled ) : base( objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, intHitTest, objConnectionPoint, bIsHandled )
		{
			this.Shape           = objShape;
			this.PageClientLocation = pntPageClientLocation;
		}
		
		public
		ShapePageMouseEventArgs( IShape objShape, ShapePageView objPageView, System.Drawing.Graphics objGraphics, MouseButtons intButton, int intClicks, System.Drawing.Point pntControlLocation, System.Drawing.PointF pntPageClientLocation, System.Drawing.PointF pntShapeLocation, int intDelta, System.Windows.Forms.Cursor objCursor, EShapeHitTest intHitTest, object objDragHandle, bool bIsHandled ) : base( objPageView, objGraphics, intButton, intClicks, pntControlLocation, pntShapeLocation, intDelta, objCursor, intHitTest, objDragHandle, bIsHandled )
		{
			this.Shape           = objShape;
			this.PageClientLocation = pntPageClientLocation;
		}
		
		/// <summary>
		/// Set only by the constructors and read-only afterwards.
		/// </summary>
		public IShape Shape
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The TypeConverter attribute makes property grids and other TypeDescriptor users format
		/// this PointF through PointFConverter.
		/// </summary>
		[TypeConverter(typeof(PointFConverter))]
		public PointF
		PageClientLocation
		{
			get;
			private set;
		}
	}
}
