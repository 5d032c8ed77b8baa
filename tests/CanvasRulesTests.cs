using System.Globalization;
using Privivan.Diagram;
using Privivan.Diagram.Design;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Rules of the diagram engine that its jobs rest on: the bound options of a set of shapes
	/// are cast to hit-test options, and visibility updates cascade only up to
	/// AncestorVisibleChanged.
	/// </summary>
	public class CanvasRulesTests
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

		[Fact]
		public void OnlyOwnAndAncestorVisibleChangesCascadeToChildren()
		{
			// CanvasElement.UpdateVisibilityCore passes updates up to AncestorVisibleChanged on.
			Assert.True(ECanvasElementUpdateVisibility.VisibleChanged <= ECanvasElementUpdateVisibility.AncestorVisibleChanged);
			Assert.True(ECanvasElementUpdateVisibility.AncestorSuperiorExpandCollapse > ECanvasElementUpdateVisibility.AncestorVisibleChanged);
		}

		[Fact]
		public void RotationTextIsReadIntoZeroUpToThreeSixtyDegrees()
		{
			RotationConverter objConverter = new RotationConverter();
			CultureInfo objCulture = CultureInfo.InvariantCulture;

			Assert.Equal(270f, (float)objConverter.ConvertFrom(null, objCulture, "-90\u00B0"));
			Assert.Equal(30f, (float)objConverter.ConvertFrom(null, objCulture, " 390 "));
			Assert.Equal(0f, (float)objConverter.ConvertFrom(null, objCulture, ""));
			Assert.Equal("45.5\u00B0", objConverter.ConvertTo(null, objCulture, 45.5f, typeof(string)));
			Assert.Throws<System.FormatException>(() => objConverter.ConvertFrom(null, objCulture, "abc"));
		}
	}
}
