using System;
using System.Runtime.Serialization;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A cell of a <see cref="TableShape" />: a container at the crossing of a row and a column
	/// that takes the shapes dropped into it. The table places and sizes its cells.
	/// </summary>
	[Serializable]
	public class TableCellShape : ContainerShape
	{
		public TableCellShape()
		{
		}

		protected TableCellShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}
	}
}
