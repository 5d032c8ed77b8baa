/*
 * Sealed subclass of LockAspectRatioScaleUnitSizeFConverter that adds no behavior of its own.
 */
using Privivan.Diagram.Design;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class ImageLockAspectRatioScaleUnitSizeFConverter : LockAspectRatioScaleUnitSizeFConverter
	{
		#region Constructors

		public ImageLockAspectRatioScaleUnitSizeFConverter()
		{
		}

		#endregion
	}
}
