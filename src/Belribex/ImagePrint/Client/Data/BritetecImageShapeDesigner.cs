using System.Drawing.Design;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data
{
	/// <summary>
	/// Designer for BritetecImageShape; it adds nothing to the base designer.
	/// </summary>
	public class BritetecImageShapeDesigner : ImageShapeDesigner
	{
		public BritetecImageShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}
	}
}
