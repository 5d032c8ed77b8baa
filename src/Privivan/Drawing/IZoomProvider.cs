/*
 * Contracts for reading a zoom factor and, on controls, for applying zoom with options and
 * batching layout and updates through paired calls.
 */
namespace Privivan.Drawing
{
	public interface IZoomProvider
	{
		float ZoomFactor { get; }
	}

	public interface IZoomProviderControl : IZoomProvider
	{
		void Zoom(float fltZoomFactor, EZoomOptions intOptions);
		void SuspendLayout();
		void ResumeLayout();
		void BeginUpdate();
		void EndUpdate();
	}
}
