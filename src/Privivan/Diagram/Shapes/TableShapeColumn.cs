namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A column of a <see cref="TableShape" />; its header lies at the top.
	/// </summary>
	public class TableShapeColumn : TableShapeHeader
	{
		public TableShapeColumn()
		{
		}

		public override EShapeHeaderAlignment GetAlignment()
		{
			return EShapeHeaderAlignment.Top;
		}
	}
}
