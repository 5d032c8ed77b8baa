using System.ComponentModel;

using Privivan.Ui;
using Privivan.Diagram.Shapes.Design;
using Privivan.Globalization;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;

using System.Drawing.Drawing2D;
using Privivan.Ui.Serialization;
using Privivan.Ui.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// TextBoxShape interface.
	/// </summary>
	public interface ITextBoxShape : 
		IShape,
		IBorderShape,
		IFillShape,
		IRectangleShape,
		IControlShape
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Text.
		/// </summary>
		/// <value>The Text.</value>
		string Text
		{
			// The text in the text box shape; the interface sets no rule for null or empty text.
			get;
			set;
		}

		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		new ITextBoxShapeDesigner Designer
		{
			// Hides IShape.Designer with the text-box-specific designer type, so callers holding
			// this interface need no cast.
			get;
		}
		#endregion
	}
}
