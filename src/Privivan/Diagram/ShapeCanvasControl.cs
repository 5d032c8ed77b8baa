/*
 * A scrollable canvas control that shows a shape document and passes mouse, key, focus, paint and
 * drag-and-drop input to the selected toolbox tool before the base canvas gets it. The selected
 * tool falls back lazily to the selection tool. Changing the tool commits any in-place edit and
 * replays enter and move events so the new tool learns where the pointer is. Copy, delete, in-use
 * and in-place editing requests act on the view of the selected page. Drag and clipboard data
 * objects are built from the selected shapes under format names made from option flags plus a
 * postfix. Layout and zoom changes first clear the cached drag-handle bounds of selected shapes on
 * every page that has a view.
 */
namespace Privivan.Diagram
{
	using Privivan.Collections;
	using Privivan.Drawing;
	using Privivan.Drawing.Geometry;
	using Privivan.Ui;
	using Privivan.Ui.Forms;
	using Privivan.Windows.Win32;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using Privivan.Diagram.Shapes;
	using Privivan.Diagram.Shapes.Tools;

	public class ShapeCanvasControl : ScrollableCanvasControl
	{
		#region Static Fields

		public const bool DefaultAllowMultiselect = true;
		public const EShapeDragClipboardFormatOptions DefaultShapeDragFormat = EShapeDragClipboardFormatOptions.Default;
		/// <summary>
		/// The drag and clipboard postfixes differ, so the local drag payload and the clipboard
		/// payload get different format names even when both option flags are equal.
		/// </summary>
		public static readonly string DefaultShapeDragFormatPostfix = "Shapes Drag Internal";
		public const EShapeDragClipboardFormatOptions DefaultShapeClipboardFormat = EShapeDragClipboardFormatOptions.Default;
		public static readonly string DefaultShapeClipboardFormatPostfix = "Shapes";

		#endregion Static Fields

		#region Fields

		/// <summary>
		/// Filled on the first read of SelectionTool; m_objSelectedTool stays null until
		/// SelectedTool is first read or set.
		/// </summary>
		private SelectionToolboxItem m_objSelectionTool = null;
		private ToolboxItemCollection m_objTools = null;
		private ToolboxItem m_objSelectedTool = null;

		#endregion Fields

		#region Events

		/// <summary>
		/// The attribute targets the event's backing delegate field, so subscribers are not
		/// serialized with the control.
		/// </summary>
		[field: NonSerialized]
		public event SelectedShapesChangedEventHandler SelectedShapesChanged;

		[field: NonSerialized]
		public event EventHandler SelectedToolChanged;

		[field: NonSerialized]
		public event ShapePageMouseDownEventHandler ShapeMouseDown;

		[field: NonSerialized]
		public event ShapePageMouseDownEventHandler ShapeMouseClick;

		[field: NonSerialized]
		public event ShapePageMouseDownEventHandler ShapeMouseDoubleClick;

		[field: NonSerialized]
		public event ShapeInPlaceEditorChangingEventHandler InPlaceEditorChanging;

		#endregion Events

		#region Development

		/// <summary>
		/// Initial values come from the same constants named in the DefaultValue attributes, so the
		/// designer treats untouched properties as defaults.
		/// </summary>
		private bool m_bAllowMultiselect = ShapeCanvasControl.DefaultAllowMultiselect;
		private EShapeDragClipboardFormatOptions m_intShapeDragFormat = ShapeCanvasControl.DefaultShapeDragFormat;
		private EShapeDragClipboardFormatOptions m_intShapeClipboardFormat = ShapeCanvasControl.DefaultShapeClipboardFormat;

		public ShapeCanvasControl()
			: base()
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual SelectionToolboxItem SelectionTool
		{
			get
			{
				// Created through the virtual factory on first access, so a derived control can
				// provide its own selection tool.
				if (m_objSelectionTool == null)
				{
					m_objSelectionTool = this.CreateSelectionToolboxItemInstance();
				}

				return m_objSelectionTool;
			}
		}

