using System.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram
{
	/// <summary>
	/// An element whose bounds can be taken to arrange it and to sum up the bounds of a set of
	/// elements (see <see cref="ArrangableElementUtility" />).
	/// </summary>
	public interface IArrangableElement
	{
		/// <summary>
		/// Gets the bounds of the given type.
		/// </summary>
		/// <param name="intBoundType">Bound type.</param>
		RectangleF GetBounds(EElementBoundType2D intBoundType);
	}
}
