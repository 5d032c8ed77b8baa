using Privivan.Drawing;
using Privivan.Ui.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for objects that offers fill operations.
	/// </summary>
	public interface IFillShape : 
		IShape
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Fill.
		/// </summary>
		/// <value>The Fill.</value>
		Brush2D Fill
		{
			// Brush used to paint the interior of the shape.
			get;
			set;
		}
		#endregion
	}
}
