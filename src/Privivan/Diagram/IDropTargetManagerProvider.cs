namespace Privivan.Diagram
{
	/// <summary>
	/// An element that has a drop target manager which places and paints the items dragged over it.
	/// </summary>
	public interface IDropTargetManagerProvider
	{
		/// <summary>
		/// Gets the drop target manager.
		/// </summary>
		DropTargetManager DropTargetManager { get; }
	}
}
