/*
 * Event data for a drag-and-drop on a connection point in a shape page view. The dragged point is
 * fixed by the constructor. NewShape and NewConnectionPoint are plain read-write slots that any
 * code holding the arguments can fill with a resulting shape and point.
 */
using Privivan.Diagram;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	public class ShapeConnectionPointDragDropEventArgs : CanvasElementEventArgs
	{
		private IShape						m_objNewShape;
		private IConnectionPoint	m_objNewConnectionPoint;
		
		public
		ShapeConnectionPointDragDropEventArgs( ShapePageView objPageView, System.Drawing.Graphics objGraphics, IConnectionPoint objConnectionPoint, bool bIsHandled ) : base( objPageView, objGraphics, bIsHandled )
		{
			this.ConnectionPoint = objConnectionPoint;
		}
		
		public IConnectionPoint
		ConnectionPoint
		{
			get;
			private set;
		}
		
		public IShape
		NewShape
		{
			get
			{
				return this.m_objNewShape;
			}
			
			set
			{
				this.m_objNewShape = value;
			}
		}
		
		public IConnectionPoint
		NewConnectionPoint
		{
			get
			{
				return this.m_objNewConnectionPoint;
			}
			
			set
			{
				this.m_objNewConnectionPoint = value;
			}
		}
		
		/// <summary>
		/// Hides the base property and casts its value to ShapePageView.
		/// </summary>
		public new ShapePageView
		PageView
		{
			get
			{
				return (ShapePageView) base.PageView;
			}
		}
	}
}
