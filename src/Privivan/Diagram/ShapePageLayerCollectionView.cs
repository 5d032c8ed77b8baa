using Privivan.Ui;
using static Privivan.Ui.UIObject;

namespace Privivan.Diagram
{
	/// <summary>
	/// The view of a page's shape layers. The order of the layers is their paint order, so the
	/// view does not sort.
	/// </summary>
	public class ShapePageLayerCollectionView : UIElementChildCollectionView<ShapePageLayer>
	{
		public ShapePageLayerCollectionView(ShapePageLayerCollection objOwner, EChildCollectionViewMode intMode)
			: base(objOwner, intMode)
		{
		}

		public sealed override bool SupportsSorting => false;

		public sealed override bool SupportsAdvancedSorting => false;
	}
}
