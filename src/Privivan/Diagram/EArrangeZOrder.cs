namespace Privivan.Diagram
{
	/// <summary>
	/// How the selected shapes move in the paint order of their parent.
	/// </summary>
	public enum EArrangeZOrder
	{
		/// <summary>
		/// Above all their siblings.
		/// </summary>
		BringToFront,
		/// <summary>
		/// One place up.
		/// </summary>
		BringForward,
		/// <summary>
		/// One place down.
		/// </summary>
		SendBackward,
		/// <summary>
		/// Below all their siblings.
		/// </summary>
		SendToBack
	}
}
