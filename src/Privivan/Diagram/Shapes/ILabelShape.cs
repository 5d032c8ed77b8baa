using System.ComponentModel;

using Privivan.Ui;
using Privivan.Drawing.Geometry;
using Privivan.Diagram.Shapes.Design;
using Privivan.Globalization;
using Privivan.Ui.EntityModel.Forms;

using System.Drawing.Drawing2D;
using Privivan.Ui.Serialization;
using Privivan.Drawing.RichText;
using Privivan.Ui.Design;
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// LabelShape interface.
	/// </summary>
	public interface ILabelShape : 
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
			// The text shown by the label shape; the interface sets no rule for null or empty
			// text.
			get;
			set;
		}

		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		new ILabelShapeDesigner Designer
		{
			// Hides IShape.Designer with the label-specific designer type, so callers holding this
			// interface need no cast.
			get;
		}
		#endregion
	}
}
