using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// A zoom provider that also tells how its zoom factor is chosen.
	/// </summary>
	public interface IAutoZoomProvider : IZoomProvider
	{
		/// <summary>
		/// Gets how the zoom factor is chosen.
		/// </summary>
		EAutoZoomType AutoZoomType { get; }
	}
}
