/*
 * Defines an event-args type with no members of its own; both constructors pass every argument
 * unchanged to CanvasDocumentElementChangingEventArgs.
 */
using System.Drawing;

namespace Privivan.Diagram
{
	public class CanvasDocumentElementChangedEventArgs : CanvasDocumentElementChangingEventArgs
	{
		#region Constructors

		public CanvasDocumentElementChangedEventArgs( ICanvasElement objElement, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType ) : base( objElement, intOptions, intChangeType )
		{
		}

		/// <summary>
		/// The nullable rectangle is passed by read-only reference, and a null value is forwarded
		/// as is.
		/// </summary>
		public CanvasDocumentElementChangedEventArgs( ICanvasElement objElement, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType, in RectangleF? rcInvalidate ) : base( objElement, intOptions, intChangeType, in rcInvalidate )
		{
		}

		#endregion
	}
}
