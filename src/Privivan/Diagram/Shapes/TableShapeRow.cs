namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A row of a <see cref="TableShape" />; its header lies on the left.
	/// </summary>
	public class TableShapeRow : TableShapeHeader
	{
		public TableShapeRow()
		{
		}

		public override EShapeHeaderAlignment GetAlignment()
		{
			return EShapeHeaderAlignment.Left;
		}
	}
}
