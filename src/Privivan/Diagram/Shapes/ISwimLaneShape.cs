using System.Windows.Forms;

using Privivan.Diagram.Shapes.Design;
using Privivan.Ui.EntityModel.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// SwimLaneShape interface.
	/// </summary>
	public interface ISwimLaneShape : 
		IContainerShape,
		IControlShape
	{
		#region Properties
		/// <summary>
		/// Gets the Header.
		/// </summary>
		/// <value>The Header.</value>
		SwimLaneShapeHeader Header
		{
			// Header area of the swim lane.
			get;
		}
		#endregion
	}
}
