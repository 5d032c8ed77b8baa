namespace Privivan.Diagram
{
	/// <summary>
	/// Kind of a page layer.
	/// </summary>
	public enum ECanvasPageLayerType
	{
		None,
		Items,
		Connectors,
		Preview,
		CropImage
	}
}
