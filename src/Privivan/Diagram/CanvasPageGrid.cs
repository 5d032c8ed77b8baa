/*
 * Abstract base for grids painted on a canvas page view: it keeps the view passed at construction
 * for subclasses and paints nothing by default. Disposing it releases the view reference.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui.Forms;

#nullable enable

namespace Privivan.Diagram
{
	public abstract class CanvasPageGrid : DisposableObject
	{
		private CanvasPageView? m_objPageView;

		protected CanvasPageGrid(CanvasPageView objPageView)
		{
			m_objPageView = objPageView;
		}

		protected CanvasPageView? PageView
		{
			get { return m_objPageView; }
		}

		public virtual void OnPaint(ControlDrawingContext e, in RectangleF rcPageBoundsInScaleUnits)
		{ }

		/// <param name="bIsDisposing">Only clean up managed resources when this is true
		/// </param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					// After disposal PageView returns null, so subclasses cannot rely on it once
					// disposed.
					m_objPageView = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
