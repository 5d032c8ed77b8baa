using Privivan.Diagram;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Rules of the diagram engine that its jobs rest on: the bound options of a set of shapes
	/// are cast to hit-test options, a drag's key state comes straight from Windows, visibility
	/// values are combined, and visibility updates cascade only up to AncestorVisibleChanged.
	/// </summary>
	public class Part007_CanvasRulesTests
	{
		[Fact]
		public void BoundOptionsCastToHitTestOptionsKeepOnlyTheVisibilityFilter()
		{
			// ShapeCollection.GetBounds filters shapes with (EVisualElementHitTestOptions)intOptions.
			Assert.Equal(EVisualElementHitTestOptions.IsVisible, (EVisualElementHitTestOptions)EVisualElementBoundOptions2D.IsVisible);

			EVisualElementHitTestOptions intOthers = (EVisualElementHitTestOptions)(EVisualElementBoundOptions2D.FullBounds |
				EVisualElementBoundOptions2D.IncludeThis | EVisualElementBoundOptions2D.IncludeCollision | EVisualElementBoundOptions2D.ApplyInflation);
			const EVisualElementHitTestOptions Filters = EVisualElementHitTestOptions.IsVisible | EVisualElementHitTestOptions.IsSelectable | EVisualElementHitTestOptions.AllowDrop;
			Assert.Equal(EVisualElementHitTestOptions.None, intOthers & Filters);
		}

		[Theory]
		[InlineData(1, EKeyState.MouseLeft)]
		[InlineData(2, EKeyState.MouseRight)]
		[InlineData(4, EKeyState.Shift)]
		[InlineData(8, EKeyState.Control)]
		[InlineData(16, EKeyState.MouseMiddle)]
		[InlineData(32, EKeyState.Alt)]
		public void DragKeyStateIsTakenAsWindowsReportsIt(int intWindowsKeyState, EKeyState intExpected)
		{
			// CanvasControl casts DragEventArgs.KeyState to EKeyState.
			Assert.Equal(intExpected, (EKeyState)intWindowsKeyState);
		}

		[Fact]
		public void AHiddenAncestorNeverLeavesAShapeVisible()
		{
			// Shape.GetVisibilityCore adds AncestorHidden to the container's visibility.
			Assert.NotEqual(ECanvasElementVisibility.Visible, ECanvasElementVisibility.Visible | ECanvasElementVisibility.AncestorHidden);
			Assert.NotEqual(ECanvasElementVisibility.Visible, ECanvasElementVisibility.Collapsed | ECanvasElementVisibility.AncestorHidden);
		}

		[Fact]
		public void OnlyOwnAndAncestorVisibleChangesCascadeToChildren()
		{
			// CanvasElement.UpdateVisibilityCore passes updates up to AncestorVisibleChanged on.
			Assert.True(ECanvasElementUpdateVisibility.VisibleChanged <= ECanvasElementUpdateVisibility.AncestorVisibleChanged);
			Assert.True(ECanvasElementUpdateVisibility.AncestorSuperiorExpandCollapse > ECanvasElementUpdateVisibility.AncestorVisibleChanged);
		}
	}
}
