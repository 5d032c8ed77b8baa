/*
 * Tab page that also serves as a wizard progress item, keeping its arranged position and size in
 * one circle rectangle. The explicit IArrangableItem Location and Size setters each replace one
 * half of that rectangle and keep the other.
 */
using System.Drawing;
using Privivan.Drawing;
using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	public class WizardTabPage : TabPageBase, IWizardProgressItem
	{
		/// <summary>
		/// Empty until Location or Size is set through IArrangableItem.
		/// </summary>
		private RectangleF m_rcCircle = new RectangleF();

		public WizardTabPage()
		{
		}

		protected RectangleF CircleRectangle
		{
			get
			{
				return this.m_rcCircle;
			}
			private set
			{
				this.m_rcCircle = value;
			}
		}

		[TypeConverter(typeof(PointFConverter))]
		PointF IArrangableItem.Location
		{
			get
			{
				return this.CircleRectangle.Location;
			}
			set
			{
				this.CircleRectangle = new RectangleF(value, this.CircleRectangle.Size);
			}
		}

		SizeF IArrangableItem.Size
		{
			get
			{
				return this.CircleRectangle.Size;
			}
			set
			{
				this.CircleRectangle = new RectangleF(this.CircleRectangle.Location, value);
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			base.Dispose(bIsDisposing);
		}
	}
}
