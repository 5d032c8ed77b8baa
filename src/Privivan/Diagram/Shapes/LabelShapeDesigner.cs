using System;
using System.Drawing;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents an <see cref="IShapeDesigner"/> interface for an <see cref="ILabelShape"/>.
	/// </summary>
	public class LabelShapeDesigner : RectangleShapeDesigner, ILabelShapeDesigner
	{
		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="LabelShapeDesigner"/> class.
		/// </summary>
		/// <param name="objShape">Target <see cref="IShape"/> object.</param>
		/// <exception cref="ArgumentNullException"><c>objShape</c> is null.</exception>
		public LabelShapeDesigner(IShape objShape)
			: base(objShape)
		{
			// Do nothing else.
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets handle list.
		/// </summary>
		/// <param name="intOptions"><see cref="EShapeHandleOptions"/> that specifies handle options.</param>
		/// <returns>A <see cref="object"/> array that contains handle list for this object.</returns>
		
		public override object[] GetHandles(EShapeHandleOptions intOptions)
		{
			// This only passes the call to the base class, so labels use the same handles as
			// rectangles.
			return base.GetHandles(intOptions);
		}
		/// <summary>
		/// Gets the target <see cref="ILabelShape"/> object.
		/// </summary>
		public new ILabelShape Shape
		{
			get { return (ILabelShape)base.Shape; }
		}
		
		#endregion
		#region RectangleShapeDesigner Overriden Methods

		/// <summary>
		/// Gets whether this object allows negative size and flip.
		/// </summary>
		/// <remarks>
		/// <para>If <see cref="AllowNegativeSize"/> is set to true, <see cref="IsNegativeWidth"/> determines whether <see cref="PointF.X"/>
		/// and <see cref="SizeF.Width"/> needs to be switched, otherwise swtiches when the width and height are negative.</para>
		/// <para>
		/// For example, <b>TriangleShape</b> derived class doesn't support negative size.
		/// <b>RectangleF</b> support negative size.
		/// </para>
		/// </remarks>
		public override bool AllowNegativeSize
		{
			get { return true; }
		}

		/// <summary>
		/// Draws drag handles.
		/// </summary>
		/// <param name="objGraphics">A <see cref="Graphics"/> object.</param>
		/// <param name="objPageView">A <see cref="ShapePageView"/> objects to draw drag handles onto.</param>
		/// <param name="intState">A <see cref="ETrackerState"/> to draw shape in.</param>
		protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			// Borderless labels get a selection rectangle so their extent stays visible while
			// selected, as with images.
			if (Shape.Border == null)
			{
				DrawSelectedBorderRectangle(objGraphics, objPageView);
			}

			base.DrawDragHandles(objGraphics, objPageView, intState);
		}
		#endregion
	}
}
