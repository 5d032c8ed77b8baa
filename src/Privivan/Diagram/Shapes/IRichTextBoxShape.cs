/*
 * Defines a rich text box shape that adds the border, fill, rectangle and control shape members to
 * IShape and exposes a more specific designer.
 */
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Ui.Design;

using Privivan.Drawing.Geometry;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui.Forms;
using Privivan.Globalization;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Drawing.RichText;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// RichTextBoxShape interface.
	/// </summary>
	public interface IRichTextBoxShape : 
		IShape,
		IBorderShape,
		IFillShape,
		IRectangleShape,
		IControlShape
	{
		#region Properties
		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		new IRichTextBoxShapeDesigner Designer
		{
			// Read-only. Because it hides IShape.Designer with new, a caller typed as IShape gets
			// the other property, so an implementer supplies both.
			get;
		}
		#endregion
	}
}
