using Privivan.Drawing.Geometry;
using Privivan.Ui;

using System.Drawing.Drawing2D;
using Privivan.Ui.Serialization;
using Privivan.Globalization;
using Privivan.Drawing.RichText;
using System.ComponentModel;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui.Design;
using Privivan.Ui.EntityModel.Forms;
using System.Windows.Forms;
using Privivan.Ui.Forms;
using Privivan.Resource;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// AttachmentShape interface.
	/// </summary>
	public interface IAttachmentShape : 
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
			// The text shown by the attachment shape; the interface sets no rule for null or empty
			// text.
			get;
			set;
		}

		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		new IAttachmentShapeDesigner Designer
		{
			// Hides IShape.Designer with the attachment-specific designer type, so callers holding
			// this interface need no cast.
			get;
		}
		#endregion
	}
}
