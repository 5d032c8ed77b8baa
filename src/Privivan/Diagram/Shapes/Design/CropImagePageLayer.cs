/*
 * Canvas layer that hosts an in-place image crop edit. It paints a translucent backdrop over the
 * visible canvas, accepts only crop image and crop view shapes as children, and claims every hit
 * test and intersection query. Its transform is the container transform passed in at construction,
 * and the inverse is computed once, when first asked for. Pressing Return, or any mouse down, up,
 * click or double-click on the layer, closes the owned editor with commit, and disposing the layer
 * disposes that editor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class CropImagePageLayer : ShapePageLayer
	{
		/// <summary>
		/// Owned by this layer: Dispose disposes it and sets it to null, after which closing the
		/// edit does nothing.
		/// </summary>
		private	CropImageInPlaceEditor m_objEditor;

		private	Matrix2D	m_mxContainerTransform;
		/// <summary>
		/// Null until GetInverseTransform first runs. The forward transform is set only in the
		/// constructor, so the cached inverse never goes stale.
		/// </summary>
		private	Matrix2D?	m_mxContainerInverseTransform;

		public CropImagePageLayer(CropImageInPlaceEditor objEditor, in Matrix2D mxContainerTransform)
		{
			m_objEditor				= objEditor;
			m_mxContainerTransform	= mxContainerTransform;
		}

		public sealed override ECanvasPageLayerType LayerType
		{
			get { return(ECanvasPageLayerType.CropImage); }
		}

		public override bool SupportsTransform
		{
			get { return(true); }
		}

		public override Matrix2D GetTransform()
		{
			return(m_mxContainerTransform);
		}

		public override Matrix2D GetInverseTransform()
		{
			if(m_mxContainerInverseTransform == null){Matrix2D mxContainerTransform = GetTransform(); m_mxContainerInverseTransform = mxContainerTransform.GetInverse();}
			return(m_mxContainerInverseTransform.Value);
		}

		protected override void OnPaint(CanvasElementPaintEventArgs e)
		{
			// The backdrop is drawn only on screen, never when printing, previewing or exporting
			// to an image.
			if(e.IsPrinting				== false &&
			   e.IsPreviewControl		== false &&
			   e.IsExportToImage		== false)
			{
				// The as cast yields null for a control that is not a CanvasControl, and then no
				// backdrop is painted.
				CanvasControl objCanvasControl = ((ShapePageView)e.PageView).CanvasControl as CanvasControl;
				if(objCanvasControl != null)
				{
					Rectangle	rctClient = objCanvasControl.ClientRectangle;
					if(rctClient.Width > 0 && rctClient.Height > 0)
					{
						Graphics objGraphics = e.Graphics;

						GraphicsDpiProvider objGraphicsDpiProvider = new GraphicsDpiProvider(objGraphics);
						// The client area is converted to canvas pixels and then adjusted by the
						// page layout's padding before being filled.
						Rectangle rctClip = objCanvasControl.GetCanvasRectangleInPixels(objGraphicsDpiProvider, ref rctClient);
						Padding objCanvasPaddingInPixels = objCanvasControl.PageLayout.PaddingInPixels;
						RectangleUtility.Inflate(ref rctClip, ref objCanvasPaddingInPixels, false);
						if(rctClip.Width > 0 && rctClip.Height > 0)
						{
							using(Matrix mxCanvasTransform = objGraphics.Transform)
							{
								// Clearing the transform lets the pixel rectangle be filled in
								// device space. The saved canvas matrix is restored afterwards, so
								// the base paint below still draws in page space.
								objGraphics.ResetTransform();
								
								SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
								// Smoothing is off for the fill so the rectangle's edges stay
								// hard; the previous mode is put back after the fill.
								objGraphics.SmoothingMode = SmoothingMode.None;

								// An alpha of 200 out of 255 makes the fill about 78% opaque in
								// the canvas back color, so earlier painting shows faintly through
								// it.
								using(Brush objBrush = new SolidBrush(Color.FromArgb(200, objCanvasControl.BackColor)))
								{
									objGraphics.FillRectangle(objBrush, rctClip);
								}

								objGraphics.SmoothingMode = intSmoothingMode;

								objGraphics.Transform = mxCanvasTransform;
							}
						}
					}
				}
			}

			base.OnPaint(e);
		}

		public sealed override bool AllowDropFrom(ICanvasElement objNewChild)
		{
			// Only crop image and crop view shapes may become children, so other shapes cannot be
			// dropped into the layer.
			return(objNewChild is CropImageShape || objNewChild is CropViewShape);
		}

		protected override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			// Limits accepted drag data to the shapes format, and checks the drop against this
			// layer before the base handling runs.
			ShapeUtility.CanDropInContainer(e,
											this,
											EShapeDropInContainerDataObjectFormatOptions.Shapes,
											null);
			base.OnDragOver(e);
		}

		protected override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
		{
			e.TryApplyEffectCursor(true);

			base.OnGiveFeedback(e);
		}

		protected override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			ShapeCanvasControl     objCanvasControl	= (ShapeCanvasControl)e.CanvasControl;
			using(ICustomDataObject objData = CustomDataObjectUtility.GetCustomDataObject(e.Data))
			{
				ShapeDragData objShapeDragData;
				// Nothing is dropped unless the data holds shape drag data with at least one
				// shape.
				if(ShapeDragDataUtility.TryGetShapeDragData(objCanvasControl, objData, out objShapeDragData) == true)
				{
					IShape[] elements = objShapeDragData.Shapes;
					if(elements != null && elements.Length > 0)
					{
						ShapePageView objPageView = (ShapePageView)e.PageView;
						// The shapes are placed using both the page location of the original mouse
						// down and the current drop location.
						ShapeUtility.DropInContainer<IShape>(UIManagerUtility.GetRequiredUIManager(this),
															 e.Graphics,
															 objPageView,
															 objPageView,
															 this,
															 elements,
															 objShapeDragData.MouseDownPageLocation,
															 e.PageLocation);
						// The drop is marked handled here with no drag effect left to report.
						e.Effect	= DragDropEffects.None;
						e.Handled	= true;
					}
				}
			}

			base.OnDragDrop(e);
		}

		protected override void OnKeyDown(CanvasElementKeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				CanvasPageView objPageView = e.PageView;
				// Return commits the crop, and the key press is suppressed so it goes no further.
				EndCropEditInternal(objPageView, bCommit:true);
				e.Handled			= true;
				e.SuppressKeyPress	= true;
			}

			base.OnKeyDown(e);
		}

		protected override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Any mouse button press, release or click on the layer ends the edit with commit,
			// after the base handler has run.
			EndCropEditInternal(e.PageView, bCommit:true);
			e.Handled = true;
		}

		protected override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			base.OnMouseUp(e);

			EndCropEditInternal(e.PageView, bCommit:true);
			e.Handled = true;
		}

		protected override void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			base.OnMouseClick(e);

			EndCropEditInternal(e.PageView, bCommit:true);
			e.Handled = true;
		}

		protected override void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			EndCropEditInternal(e.PageView, bCommit:true);
			e.Handled = true;
		}

		private void EndCropEditInternal(CanvasPageView objPageView, bool bCommit)
		{
			// The page view and commit flag are passed only to Close. The null check covers a
			// layer that has already been disposed.
			if(m_objEditor != null)
			{
				m_objEditor.Close(bCommit);
			}
		}

		public sealed override IShape HitTest(ShapePageView objPageView,
											  Graphics      objGraphics,
											  PointF		pntPageClientLocation,
											  float		    fltHitTestBorderInZoomedScaleUnits,
											  System.Collections.IList	objIgnore,
											  EVisualElementHitTestOptions	intOptions,
											  out bool		bOutHandled)
		{
			// The layer always reports the hit test as handled, whatever the base finds; the
			// base's own handled flag is discarded.
			bOutHandled = true;
			return(base.HitTest(objPageView, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions, out bool _));
		}

		public sealed override bool PopulateIntersectsWith(ShapePageView                   objPageView, 
														   in RectangleF 				   rcPageIntersect, 
														   System.Collections.Generic.IList<IShape> objResult,
														   EVisualElementHitTestOptions	   intOptions,
														   out bool						   bOutHandled)
		{
			// As with HitTest, the intersection query is always claimed by this layer.
			bOutHandled = true;
			return(base.PopulateIntersectsWith(objPageView, in rcPageIntersect, objResult, intOptions, out bool _));
		}

		protected override void Dispose(bool bIsDisposing)
		{
			// The editor is released only on the first disposing call; the base Dispose still runs
			// on every call.
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					if(m_objEditor != null)
					{
						m_objEditor.Dispose();
						m_objEditor = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
