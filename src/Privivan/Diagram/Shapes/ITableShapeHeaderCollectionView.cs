using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// ITableShapeHeaderCollectionView.
	/// </summary>
	public interface ITableShapeHeaderCollectionView
	{
		#region Properties
		/// <summary>
		/// Gets the Table.
		/// </summary>
		/// <value>The Table.</value>
		TableShape TableShape
		{
			// The table shape whose header collection this view shows.
			get;
		}
		#endregion
	}
}
