namespace Privivan.Diagram
{
	/// <summary>
	/// The axis along which the selected shapes are spaced evenly.
	/// </summary>
	public enum EShapeDistribute
	{
		Horizontally,
		Vertically
	}
}
