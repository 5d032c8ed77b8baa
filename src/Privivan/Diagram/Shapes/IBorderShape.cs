using Privivan.Ui;
using Privivan.Drawing.Geometry;

using System.Drawing.Drawing2D;
using Privivan.Ui.Serialization;
using Privivan.Globalization;
using Privivan.Drawing.RichText;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for an object that offers border functionality.
	/// </summary>
	public interface IBorderShape : 
		IShape
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Border.
		/// </summary>
		/// <value>The Border.</value>
		RectangleBorder2D Border
		{
			// Border geometry for the shape; which border types are honoured depends on the
			// implementing shape.
			get;
			set;
		}

		#endregion
	}
}
