using Privivan.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.TreeMap
{
	/// <summary>
	/// ITreeMapItem.
	/// </summary>
	public interface ITreeMapItem : 
		IArrangableItem
	{
		#region Properties
		/// <summary>
		/// Gets the Weight.
		/// </summary>
		/// <value>The Weight.</value>
		float Weight
		{
			// Relative size used by tree-map layout; an item's area follows its share of the total
			// weight. For example, weights 1 and 3 share the area 25 to 75.
			get;
		}
		#endregion
	}
}
