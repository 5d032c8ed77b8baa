/*
 * Connects the generic paste pipeline to shape canvases. The sealed override picks the element the
 * pasted content lands on and wraps the subclass's work in a single "Paste shapes" UI transaction.
 * It then passes a CanvasDataObjectFormatPasteArgs to the abstract PasteData. Subclasses supply
 * the format-specific paste and the fallback layer. The transaction is applied with the subclass's
 * result, or cancelled when the subclass throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	public abstract class CanvasDataObjectFormatPasteHandler : DataObjectFormatPasteHandler
	{
		protected CanvasDataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats)
			: base(objFormats)
		{
		}

		/// <summary>
		/// Wraps the single format in a one-element array and hands it to the list constructor.
		/// </summary>
		protected CanvasDataObjectFormatPasteHandler(DataObjectFormat objFormat)
			: this(new DataObjectFormat[1] { objFormat })
		{
		}

		/// <summary>
		/// The returned value is passed to objTransaction.Apply and is also what the outer
		/// PasteData returns.
		/// </summary>
		protected abstract bool PasteData(CanvasDataObjectFormatPasteArgs e);

		/// <summary>
		/// Supplies the drop target when no element lies under the mouse location, or when the
		/// selection is not exactly one shape.
		/// </summary>
		protected abstract ShapePageLayer GetPageLayer(ShapePageView objPageView);

		protected sealed override bool PasteData(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings, DataObjectFormat objFormat, object objData)
		{
			// Only a ShapeCanvasControl is accepted. Any other control, or null, throws before
			// anything is pasted.
			if (!(objControl is ShapeCanvasControl objCanvasControl))
			{
				throw new ArgumentOutOfRangeException("Unable to get ShapeCanvasControl!", "objControl");
			}
			ShapePageView selectedPageView = objCanvasControl.SelectedPageView;
			_ = selectedPageView.Page;
			// This Graphics serves only the hit test in TryGetDropTarget. The args object creates
			// its own Graphics from the canvas control.
			using (Graphics graphics = selectedPageView.CreateGraphics())
			{
				IDropTargetElement objDropTarget = null;
				if ((objSettings.Fields & EDataObjectFormatPasteSettingsFields.MouseLocation) == EDataObjectFormatPasteSettingsFields.MouseLocation)
				{
					PointF pntMouseLocation = objSettings.MouseLocation;
					if (!selectedPageView.TryGetDropTarget(graphics, in pntMouseLocation, out objDropTarget))
					{
						objDropTarget = GetPageLayer(selectedPageView);
					}
				}
				else
				{
					// With no mouse location, exactly one selected shape becomes the target. Zero
					// selected shapes or several fall back to the page layer.
					if (selectedPageView.HasSelectedShapes && selectedPageView.SelectedShapes.Count == 1)
					{
						objDropTarget = selectedPageView.SelectedShapes[0];
					}
					else
					{
						objDropTarget = GetPageLayer(selectedPageView);
					}
				}
				// The target is passed by ref, so this call may replace it before it is stored in
				// the args.
				ShapeUtility.EnsureValidDropTarget(ref objDropTarget);
				graphics.PageUnit = GraphicsUnit.Pixel;
				using (CanvasDataObjectFormatPasteArgs objPasteArgs = new CanvasDataObjectFormatPasteArgs(objDataObject, objSettings, objFormat, objData, selectedPageView, objDropTarget))
				{
					UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(selectedPageView);
					using (UITransaction objTransaction = objUIManager.CreateTransaction("Paste shapes", EUITransactionOptions.Required))
					{
						Exception objException = null;
						bool bPasted = false;
						// Each nested scope is disposed before the transaction is applied or
						// cancelled, so all of their effects stay inside the transaction.
						using (UIUndoControlSuspendLayout.Begin(objUIManager, objCanvasControl))
						{
							using (UIUndoPropertyGridSuspendValueUpdate.Begin(objUIManager, objCanvasControl))
							{
								using (UIUndoSelectedShapes.Begin(objUIManager, selectedPageView))
								{
									using (PathFinder.Suspend(objTransaction, objDropTarget))
									{
										selectedPageView.SelectedShapes.Clear();
										try
										{
											bPasted = PasteData(objPasteArgs);
										}
										catch (Exception objCaughtException)
										{
											// The exception is held instead of rethrown so that
											// every scope unwinds first. Afterwards the
											// transaction is cancelled and the exception is
											// rethrown with its original stack trace.
											objException = objCaughtException;
										}
									}
								}
							}
						}
						if (objException != null)
						{
							objTransaction.Cancel();
							throw ExceptionUtility.PreserveStackTrace(objException);
						}
						// Apply runs on the normal path even when the paste returns false; the
						// flag is passed along with it.
						objTransaction.Apply(bPasted);
						return bPasted;
					}
				}
			}
		}
	}
}
