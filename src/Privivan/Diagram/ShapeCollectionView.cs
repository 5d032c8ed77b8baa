/*
 * Child collection view over a shape collection that allows inserting and moving shapes and seals
 * off both plain and advanced sorting.
 */
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using static Privivan.Ui.UIObject;

namespace Privivan.Diagram {
	public class ShapeCollectionView : UIElementChildCollectionView<Shape> {
		public ShapeCollectionView( ShapeCollection objOwner, EChildCollectionViewMode intMode )
			: base( objOwner, intMode ) {
		}

		public override bool AllowInsert => true;

		public sealed override bool SupportsSorting => false;

		public sealed override bool SupportsAdvancedSorting => false;

		public override bool AllowMove => true;
	}
}
