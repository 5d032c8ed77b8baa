/*
 * Base class for shape layers that hold the page's items. The layer type is fixed to Items, and
 * subclasses cannot override it.
 */
namespace Privivan.Diagram.Shapes
{
	public abstract class ItemsShapePageLayer : ShapePageLayer
	{
		public sealed override ECanvasPageLayerType LayerType
		{
			get
			{
				return ECanvasPageLayerType.Items;
			}
		}

		public ItemsShapePageLayer()
		{
		}

		protected override void Dispose(bool bIsDisposing)
		{
			base.Dispose(bIsDisposing);
		}
	}
}
