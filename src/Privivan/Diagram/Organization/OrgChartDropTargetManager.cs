using System.ComponentModel;
using System.Drawing;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Organization
{
	/// <summary>
	/// Drop feedback of an organization chart group: while nodes are dragged over the group and
	/// it would take them, the group's outline is highlighted.
	/// </summary>
	public class OrgChartDropTargetManager : DropTargetManager
	{
		public OrgChartDropTargetManager(OrgChartGroupShape objOwner)
			: base(objOwner)
		{
		}

		[Browsable(false)]
		public new OrgChartGroupShape Owner
		{
			get { return (OrgChartGroupShape)base.Owner; }
		}

		/// <summary>
		/// Paints the outline of the group in the owner's client space, as the page view sets it.
		/// </summary>
		public override void OnPaint(CanvasElementPaintEventArgs e)
		{
			ShapePageView objPageView = e.PageView as ShapePageView;
			OrgChartGroupShape objOwner = this.Owner;
			if (this.IsDropTargetElement && objPageView != null && objOwner != null)
				ShapeUtility.DrawDropTracker(e.Graphics, objPageView, objOwner);
		}
	}
}
