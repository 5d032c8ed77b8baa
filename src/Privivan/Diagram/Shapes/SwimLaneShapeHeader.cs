namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The header band of a swim lane, with its title.
	/// </summary>
	public class SwimLaneShapeHeader : ShapeHeaderWithText
	{
		public SwimLaneShapeHeader()
		{
		}

		public SwimLaneShapeHeader(IShape objOwner)
			: base(objOwner)
		{
		}
	}
}
