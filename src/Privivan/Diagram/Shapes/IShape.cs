using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Ui.Design;
using Privivan.Drawing.Transform;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// This is the base interface for all shapes.
	/// </summary>
	public interface IShape : 
		IVisualElement,
		ITooltipProvider,
		IShapeContainer,
		IScaleUnitProvider
	{
		#region Properties
		/// <summary>
		/// Gets the Children.
		/// </summary>
		/// <value>The Children.</value>
		ShapeCollection Children
		{
			// Shapes nested inside this shape, since every shape is also an IShapeContainer.
			get;
		}

		/// <summary>
		/// Gets or sets the Parent.
		/// </summary>
		/// <value>The Parent.</value>
		IShapeContainer Parent
		{
			// The container that holds this shape, either a page or another shape; setting it
			// moves the shape in the tree.
			get;
			set;
		}

		/// <summary>
		/// Gets the Document.
		/// </summary>
		/// <value>The Document.</value>
		ShapeDocument Document
		{
			// The document that owns the shape, reached through the parent chain.
			get;
		}

		/// <summary>
		/// Gets a value indicating if it supports a designer.
		/// </summary>
		/// <value><c>true</c> 
		/// if it supports; otherwise, <c>false</c>.</value>
		bool SupportsDesigner
		{
			// When false, Designer is not meant to be used for this shape.
			get;
		}

		/// <summary>
		/// Gets the Designer.
		/// </summary>
		/// <value>The Designer.</value>
		IShapeDesigner Designer
		{
			// Designer that handles hit tests, drag handles and connection points for this shape.
			get;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the minimum size in scale units.
		/// </summary>
		/// <param name="objPageView">Container.</param>
		/// <param name="objGraphics">Graphics.</param>
		SizeF GetMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics);

		/// <summary>
		/// Gets a value indicating if it is allowed to group this shape in a GroupShape.
		/// </summary>
		/// <value><c>true</c> if allowed; 
		/// otherwise, <c>false</c>.</value>
		bool AllowGroup
		{
			// Checked by the group command before this shape is put into a GroupShape.
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating if it is allowed to use align commands with this shape.
		/// </summary>
		/// <value><c>true</c> if allowed; 
		/// otherwise, <c>false</c>.</value>
		bool AllowAlign
		{
			// Checked by the align commands; code can still move the shape directly.
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating if it is allowed to use the ZOrder commands on this shape.
		/// This property doesn't prevent to programatically change the ZOrder.
		/// </summary>
		/// <value><c>true</c> if it is allowed; 
		/// otherwise, <c>false</c>.</value>
		bool AllowZOrder
		{
			// Only blocks the user's ZOrder commands; code can still change the order.
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether this 
		/// <see cref="Privivan.Diagram.Shapes.IShape"/> allow user delete.
		/// </summary>
		/// <value><c>true</c> if allow user delete; otherwise, <c>false</c>.</value>
		bool AllowUserDelete
		{
			// When false, the user cannot delete the shape, though code can still remove it.
			get;
			set;
		}

		/// <summary>
		/// Gets the shape cursor.
		/// </summary>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="pntShapeLocation">Mouse up point in shape client space.</param>
		/// <param name="objPageView">ShapePageView instance.</param>
		/// <returns>Shape cursor.</returns>
		Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation);
		#endregion

		#region Events
		/// <summary>
		/// Fires the <c>OnPaint</c> event.
		/// </summary>
		/// <param name="e">ShapePaintEventArgs instance containing the event data.</param>
		void FireOnPaint(ShapePaintEventArgs e);

		/// <summary>
		/// Does the paint client area.
		/// </summary>
		void FirePaintClientArea(ShapePaintEventArgs e);
		#endregion
	}
}
