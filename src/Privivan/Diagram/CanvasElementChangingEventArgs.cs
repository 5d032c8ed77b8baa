using System;
using System.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// Event args associated with element's changing events.
	/// </summary>
	public class CanvasElementChangingEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of CanvasElementChangingEventArgs.
		/// </summary>
		/// <param name="intOptions">Options.</param>
		/// <param name="intChangeType">Change type.</param>
		/// <param name="rcInvalidate">Invalidate rectangle.</param>
		public CanvasElementChangingEventArgs(ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType, in RectangleF? rcInvalidate = null)
		{
			Options = intOptions;
			ChangeType = intChangeType;
			// The nullable rectangle is passed by readonly reference; null means no explicit
			// invalidate area was supplied.
			InvalidateRectangle = rcInvalidate;
		}

		/// <summary>
		/// Gets options.
		/// </summary>
		public ECanvasElementChangeOptions Options { get; set; }

		/// <summary>
		/// Gets change type.
		/// </summary>
		public ECanvasElementChangeType ChangeType { get; private set; }

		/// <summary>
		/// Gets rectangle to be invalidated.
		/// </summary>
		public RectangleF? InvalidateRectangle { get; private set; }
	}
}
