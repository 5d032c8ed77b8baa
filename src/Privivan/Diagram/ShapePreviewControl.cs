/*
 * A canvas navigation control that refreshes its preview whenever the shape selection of its
 * attached ShapeCanvasControl changes. The CanvasControl setter moves the SelectedShapesChanged
 * subscription from the old control to the new one, and Dispose removes it, so a detached or
 * disposed preview stops reacting to that control.
 */
namespace Privivan.Diagram
{
	public class ShapePreviewControl : CanvasNavigationControl
	{
		public ShapePreviewControl()
		{
		}

		public override CanvasControl CanvasControl
		{
			get =>
				base.CanvasControl;
			set
			{
				if (value != this.CanvasControl)
				{
					var objShapeCanvasControl = (this.CanvasControl as ShapeCanvasControl);
					if (objShapeCanvasControl != null)
					{
						objShapeCanvasControl.SelectedShapesChanged -= 
							ShapeControl_SelectedShapesChanged;
					}
					// Controls that are not a ShapeCanvasControl get no subscription.
					base.CanvasControl = value;
					objShapeCanvasControl = (value as ShapeCanvasControl);
					if (objShapeCanvasControl != null)
					{
		                objShapeCanvasControl.SelectedShapesChanged +=
							ShapeControl_SelectedShapesChanged;
					}
				}
			}
		}

		private void ShapeControl_SelectedShapesChanged(
			object sender, 
			SelectedShapesChangedEventArgs e)
		{
			this.UpdatePreview(true);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					var objShapeCanvasControl = (this.CanvasControl as ShapeCanvasControl);
					if (objShapeCanvasControl != null)
					{
						objShapeCanvasControl.SelectedShapesChanged -= 
							ShapeControl_SelectedShapesChanged;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
