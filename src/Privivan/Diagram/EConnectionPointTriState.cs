namespace Privivan.Diagram
{
	/// <summary>
	/// Whether a connection point is the sink of a connection drag.
	/// </summary>
	public enum EConnectionPointTriState
	{
		None,
		Connectable,
		NotConnectable
	}
}
