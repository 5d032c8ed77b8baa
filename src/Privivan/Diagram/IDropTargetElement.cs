namespace Privivan.Diagram
{
	/// <summary>
	/// A canvas element that can take part in drag and drop as a drop target.
	/// </summary>
	public interface IDropTargetElement : ICanvasElement
	{
		/// <summary>
		/// Gets or sets a value indicating whether the element accepts drops.
		/// </summary>
		bool AllowDrop { get; set; }

		/// <summary>
		/// Gets a value indicating whether the element accepts the given element as a new child.
		/// </summary>
		bool AllowDropFrom(ICanvasElement objNewChild);

		/// <summary>
		/// Raises the DragEnter event.
		/// </summary>
		void FireOnDragEnter(DropTargetElementDragEventArgs e);

		/// <summary>
		/// Raises the DragOver event.
		/// </summary>
		void FireOnDragOver(DropTargetElementDragEventArgs e);

		/// <summary>
		/// Raises the GiveFeedback event.
		/// </summary>
		void FireOnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e);

		/// <summary>
		/// Raises the DragDrop event.
		/// </summary>
		void FireOnDragDrop(DropTargetElementDragEventArgs e);

		/// <summary>
		/// Raises the DragLeave event.
		/// </summary>
		void FireOnDragLeave(DropTargetElementEventArgs e);
	}
}
