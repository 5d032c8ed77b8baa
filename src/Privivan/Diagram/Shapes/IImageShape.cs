using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Privivan.Ui.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Globalization;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for an object that offers image operations.
	/// </summary>
	public interface IImageShape : 
		IShape,
		IBorderShape,
		IFillShape,
		IRectangleShape,
		IControlShape
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Image.
		/// </summary>
		/// <value>The Image.</value>
		Image Image
		{
			// The image drawn inside the shape's rectangle, over the fill and inside the border.
			get;
			set;
		}

		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		new IImageShapeDesigner Designer
		{
			// Hides IShape.Designer with the image-specific designer type, so callers holding this
			// interface need no cast.
			get;
		}

		#endregion
	}
}