		protected virtual SelectionToolboxItem CreateSelectionToolboxItemInstance()
		{
			return new SelectionToolboxItem();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolboxItemCollection Tools
		{
			get
			{
				// Created on first access; Dispose disposes this collection, so the control owns
				// it.
				if (m_objTools == null)
				{
					m_objTools = new ToolboxItemCollection();
				}

				return m_objTools;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolboxItem SelectedTool
		{
			get
			{
				// A null field means "use the selection tool". Assigning null therefore reverts to
				// the selection tool on the next read.
				if (m_objSelectedTool == null)
				{
					m_objSelectedTool = this.SelectionTool;
				}

				return m_objSelectedTool;
			}
			set
			{
				// Reassigning the current tool does nothing: no edit is ended and no event fires.
				if (value != m_objSelectedTool)
				{
					m_objSelectedTool = value;
					// Any open in-place edit is committed before the new tool can receive input.
					this.EndInPlaceEdit();

					// MousePosition is in screen coordinates, so it is converted to client
					// coordinates before the bounds test.
					Point pntMouseLocation = MousePosition;
					Point pntClientLocation = this.PointToClient(pntMouseLocation);

					// Only when the pointer is over the control, a synthetic enter and a move at
					// the current position are sent, so the new tool sees the pointer without
					// waiting for real motion. The move carries the buttons held right now, with
					// click count and wheel delta set to 0.
					if (this.ClientRectangle.Contains(pntClientLocation))
					{
						OnMouseEnter(System.EventArgs.Empty);

						OnMouseMove(new MouseEventArgs(Control.MouseButtons,
							0,
							pntClientLocation.X,
							pntClientLocation.Y,
							0));
					}

					// Raised last, after the field is set and the pointer replay is done.
					this.OnSelectedToolChanged(System.EventArgs.Empty);
				}
			}
		}

		protected virtual void OnSelectedToolChanged(System.EventArgs e)
		{
			if (this.SelectedToolChanged != null)
			{
				this.SelectedToolChanged(this, e);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ShapeDocument Document
		{
			get
			{
				// The base document must be a ShapeDocument or null; any other type makes this
				// cast throw.
				return (ShapeDocument)base.Document;
			}
			set
			{
				if (value != this.Document)
				{
					base.Document = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ShapePage SelectedPage
		{
			get
			{
				return (ShapePage)base.SelectedPage;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ShapePageView SelectedPageView
		{
			get
			{
				return (ShapePageView)base.SelectedPageView;
			}
		}

		/// <summary>
		/// Goes through every page of the document, skips pages with no view or no selection, and
		/// drops the cached handle bounds, so they are worked out again under the new layout or
		/// zoom.
		/// </summary>
		private void ClearCachedDragHandlesBoundsInternal()
		{
			if (this.HasDocument)
			{
				CanvasDocument objDocument = this.Document;

				if (objDocument.HasPages)
				{
					for (int i = 0; i < objDocument.Pages.Count; i++)
					{
						CanvasPage objPage = objDocument.Pages[i];
						ShapePageView objPageView;

						if (this.TryGetPageView(objPage, out objPageView))
						{
							if (objPageView.HasSelectedShapes)
							{
								objPageView.SelectedShapes.ClearCachedDragHandlesBounds();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sealed so the cache is always cleared before the base measures; a derived control cannot
		/// skip this step.
		/// </summary>
		protected sealed override void PerformContentLayoutAndMeasure(ControlDrawingContext objContext,
			out SizeF szOutDeviceCanvasSize,
			out SizeF szOutDeviceLayoutSize,
			out SizeF szOutDevicePageSize)
		{
			this.ClearCachedDragHandlesBoundsInternal();

			base.PerformContentLayoutAndMeasure(objContext,
				out szOutDeviceCanvasSize,
				out szOutDeviceLayoutSize,
				out szOutDevicePageSize);
		}

		/// <summary>
		/// Cleared before the base handles the zoom change, so no handle bounds from the old zoom
		/// level survive it.
		/// </summary>
		protected override void OnZoomChanging(EventArgs e)
		{
			this.ClearCachedDragHandlesBoundsInternal();

			base.OnZoomChanging(e);
		}

		[DefaultValue(ShapeCanvasControl.DefaultAllowMultiselect)]
		public bool AllowMultiselect
		{
			get
			{
				return m_bAllowMultiselect;
			}
			set
			{
				if (value != m_bAllowMultiselect)
				{
					m_bAllowMultiselect = value;
					// The canvas is repainted only when the value actually changes.
					this.InvalidateCanvas();
				}
			}
		}

		/// <summary>
		/// Builds a space-separated name from the flagged parts in fixed order: application title,
		/// product version, document name, page name, then the postfix. For example, with
		/// ProductName and PageName set, title "App", page "P1" and postfix "Shapes", the result is
		/// "App P1 Shapes". With no flags, the result is the postfix alone.
		/// </summary>
		protected string GetShapeDragClipboardFormat(EShapeDragClipboardFormatOptions intOptions, string strPostfix)
		{
			StringBuilder sbuilder = new StringBuilder();

			// Each test needs every bit of the flag, so a multi-bit flag value counts only when
			// all its bits are set.
			if ((intOptions & EShapeDragClipboardFormatOptions.ProductName) == EShapeDragClipboardFormatOptions.ProductName)
			{
				sbuilder.Append(ApplicationUtility.Title);
			}

			if ((intOptions & EShapeDragClipboardFormatOptions.ProductVersion) == EShapeDragClipboardFormatOptions.ProductVersion)
			{
				if (sbuilder.Length > 0)
				{
					sbuilder.Append(" ");
				}

				sbuilder.Append(ApplicationUtility.ProductVersion);
			}

			if ((intOptions & EShapeDragClipboardFormatOptions.DocumentName) == EShapeDragClipboardFormatOptions.DocumentName)
			{
				// A missing document, or a blank or whitespace name, adds nothing and no
				// separator.
				if (this.HasDocument && !string.IsNullOrWhiteSpace(this.Document.Name))
				{
					if (sbuilder.Length > 0)
					{
						sbuilder.Append(" ");
					}

					sbuilder.Append(this.Document.Name);
				}
			}

			ShapePage objPage;

			if ((intOptions & EShapeDragClipboardFormatOptions.PageName) == EShapeDragClipboardFormatOptions.PageName)
			{
				// The page part depends on the selected page, so the same control can return
				// different names as the selection moves between pages.
				if (this.TryGetSelectedPage(out objPage))
				{
					if (!string.IsNullOrWhiteSpace(objPage.Name))
					{
						if (sbuilder.Length > 0)
						{
							sbuilder.Append(" ");
						}

						sbuilder.Append(objPage.Name);
					}
				}
			}

			// The separator is added only when some part came before, so the name never starts
			// with a space.
			if (sbuilder.Length > 0)
			{
				sbuilder.Append(" ");
			}

			sbuilder.Append(strPostfix);

			return sbuilder.ToString();
		}

		public string GetShapeDragFormat()
		{
			return this.GetShapeDragClipboardFormat(this.ShapeDragFormat, ShapeCanvasControl.DefaultShapeDragFormatPostfix);
		}

		[DefaultValue(ShapeCanvasControl.DefaultShapeDragFormat)]
		public EShapeDragClipboardFormatOptions ShapeDragFormat
		{
			get
			{
				return m_intShapeDragFormat;
			}
			set
			{
				// The setter only stores the flags. Names are computed on each call to
				// GetShapeDragFormat or GetShapeClipboardFormat, so a change applies to the next
				// data object built.
				if (value != m_intShapeDragFormat)
				{
					m_intShapeDragFormat = value;
				}
			}
		}

		public string GetShapeClipboardFormat()
		{
			return this.GetShapeDragClipboardFormat(this.ShapeClipboardFormat, ShapeCanvasControl.DefaultShapeClipboardFormatPostfix);
		}

		[DefaultValue(ShapeCanvasControl.DefaultShapeClipboardFormat)]
		public EShapeDragClipboardFormatOptions ShapeClipboardFormat
		{
			get
			{
				return m_intShapeClipboardFormat;
			}
			set
			{
				if (value != m_intShapeClipboardFormat)
				{
					m_intShapeClipboardFormat = value;
				}
			}
		}

		protected override void OnPageRemoved(CanvasPage objPage)
		{
			// When the selected page is removed, the tooltip is cleared before the base removes
			// the page, so it cannot keep showing an element from that page.
			if (object.ReferenceEquals(objPage, this.SelectedPage))
			{
				this.UpdateElementTooltipInternal(null);
			}

			base.OnPageRemoved(objPage);
		}

		protected override void OnCanvasElementChanged(CanvasDocumentElementChangedEventArgs e)
		{
			// Only focus changes on elements that are shapes are passed to the shape, and only
			// when the selected page has a view. Every change still reaches the base.
			if (e.ChangeType == ECanvasElementChangeType.Focus)
			{
				IShape objShape = e.Element as IShape;
				ShapePageView objPageView;

				if (objShape != null)
				{
					if (this.TryGetSelectedPageView(out objPageView))
					{
						objShape.Focus(objPageView);
					}
				}
			}

			base.OnCanvasElementChanged(e);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasSelectedShapes
		{
			get
			{
				ShapePageView objPageView;

				if (this.TryGetSelectedPageView(out objPageView))
				{
					return objPageView.HasSelectedShapes;
				}

				return false;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectedShapeCollection SelectedShapes
		{
			get
			{
				ShapePageView objPageView;

				if (this.TryGetSelectedPageView(out objPageView))
				{
					return objPageView.SelectedShapes;
				}

				// Throws when the selected page has no view, so callers check HasPages or
				// HasSelectedShapes before reading this.
				throw new ApplicationException("Weird, no view is available for the selected page!");
			}
		}

		#region Copy/Paste/Delete

		[Browsable(false)]
		public override bool CanPaste
		{
			get
			{
				// Pasting is blocked while this control is the drag source or an in-place edit is
				// open, even when the base would allow it.
				return this.IsUserInputEnabled &&
					!this.IsDragSource &&
					!this.IsInPlaceEditing &&
					base.CanPaste;
			}
		}

		[Browsable(false)]
		public override bool CanPasteSpecial
		{
			get
			{
				return this.IsUserInputEnabled &&
					!this.IsDragSource &&
					!this.IsInPlaceEditing &&
					base.CanPasteSpecial;
			}
		}

		[Browsable(false)]
		public override bool CanCopy
		{
			get
			{
				// True once any selected shape is not a connector and allows copying. A selection
				// of only connectors, or only shapes with AllowCopy false, gives false.
				if (this.HasPages)
				{
					if (this.IsUserInputEnabled)
					{
						if (!this.IsDragSource)
						{
							if (!this.IsInPlaceEditing)
							{
								if (this.HasSelectedShapes)
								{
									SelectedShapeCollection objSelectedShapes = this.SelectedShapes;
									IShape objShape;

									for (int i = 0; i < objSelectedShapes.Count; i++)
									{
										objShape = objSelectedShapes[i];

										if (!(objShape is IConnectorShape))
										{
											if (objShape.AllowCopy)
											{
												return true;
											}
										}
									}
								}
							}
						}
					}
				}

				return false;
			}
		}

		public override void Copy(bool bShouldCopy = false)
		{
			// Callers must check CanCopy first; otherwise this throws NotSupportedException.
			if (!this.CanCopy)
			{
				throw new System.NotSupportedException();
			}

			ShapePageView objPageView = this.SelectedPageView;

			using (WaitCursor objWaitCursor = WaitCursor.Show(this))
			{
				// The selection is copied to an array filtered for copy mode, so later selection
				// changes do not affect the data object.
				IShape[] arrSelectedShapes = objPageView.SelectedShapes.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.Copy).ToArray();
				CustomDataObject objDataObject = this.GetClipboardDataObject(objPageView, arrSelectedShapes);
				IClipboardService objClipboardService = this.UIManager.GetRequiredService<IClipboardService>();

				objClipboardService.SetDataObject(objDataObject, bShouldCopy);

				// When bShouldCopy is true, the data object is disposed right after SetDataObject
				// returns. When it is false, the object is left alive.
				if (bShouldCopy)
				{
					if (objDataObject != null)
					{
						objDataObject.Dispose();
						objDataObject = null;
					}
				}
			}
		}

		[Browsable(false)]
		public override bool CanDelete
		{
			get
			{
				// The && chain stops at HasPages, so SelectedShapes, which can throw, is read only
				// when pages exist.
				return this.HasPages &&
					this.IsUserInputEnabled &&
					!this.IsDragSource &&
					!this.IsInPlaceEditing &&
					this.SelectedShapes.CanDelete;
			}
		}

		public override void Delete()
		{
			// Like Copy, this throws NotSupportedException unless the matching Can check passes.
			if (!this.CanDelete)
			{
				throw new System.NotSupportedException();
			}

			using (WaitCursor objWaitCursor = WaitCursor.Show(this))
			{
				this.SelectedShapes.Delete();
			}
		}

		public override bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
		{
			return this.HasPages &&
				this.IsUserInputEnabled &&
				!this.IsDragSource &&
				!this.IsInPlaceEditing &&
				this.SelectedShapes.CanDeleteSpecial(intOptions);
		}

		#endregion Copy/Paste/Delete

		#region IIsInUse

		[Browsable(false)]
		public override bool IsInUse
		{
			get
			{
				// Short-circuits on HasPages so SelectedShapes is not read when there are no
				// pages.
				return this.HasPages && this.SelectedShapes.IsInUse;
			}
		}

		public override System.Collections.Generic.IEnumerable<IUIObjectInUse> GetInUse()
		{
			if (this.HasPages)
			{
				return this.SelectedShapes.GetInUse();
			}

			// An empty array, not null, when there are no pages, so callers can always enumerate
			// the result.
			return new IUIObjectInUse[0];
		}

		#endregion IIsInUse

		#region In Place Editing

		public bool IsInPlaceEditing
		{
			get
			{
				if (this.HasPages)
				{
					ShapePageView objPageView;

					if (this.TryGetSelectedPageView(out objPageView))
					{
						return objPageView.IsInPlaceEditing;
					}
				}

				return false;
			}
		}

		public void EndInPlaceEdit()
		{
			ShapePageView objPageView;

			if (this.HasPages)
			{
				if (this.TryGetSelectedPageView(out objPageView))
				{
					this.EndInPlaceEdit(objPageView);
				}
			}
		}

		/// <summary>
		/// Passing true to the page view commits the edit. CancelInPlaceEdit passes false to
		/// discard it instead. Both do nothing when no edit is open.
		/// </summary>
		public void EndInPlaceEdit(ShapePageView objPageView)
		{
			if (objPageView.IsInPlaceEditing)
			{
				objPageView.EndInPlaceEdit(true);
			}
		}

		public void CancelInPlaceEdit()
		{
			ShapePageView objPageView;

			if (this.HasPages)
			{
				if (this.TryGetSelectedPageView(out objPageView))
				{
					this.CancelInPlaceEdit(objPageView, true);
				}
			}
		}

		private void CancelInPlaceEdit(ShapePageView objPageView, bool bActivateSelection)
		{
			if (objPageView.IsInPlaceEditing)
			{
				objPageView.EndInPlaceEdit(false);
			}
		}

		/// <summary>
		/// A public entry point, so code outside the control can raise InPlaceEditorChanging
		/// through the virtual handler.
		/// </summary>
		public void FireOnInPlaceEditorChanging(ShapeInPlaceEditorChangingEventArgs e)
		{
			this.OnInPlaceEditorChanging(e);
		}

		protected virtual void OnInPlaceEditorChanging(ShapeInPlaceEditorChangingEventArgs e)
		{
			if (this.InPlaceEditorChanging != null)
			{
				this.InPlaceEditorChanging(this, e);
			}
		}

		#endregion In Place Editing

		/// <summary>
		/// These internal Fire methods let other types in the assembly raise the control's events
		/// through the overridable On methods.
		/// </summary>
		internal void FireOnSelectedShapesChanged(SelectedShapesChangedEventArgs e)
		{
			this.OnSelectedShapesChanged(e);
		}

		protected virtual void OnSelectedShapesChanged(SelectedShapesChangedEventArgs e)
		{
			if (this.SelectedShapesChanged != null)
			{
				this.SelectedShapesChanged(this, e);
			}
		}

		internal void FireOnShapeMouseDown(ShapePageMouseEventArgs e)
		{
			this.OnShapeMouseDown(e);
		}

		protected virtual void OnShapeMouseDown(ShapePageMouseEventArgs e)
		{
			if (this.ShapeMouseDown != null)
			{
				this.ShapeMouseDown(this, e);
			}
		}

		internal void FireOnShapeMouseClick(ShapePageMouseEventArgs e)
		{
			this.OnShapeMouseClick(e);
		}

		protected virtual void OnShapeMouseClick(ShapePageMouseEventArgs e)
		{
			if (this.ShapeMouseClick != null)
			{
				this.ShapeMouseClick(this, e);
			}
		}

		internal void FireOnShapeMouseDoubleClick(ShapePageMouseEventArgs e)
		{
			this.OnShapeMouseDoubleClick(e);
		}

		protected virtual void OnShapeMouseDoubleClick(ShapePageMouseEventArgs e)
		{
			if (this.ShapeMouseDoubleClick != null)
			{
				this.ShapeMouseDoubleClick(this, e);
			}
		}

		/// <summary>
		/// Grows the base rectangle by 35 on every side. For example, X 10, Y 10, 100 by 50 becomes
		/// X -25, Y -25, 170 by 120. A result with negative width or height collapses to zero size.
		/// Returns false, with no rectangle, when the base finds none.
		/// </summary>
		public override bool TryGetElementInvalidateRectangle(ICanvasElement objElement, IDpiProvider objDpiProvider, out RectangleF rcOutInvalidate)
		{
			rcOutInvalidate = default;

			if (!base.TryGetElementInvalidateRectangle(objElement, objDpiProvider, out rcOutInvalidate))
			{
				return false;
			}

			float flOffset = 35;

			rcOutInvalidate.X -= flOffset;
			rcOutInvalidate.Y -= flOffset;
			rcOutInvalidate.Width += flOffset * 2;
			rcOutInvalidate.Height += flOffset * 2;

			if (rcOutInvalidate.Width < 0 || rcOutInvalidate.Height < 0)
			{
				rcOutInvalidate.Width = 0;
				rcOutInvalidate.Height = 0;
			}

			return true;
		}

		#region Mouse Events

		protected override void OnCanvasMouseDown(CanvasElementMouseEventArgs e)
		{
			this.SelectedTool.OnMouseDown(e);
			// A press that a shape handled (its menu opened) is not the canvas's own press.
			if (e.Handled == false)
				base.OnCanvasMouseDown(e);
		}

		protected override void OnCanvasMouseUp(CanvasElementMouseEventArgs e)
		{
			// Unlike mouse down, this handler and the ones below always call the base after the
			// tool, whatever the tool did with the event.
			this.SelectedTool.OnMouseUp(e);
			base.OnCanvasMouseUp(e);
		}

		protected override void OnCanvasMouseEnter(CanvasElementEventArgs e)
		{
			this.SelectedTool.OnMouseEnter(e);
			base.OnCanvasMouseEnter(e);
		}

		protected override void OnCanvasMouseMove(CanvasElementMouseEventArgs e)
		{
			this.SelectedTool.OnMouseMove(e);
			base.OnCanvasMouseMove(e);
		}

		protected override void OnCanvasMouseLeave(CanvasElementEventArgs e)
		{
			this.SelectedTool.OnMouseLeave(e);
			base.OnCanvasMouseLeave(e);
		}

		protected override void OnCanvasMouseClick(CanvasElementMouseEventArgs e)
		{
			this.SelectedTool.OnMouseClick(e);
			base.OnCanvasMouseClick(e);
		}

		protected override void OnCanvasMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			this.SelectedTool.OnMouseDoubleClick(e);
			base.OnCanvasMouseDoubleClick(e);
		}

		protected override void OnCanvasMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			this.SelectedTool.OnMouseCaptureReleased(e);
			base.OnCanvasMouseCaptureReleased(e);
		}

		protected override void OnCanvasGotFocus(VisualElementGotLostFocusEventArgs e)
		{
			this.SelectedTool.OnGotFocus(e);
			base.OnCanvasGotFocus(e);
		}

		protected override void OnCanvasLostFocus(VisualElementGotLostFocusEventArgs e)
		{
			this.SelectedTool.OnLostFocus(e);
			base.OnCanvasLostFocus(e);
		}

		#endregion Mouse Events

		#region Key Events

		protected override void QueryCanvasIsInputKey(CanvasElementPreKeyEventArgs e)
		{
			// The base is not called, so the selected tool alone decides whether a key counts as
			// input.
			this.SelectedTool.QueryIsInputKey(e);
		}

		protected override void QueryCanvasIsInputChar(CanvasElementPreKeyPressEventArgs e)
		{
			// As with keys, only the selected tool decides which characters count as input.
			this.SelectedTool.QueryIsInputChar(e);
		}

		protected override void OnCanvasKeyDown(CanvasElementKeyEventArgs e)
		{
			this.SelectedTool.OnKeyDown(e);
			base.OnCanvasKeyDown(e);
		}

		protected override void OnCanvasKeyUp(CanvasElementKeyEventArgs e)
		{
			this.SelectedTool.OnKeyUp(e);
			base.OnCanvasKeyUp(e);
		}

		protected override void OnCanvasKeyPress(CanvasElementKeyPressEventArgs e)
		{
			this.SelectedTool.OnKeyPress(e);
			base.OnCanvasKeyPress(e);
		}

		#endregion Key Events

		/// <summary>
		/// Graphics.Transform and Graphics.Clip return copies, so they are disposed here. They are
		/// put back after each stage, so the tool's pre-paint, the base paint and the tool's
		/// post-paint each start from the same transform and clip.
		/// </summary>
		protected override void OnPaintControl(ControlDrawingContext e)
		{
			ShapePageView objPageView;

			if (this.TryGetSelectedPageView(out objPageView))
			{
				Graphics objGraphics = e.Graphics;

				using (Matrix objOldTransform = objGraphics.Transform)
				{
					using (Region objOldClip = objGraphics.Clip)
					{
						this.SelectedTool.OnBeforePaint(objPageView, e);
						objGraphics.Transform = objOldTransform;
						objGraphics.Clip = objOldClip;

						base.OnPaintControl(e);
						objGraphics.Transform = objOldTransform;
						objGraphics.Clip = objOldClip;

						this.SelectedTool.OnAfterPaint(objPageView, e);
						// The clip is restored here, while the saved region is still alive. The
						// transform is restored after the inner using block.
						objGraphics.Clip = objOldClip;
					}

					objGraphics.Transform = objOldTransform;
				}
			}
			else
			{
				// With no selected page view, the tool takes no part in painting.
				base.OnPaintControl(e);
			}
		}

		#region Drag and Drop

		protected override void OnCanvasDragEnter(DropTargetElementDragEventArgs e)
		{
			// Drag handlers follow the same pattern: the tool runs first, then the base always
			// runs.
			this.SelectedTool.OnDragEnter(e);
			base.OnCanvasDragEnter(e);
		}

		protected override void OnCanvasDragOver(DropTargetElementDragEventArgs e)
		{
			this.SelectedTool.OnDragOver(e);
			base.OnCanvasDragOver(e);
		}

		protected override void OnCanvasDragLeave(DropTargetElementEventArgs e)
		{
			this.SelectedTool.OnDragLeave(e);
			base.OnCanvasDragLeave(e);
		}

		protected override void OnCanvasDragDrop(DropTargetElementDragEventArgs e)
		{
			this.SelectedTool.OnDragDrop(e);
			base.OnCanvasDragDrop(e);
		}

		protected override void OnCanvasGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
		{
			this.SelectedTool.OnGiveFeedback(e);
			base.OnCanvasGiveFeedback(e);
		}

		/// <summary>
		/// Joins the document's file name, the document name and the page name with "!", skipping
		/// blank parts. For example, file "plan.dgm", a blank document name and page "P1" give
		/// "plan.dgm!P1".
		/// </summary>
		protected virtual string GetSourceName(ShapePage objPage)
		{
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();

			if (this.HasDocument)
			{
				CanvasDocument objDocument = this.Document;
				IFileInformationService objFileInformationService;

				if (objDocument.TryGetService(out objFileInformationService))
				{
					string strFile = objFileInformationService.Filename;

					if (!string.IsNullOrWhiteSpace(strFile))
					{
						if (sbuilder.Length > 0)
						{
							sbuilder.Append("!");
						}

						sbuilder.Append(strFile);
					}
				}

				if (!string.IsNullOrWhiteSpace(objDocument.Name))
				{
					if (sbuilder.Length > 0)
					{
						sbuilder.Append("!");
					}

					sbuilder.Append(objDocument.Name);
				}
			}

			if (!string.IsNullOrWhiteSpace(objPage.Name))
			{
				if (sbuilder.Length > 0)
				{
					sbuilder.Append("!");
				}

				sbuilder.Append(objPage.Name);
			}

			return sbuilder.ToString();
		}

		/// <summary>
		/// Registers a delegate that builds the descriptor: the source name, the selection frame
		/// from transformed path bounds on the page, and both in page units. Location is set only
		/// when both mouse coordinates are above 0, and Size only when the frame has positive width
		/// and height; otherwise they are null.
		/// </summary>
		protected void SetObjectDescriptor(ICustomDataObject objDataObject, ShapePageView objPageView, IShape[] arrSelectedShapes, PointF pntMouseDownPageLocation)
		{
			CustomDataObjectUtility.SetObjectDescriptor(objDataObject,
				delegate (out ObjectDescriptor objOutObjectDescriptor)
				{
					ShapePage objPage = objPageView.Page;
					RectangleF rcFrame = VisualElementUtility.GetParentBounds(arrSelectedShapes, objPage, EElementBoundType2D.TransformedPathBounds);
					SizeF szFrame = rcFrame.Size;

					objOutObjectDescriptor = new ObjectDescriptor()
					{
						FullUserTypeName = ObjectDescriptor.DefaultFullUserTypeName,
						SourceName = this.GetSourceName(objPage),
						Status = 0,
						DrawAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT,
						Location = pntMouseDownPageLocation.X > 0 && pntMouseDownPageLocation.Y > 0 ? new ScaleUnitPointF(ref pntMouseDownPageLocation, objPage.Unit) : null,
						Size = rcFrame.Width > 0 && rcFrame.Height > 0 ? new ScaleUnitSizeF(ref szFrame, objPage.Unit) : null,
					};

					return true;
				},
				false,
				ECustomDataObjectScope.Remote);
		}

		/// <summary>
		/// Returns false here, so no native shape clipboard format is written unless a derived
		/// control supplies a serializer.
		/// </summary>
		protected virtual bool TryGetClipboardFormatSerializer(out ShapeClipboardDataObjectFormatSerializer objOutSerializer)
		{
			objOutSerializer = null;

			return false;
		}

		/// <summary>
		/// Always returns a data object tagged with this control as owner. A null or empty array
		/// yields only that tag. With shapes, the drag format is added in local scope. When no
		/// in-place edit is open, the descriptor, the optional clipboard format, a bitmap, a
		/// metafile and a virtual-file drop are also added in remote scope. All of them share one
		/// ShapeDragData.
		/// </summary>
		public virtual CustomDataObject GetDragDataObject(ShapePageView objPageView, IShape[] arrSelectedShapes, PointF pntMouseDownPageLocation)
		{
			CustomDataObject objDataObject = new CustomDataObject();

			CustomDataObjectUtility.SetOwnerControl(objDataObject, this);

			if (arrSelectedShapes != null)
			{
				if (arrSelectedShapes.Length > 0)
				{
					ShapePage objPage = objPageView.Page;
					string strShapeDragFormat = this.GetShapeDragFormat();
					string strShapeClipboardFormat = this.GetShapeClipboardFormat();
					ShapeDragData objDragData = new ShapeDragData(this, arrSelectedShapes, pntMouseDownPageLocation);

					objDataObject.SetData(strShapeDragFormat,
						objDragData,
						ShapeDragDataObjectFormatSerializer.Default,
						true,
						ECustomDataObjectScope.Local);

					if (!this.IsInPlaceEditing)
					{
						this.SetObjectDescriptor(objDataObject, objPageView, arrSelectedShapes, pntMouseDownPageLocation);
						ShapeClipboardDataObjectFormatSerializer objSerializer;

						if (this.TryGetClipboardFormatSerializer(out objSerializer))
						{
							objDataObject.SetData(strShapeClipboardFormat,
								objDragData,
								objSerializer,
								true,
								ECustomDataObjectScope.Remote);
						}

						CustomDataObjectUtility.SetData(objDataObject,
							objDragData,
							ShapeBitmapDataObjectFormatSerializer.Default,
							true,
							ECustomDataObjectScope.Remote);

						CustomDataObjectUtility.SetData(objDataObject,
							objDragData,
							ShapeMetafileDataObjectFormatSerializer.Default,
							true,
							ECustomDataObjectScope.Remote);

						CustomDataObjectUtility.SetAutoGenerateVirtualFileDrop(objDataObject, DragDropEffects.Copy);
					}
				}
			}

			return objDataObject;
		}

		/// <summary>
		/// Mirrors GetDragDataObject without the local drag format and without the in-place-editing
		/// check. The mouse location is (0, 0), so the descriptor gets no Location.
		/// </summary>
		public virtual CustomDataObject GetClipboardDataObject(ShapePageView objPageView, IShape[] arrSelectedShapes)
		{
			CustomDataObject objDataObject = new CustomDataObject();

			CustomDataObjectUtility.SetOwnerControl(objDataObject, this);

			if (arrSelectedShapes != null)
			{
				if (arrSelectedShapes.Length > 0)
				{
					string strShapeClipboardFormat = this.GetShapeClipboardFormat();
					PointF pntMouseDownPageLocation = new PointF();
					ShapeDragData objDragData = new ShapeDragData(this, arrSelectedShapes, pntMouseDownPageLocation);

					this.SetObjectDescriptor(objDataObject, objPageView, arrSelectedShapes, pntMouseDownPageLocation);

					ShapeClipboardDataObjectFormatSerializer objSerializer;

					if (this.TryGetClipboardFormatSerializer(out objSerializer))
					{
						objDataObject.SetData(strShapeClipboardFormat,
							objDragData,
							objSerializer,
							true,
							ECustomDataObjectScope.Remote);
					}

					CustomDataObjectUtility.SetData(objDataObject,
						objDragData,
						ShapeBitmapDataObjectFormatSerializer.Default,
						true,
						ECustomDataObjectScope.Remote);

					CustomDataObjectUtility.SetData(objDataObject,
						objDragData,
						ShapeMetafileDataObjectFormatSerializer.Default,
						true,
						ECustomDataObjectScope.Remote);

					CustomDataObjectUtility.SetAutoGenerateVirtualFileDrop(objDataObject, DragDropEffects.Copy);
				}
			}

			return objDataObject;
		}

		#endregion Drag and Drop

		#endregion Development

		protected override void Dispose(bool bIsDisposing)
		{
			// Cleanup runs only on the first Dispose call made with bIsDisposing true. The base
			// Dispose is still called every time.
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objSelectedTool = null;
					m_objSelectionTool = null;

					if (m_objTools != null)
					{
						// The tools collection is disposed because the control created it. The
						// tool fields are only set to null.
						m_objTools.Dispose();
						m_objTools = null;
					}

					// Subscriber lists are cleared so handlers do not keep outside objects
					// reachable through a disposed control.
					this.SelectedShapesChanged = null;

					this.ShapeMouseDown = null;
					this.ShapeMouseClick = null;
					this.ShapeMouseDoubleClick = null;

					this.InPlaceEditorChanging = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
