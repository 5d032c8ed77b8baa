/*
 * Zoom setting that pairs an auto-zoom mode with a scale factor. Integer constructors take a
 * percentage, so 150 becomes 1.5f. Float constructors take the factor directly, and their mode
 * defaults to None unless one is given.
 */
using Privivan.Drawing;
using Privivan.Ui.Forms;

#nullable enable

namespace Privivan.Diagram
{
	public class CanvasZoomState
	{
		public CanvasZoomState(EAutoZoomType intAutoZoomType, int intZoomFactor)
			: this(intAutoZoomType, intZoomFactor / 100f)
		{ }

		public CanvasZoomState(int intZoomFactor)
			: this(EAutoZoomType.None, intZoomFactor / 100f)
		{ }

		public CanvasZoomState(float fltZoomFactor)
			: this(EAutoZoomType.None, fltZoomFactor)
		{ }

		public CanvasZoomState(EAutoZoomType intAutoZoomType, float fltZoomFactor)
		{
			AutoZoomType = intAutoZoomType;
			ZoomFactor = fltZoomFactor;
		}

		public EAutoZoomType AutoZoomType { get; private set; }

		public float ZoomFactor { get; private set; } = 1f;
	}
}
