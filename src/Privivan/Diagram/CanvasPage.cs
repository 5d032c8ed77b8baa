/*
 * Models one printable diagram page: its paper size, orientation and margins, its snap grid, and a
 * stack of layers that receive every input event the page gets. The page has no position, rotation
 * or element transform of its own. Its origin is fixed at 0,0 and its size is the paper size, with
 * width and height swapped in landscape. The page transform, the paper size, the print document
 * and the render document are all created lazily on first read. Setting the paper size sets the
 * transform's scale mode to the paper unit. Changes to paper size, margins or orientation raise
 * SizeChanged and then run layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Printing;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
	/// <summary>
	/// The two UIObjectName attributes register the singular (Default) and plural display-name
	/// entries for this type.
	/// </summary>
	[UIObjectName(typeof(CanvasPage), "DisplayName", Default = true)]
	[UIObjectName(typeof(CanvasPage), "DisplayNamePlural", Plural = true)]
	public class CanvasPage : VisualElement
	{
		#region Construction and Destruction

		/// <summary>
		/// Nothing is set up here; every piece of state that needs a value is built on first access
		/// by its property.
		/// </summary>
		public CanvasPage()
		{
		}

		#endregion
		#region Fields

		/// <summary>
		/// A null name is the default value that the DefaultValue attribute on Name reports.
		/// </summary>
		private const string DefaultName = null;

		/// <summary>
		/// Matches the zero value of m_bUseGrid, so a new page does not snap to its grid.
		/// </summary>
		public const bool DefaultUseGrid = false;

		private string m_strName;
		/// <summary>
		/// Null until PaperSize is read or set, and again after ResetPaperSize; HasPaperSize tests
		/// exactly this field.
		/// </summary>
		private PaperSizeF m_objPaperSize;
		/// <summary>
		/// Stored for portrait orientation; GetPaperMargins transposes them when landscape is
		/// requested.
		/// </summary>
		private PaddingF m_objPaperMargins;
		/// <summary>
		/// Grid cell size in page units; a zero or negative component turns snapping off for that
		/// axis in the SnapToGrid overloads.
		/// </summary>
		private SizeF m_szGridSize;
		private bool m_bUseGrid;
		private EPaperOrientation m_intOrientation;
		/// <summary>
		/// Built on first use by PageTransform; the PaperSize setter keeps its ScaleMode equal to
		/// the paper unit.
		/// </summary>
		private ScaleModeTransform2D m_objPageTransform;
		/// <summary>
		/// Built lazily by PrintDocument and disposed together with the page.
		/// </summary>
		private CanvasPagePrintDocument m_objPrintDocument;
		/// <summary>
		/// Built lazily by RenderDocument and disposed together with the page.
		/// </summary>
		private CanvasPageRenderDocument m_objRenderDocument;

		#endregion
		#region Event propagation over the layers collection

		/// <see cref="UIElement.OnGotFocus"/>
		protected override void OnGotFocus(VisualElementGotLostFocusEventArgs e)
		{
			// Layers are walked from the last index to the first, so the topmost layer sees the
			// event first. Invisible layers are skipped, and the walk stops as soon as a layer
			// marks the event handled. Every input handler below follows this same pattern.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						// The same event args object is passed to every layer, so a layer that
						// sets Handled stops the layers under it from seeing the event.
						objElement.OnGotFocus(e);
						if(e.Handled)
							break;
					}
				}
			}
			// The base handler runs after the layers whether or not one of them handled the event.
			base.OnGotFocus(e);
		}

		/// <see cref="UIElement.OnLostFocus"/>
		protected override void OnLostFocus(VisualElementGotLostFocusEventArgs e)
		{
			// Same top-down walk as OnGotFocus; losing focus goes to the same visible layers in
			// the same order.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnLostFocus(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnLostFocus(e);
		}

		/// <see cref="UIElement.OnDragEnter"/>
		protected override void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			// Drag events also require AllowDrop on the layer. They are dispatched through the
			// public Fire methods of IDropTargetElement rather than through the protected
			// handlers.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IDropTargetElement objElement = this.Layers[i];
					if(objElement.Visible && objElement.AllowDrop)
					{
						// A layer that handles DragEnter ends the walk, so the layers below it get
						// no DragEnter for this drag.
						objElement.FireOnDragEnter(e);
						if(e.Handled)
							break;
					}
				}
			}
			// The page's own drag handling runs last, after any layer had its chance.
			base.OnDragEnter(e);
		}

		/// <see cref="UIElement.OnDragOver"/>
		protected override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			// Layers are checked on every DragOver, so a layer whose Visible or AllowDrop changes
			// during a drag is included or left out at once.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IDropTargetElement objElement = this.Layers[i];
					if(objElement.Visible && objElement.AllowDrop)
					{
						objElement.FireOnDragOver(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnDragOver(e);
		}

		/// <see cref="UIElement.OnDragDrop"/>
		protected override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			// The drop is offered top-down, and the first visible layer that accepts drops and
			// sets Handled takes it.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IDropTargetElement objElement = this.Layers[i];
					if(objElement.Visible && objElement.AllowDrop)
					{
						objElement.FireOnDragDrop(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnDragDrop(e);
		}

		/// <see cref="UIElement.OnDragLeave"/>
		protected override void OnDragLeave(DropTargetElementEventArgs e)
		{
			// DragLeave uses the same top-down walk with the same Visible and AllowDrop filter as
			// DragEnter.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IDropTargetElement objElement = this.Layers[i];
					if(objElement.Visible && objElement.AllowDrop)
					{
						objElement.FireOnDragLeave(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnDragLeave(e);
		}

		/// <see cref="UIElement.OnGiveFeedback"/>
		protected override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
		{
			// Feedback (such as the cursor shape) is asked from the topmost accepting layer first.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IDropTargetElement objElement = this.Layers[i];
					if(objElement.Visible && objElement.AllowDrop)
					{
						objElement.FireOnGiveFeedback(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnGiveFeedback(e);
		}

		/// <see cref="UIElement.OnMouseDown"/>
		protected override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			// Mouse events are filtered only by Visible; the shown code passes the coordinates
			// unchanged and does no hit test here.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseDown(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <see cref="UIElement.OnMouseUp"/>
		protected override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			// MouseUp follows the same order as MouseDown, so the topmost visible layer gets the
			// first chance at both.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseUp(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseUp(e);
		}

		/// <see cref="UIElement.OnMouseMove"/>
		protected override void OnMouseMove(CanvasElementMouseEventArgs e)
		{
			// MouseMove can fire often; each call walks the layers until one handles it.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseMove(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <see cref="UIElement.OnMouseClick"/>
		protected override void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			// Click reaches the layers top-down and stops at the first one that handles it.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseClick(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseClick(e);
		}

		/// <see cref="UIElement.OnMouseDoubleClick"/>
		protected override void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			// DoubleClick uses the same top-down dispatch as Click.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseDoubleClick(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseDoubleClick(e);
		}

		/// <see cref="UIElement.OnMouseEnter"/>
		protected override void OnMouseEnter(CanvasElementEventArgs e)
		{
			// MouseEnter goes to visible layers only; a hidden layer gets no enter notice.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseEnter(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseEnter(e);
		}

		/// <see cref="UIElement.OnMouseLeave"/>
		protected override void OnMouseLeave(CanvasElementEventArgs e)
		{
			// MouseLeave uses the same dispatch as MouseEnter.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseLeave(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseLeave(e);
		}

		/// <see cref="UIElement.OnMouseCaptureReleased"/>
		protected override void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			// Capture release is passed on like any mouse event and can be stopped by a layer that
			// handles it.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnMouseCaptureReleased(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnMouseCaptureReleased(e);
		}

		/// <see cref="UIElement.OnKeyDown"/>
		protected override void OnKeyDown(CanvasElementKeyEventArgs e)
		{
			// Keys go to visible layers top-down, without checking which layer has focus.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnKeyDown(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnKeyDown(e);
		}
		
		/// <see cref="UIElement.OnKeyUp"/>
		protected override void OnKeyUp(CanvasElementKeyEventArgs e)
		{
			// KeyUp uses the same order as KeyDown.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnKeyUp(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnKeyUp(e);
		}
		
		/// <see cref="UIElement.OnKeyPress"/>
		protected override void OnKeyPress(CanvasElementKeyPressEventArgs e)
		{
			// KeyPress is stopped by the first layer that sets Handled, as with KeyDown.
			if(SupportsChildren && HasLayers)
			{
				for(int i=(Layers.Count - 1); i>=0; i--)
				{
					IVisualElement objElement = this.Layers[i];
					if(objElement.Visible)
					{
						objElement.OnKeyPress(e);
						if(e.Handled)
							break;
					}
				}
			}
			base.OnKeyPress(e);
		}

		#endregion
		#region Transforming

		/// <summary>
		/// Lazily creates the transform through the virtual factory, so a subclass can supply a
		/// derived transform type.
		/// </summary>
		protected ScaleModeTransform2D PageTransform
		{ get
			{
				// Until PaperSize is set through its setter, the transform keeps the ScaleMode its
				// constructor gave it.
				if(m_objPageTransform == null)
					m_objPageTransform = CreatePageTransformInstance();
				return m_objPageTransform;
			}
		}

		/// <summary>Create instance of <see cref="ScaleModeTransform2D"/> for transformation of page coordinates.</summary>
		protected virtual ScaleModeTransform2D CreatePageTransformInstance()
		{
			// A plain transform; its ScaleMode is set later from the paper unit.
			return new ScaleModeTransform2D();
		}

		/// <summary>Gets whether element has transformation.</summary>
		/// <remarks>Returns always false here.</remarks>
		public sealed override bool SupportsTransform
		{ get { return false; } }

		/// <summary>Gets transformation matrix.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override Matrix2D GetTransform()
		{ return PageTransform.GetValue(); }

		/// <summary>
		/// Passes the DPI provider on to the transform, unlike the sealed parameterless override;
		/// both read the same PageTransform.
		/// </summary>
		public Matrix2D GetTransform(IDpiProvider objDpiProvider)
		{ return PageTransform.GetValue(objDpiProvider); }

		/// <summary>Gets inverse transformation matrix.</summary>
		/// <returns>Inverse transform.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override Matrix2D GetInverseTransform()
		{ return PageTransform.GetInverse(); }

		/// <summary>
		/// Inverse of the DPI-aware matrix from GetTransform(IDpiProvider), computed by the same
		/// transform object.
		/// </summary>
		public Matrix2D GetInverseTransform(IDpiProvider objDpiProvider)
		{ return PageTransform.GetInverse(objDpiProvider); }

		#endregion
		#region Transforming - Host Page

		/// <summary>
		/// Delegates to CanvasElementUtility with this page as the parent. The point is changed in
		/// place, and the bool result is returned as is.
		/// </summary>
		public bool ElementToPage(ICanvasElement objElement, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{ return CanvasElementUtility.ElementToParent(objElement, this, intOptions, ref pntInOutLocation); }
		/// <summary>
		/// Value form of the call above; the success flag is dropped, so on failure the caller gets
		/// whatever the ref call left in the point.
		/// </summary>
		public PointF ElementToPage(ICanvasElement objElement, ETransformOptions intOptions, PointF pntLocation)
		{
			this.ElementToPage(objElement, intOptions, ref pntLocation);
			return pntLocation;
		}

		/// <summary>
		/// Reverse direction: maps a page point into the element's own coordinates through
		/// CanvasElementUtility.ParentToElement.
		/// </summary>
		public bool PageToElement(ICanvasElement objElement, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{ return CanvasElementUtility.ParentToElement(objElement, this, intOptions, ref pntInOutLocation); }
		/// <summary>
		/// Value form of the reverse call; the success flag is dropped here as well.
		/// </summary>
		public PointF PageToElement(ICanvasElement objElement, ETransformOptions intOptions, PointF pntLocation)
		{
			this.PageToElement(objElement, intOptions, ref pntLocation);
			return pntLocation;
		}
		/// <summary>
		/// Unlike the value form, a failed mapping yields an empty point (0,0) and false, never a
		/// partly mapped point.
		/// </summary>
		public bool PageToElement(ICanvasElement objElement, ETransformOptions intOptions, PointF pntPageLocation, out PointF pntOutElementLocation)
		{
			if(this.PageToElement(objElement, intOptions, ref pntPageLocation))
			{
				pntOutElementLocation = pntPageLocation;
				return true;
			}
			pntOutElementLocation = new PointF();
			return false;
		}

		#endregion
		#region Transforming - Client Rectangle

		/// <summary>Transform page coordinates to page client coordinates.</summary>
		public PointF PageToPageClientRectangle(PointF pntPageLocation)
		{
			// Value form of the ref overload below.
			this.PageToPageClientRectangle(ref pntPageLocation);
			return pntPageLocation;
		}
		/// <summary>Transform page coordinates to page client coordinates.</summary>
		public void PageToPageClientRectangle(ref PointF pntInOutPageLocation)
		{
			// SupportsClientRectangle is sealed to false further down, so on a page this offset is
			// never applied and the point comes back unchanged.
			if(this.SupportsClientRectangle)
			{
				RectangleF rcClientRectangle = this.ClientRectangle;
				// When applied, this subtracts the client origin: a client rectangle at (10,20)
				// would move (15,25) to (5,5).
				PointUtility.OffsetF(ref pntInOutPageLocation, -rcClientRectangle.X, -rcClientRectangle.Y);
			}
		}

		#endregion
		#region Transform geometry

		/// <summary>
		/// The page origin is fixed; reading gives (0,0) and setting throws NotSupportedException.
		/// The property is hidden from the property grid and from both serializers.
		/// </summary>
		[Browsable(false)]
		[TypeConverter(typeof(PointFConverter))]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public sealed override PointF Location
		{
			get { return PointF.Empty; }
			set { throw new NotSupportedException(); }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public sealed override SizeF Size
		{
			// Size follows paper and orientation: a 210 x 297 paper reads as 297 x 210 in
			// landscape. Setting it throws; change PaperSize or Orientation instead.
			get { return this.GetSize(this.Orientation); }
			set { throw new NotSupportedException(); }
		}

		public sealed override RectangleF Bounds
		{
			// Built from Size with origin (0,0); setting throws like Location and Size.
			get { return new RectangleF(PointF.Empty, this.Size); }
			set { throw new NotSupportedException(); }
		}

		#endregion
		#region Snapping

		/// <summary>Gets or sets grid size.</summary>
		/// <remarks>Size of grid in canvas units relative to page at scale one.</remarks>
		public virtual SizeF GridSize
		{
			// Returns the stored grid size even when UseGrid is false; the snap overloads without
			// a grid argument check UseGrid themselves.
			get { return m_szGridSize; }
			set
			{
				// Nothing is raised when the value is unchanged. The changing notice uses
				// ElementStatusChanged and the changed notice uses ElementChanged.
				if(m_szGridSize != value)
				{
					this.OnPropertyChanging("GridSize",
						ECanvasElementChangeOptions.ElementStatusChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_szGridSize = value;
					this.OnPropertyChanged("GridSize",
						ECanvasElementChangeOptions.ElementChanged,
						ECanvasElementChangeType.PositionAndSize);
				}
			}
		}

		/// <summary>Gets or sets whether mouse operations snap to grid.</summary>
		public bool UseGrid
		{
			get { return m_bUseGrid; }
			set
			{
				// Same notification pair as GridSize. Toggling the flag does not move any existing
				// element; it only affects later snap calls.
				if(m_bUseGrid != value)
				{
					this.OnPropertyChanging("UseGrid",
						ECanvasElementChangeOptions.ElementStatusChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_bUseGrid = value;
					this.OnPropertyChanged("UseGrid",
						ECanvasElementChangeOptions.ElementChanged,
						ECanvasElementChangeType.PositionAndSize);
				}
			}
		}

		/// <summary>
		/// Snaps only when both grid dimensions are positive, so a zero grid leaves the point
		/// untouched.
		/// </summary>
		public void SnapToGrid(ref PointF pntInOutPageClientLocation, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Width > 0 && szGridSize.Height > 0)
			{
				// The in parameter is read-only, and SnapToGridF takes the grid by ref, so the
				// grid is copied into a local first.
				SizeF szGrid = szGridSize;
				TransformationUtility.SnapToGridF(ref pntInOutPageClientLocation, ref szGrid, intSnapMode);
			}
		}

		/// <summary>
		/// Uses the page grid only when UseGrid is on; otherwise the point is left as it is.
		/// </summary>
		public void SnapToGrid(ref PointF pntInOutPageClientLocation, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				this.SnapToGrid(ref pntInOutPageClientLocation, this.GridSize, intSnapMode);
		}

		/// <summary>
		/// Returns the snapped copy; with UseGrid off this is the input point.
		/// </summary>
		public PointF SnapToGrid(PointF pntPageClientLocation, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref pntPageClientLocation, intSnapMode);
			return pntPageClientLocation;
		}

		/// <summary>
		/// Snaps against the given grid whatever UseGrid says.
		/// </summary>
		public PointF SnapToGrid(PointF pntPageClientLocation, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref pntPageClientLocation, in szGridSize, intSnapMode);
			return pntPageClientLocation;
		}

		/// <summary>
		/// Rectangle form; the same rule applies, with both grid dimensions required to be
		/// positive.
		/// </summary>
		public void SnapToGrid(ref RectangleF rcInOutBounds, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Width > 0 && szGridSize.Height > 0)
			{
				SizeF szGrid = szGridSize;
				TransformationUtility.SnapToGridF(ref rcInOutBounds, ref szGrid, intSnapMode);
			}
		}

		/// <summary>
		/// Rectangle form that depends on UseGrid and the page GridSize.
		/// </summary>
		public void SnapToGrid(ref RectangleF rcInOutBounds, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				this.SnapToGrid(ref rcInOutBounds, this.GridSize, intSnapMode);
		}

		/// <summary>
		/// Returns the snapped copy of the rectangle.
		/// </summary>
		public RectangleF SnapToGrid(RectangleF rcBounds, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref rcBounds, intSnapMode);
			return rcBounds;
		}

		/// <summary>
		/// Rectangle form that ignores UseGrid.
		/// </summary>
		public RectangleF SnapToGrid(RectangleF rcBounds, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref rcBounds, in szGridSize, intSnapMode);
			return rcBounds;
		}

		/// <summary>
		/// Size form, with the same positive-grid guard as the point form.
		/// </summary>
		public void SnapToGrid(ref SizeF rcInOutItemSize, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Width > 0 && szGridSize.Height > 0)
			{
				SizeF szGrid = szGridSize;
				TransformationUtility.SnapToGridF(ref rcInOutItemSize, ref szGrid, intSnapMode);
			}
		}

		/// <summary>
		/// Size form that depends on UseGrid.
		/// </summary>
		public void SnapToGrid(ref SizeF rcInOutItemSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				this.SnapToGrid(ref rcInOutItemSize, this.GridSize, intSnapMode);
		}

		/// <summary>
		/// Returns the snapped copy of the size.
		/// </summary>
		public SizeF SnapToGrid(SizeF rcItemSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref rcItemSize, intSnapMode);
			return rcItemSize;
		}

		/// <summary>
		/// Size form that ignores UseGrid.
		/// </summary>
		public SizeF SnapToGrid(SizeF rcItemSize, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			SnapToGrid(ref rcItemSize, in szGridSize, intSnapMode);
			return rcItemSize;
		}

		/// <summary>
		/// Checks only the width, so a grid of (10, 0) still snaps X values while the Y forms leave
		/// values alone.
		/// </summary>
		public float SnapToGridX(float fltValue, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Width > 0)
				return TransformationUtility.SnapToGridF(fltValue, szGridSize.Width, intSnapMode);
			return fltValue;
		}

		/// <summary>
		/// Passes the value through unchanged when UseGrid is off.
		/// </summary>
		public float SnapToGridX(float fltValue, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				return this.SnapToGridX(fltValue, this.GridSize, intSnapMode);
			return fltValue;
		}

		/// <summary>
		/// Checks only the height, the mirror of SnapToGridX.
		/// </summary>
		public float SnapToGridY(float fltValue, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Height > 0)
				return TransformationUtility.SnapToGridF(fltValue, szGridSize.Height, intSnapMode);
			return fltValue;
		}

		/// <summary>
		/// Passes the value through unchanged when UseGrid is off.
		/// </summary>
		public float SnapToGridY(float fltValue, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				return this.SnapToGridY(fltValue, this.GridSize, intSnapMode);
			return fltValue;
		}

		/// <summary>
		/// Changes only the X coordinate of the point; Y is left as it is.
		/// </summary>
		public void SnapToGridX(ref PointF pntInOutPageClientLocation, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				this.SnapToGridX(ref pntInOutPageClientLocation, this.GridSize, intSnapMode);
		}

		/// <summary>
		/// Writes back only X, and only when the grid width is positive.
		/// </summary>
		public void SnapToGridX(ref PointF pntInOutPageClientLocation, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Width > 0)
				pntInOutPageClientLocation.X = TransformationUtility.SnapToGridF(pntInOutPageClientLocation.X, szGridSize.Width, intSnapMode);
		}

		/// <summary>
		/// Changes only the Y coordinate of the point.
		/// </summary>
		public void SnapToGridY(ref PointF pntInOutPageClientLocation, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(this.UseGrid)
				this.SnapToGridY(ref pntInOutPageClientLocation, this.GridSize, intSnapMode);
		}

		/// <summary>
		/// Writes back only Y, and only when the grid height is positive.
		/// </summary>
		public void SnapToGridY(ref PointF pntInOutPageClientLocation, in SizeF szGridSize, ESnapToGridMode intSnapMode = ESnapToGridMode.Round)
		{
			if(szGridSize.Height > 0)
				pntInOutPageClientLocation.Y = TransformationUtility.SnapToGridF(pntInOutPageClientLocation.Y, szGridSize.Height, intSnapMode);
		}

		#endregion
		#region Print Document

		/// <summary>
		/// Factory hook so a subclass can supply a derived print document; CreatePrintDocument
		/// fills in its settings.
		/// </summary>
		protected virtual CanvasPagePrintDocument CreatePrintDocumentInstance()
		{
			return new CanvasPagePrintDocument(this);
		}

		[Browsable(false)]
		public bool HasPrintDocument
		{ get { return m_objPrintDocument != null; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public CanvasPagePrintDocument PrintDocument
		{ get
			{
				// First read builds the document with the default-printer option; HasPrintDocument
				// reports whether this has happened yet.
				if(m_objPrintDocument == null)
					m_objPrintDocument = CreatePrintDocument(ECanvasPrintDocumentOptions.DefaultPrinterSettings);
				return m_objPrintDocument;
			}
		}

		/// <summary>
		/// Creates a new document on each call without storing it. Only the PrintDocument property
		/// caches its result.
		/// </summary>
		public CanvasPagePrintDocument CreatePrintDocument(ECanvasPrintDocumentOptions intOptions = ECanvasPrintDocumentOptions.DefaultPrinterSettings)
		{
			CanvasPagePrintDocument objPrintDocument = CreatePrintDocumentInstance();

			DocumentPrinterSettings objPrinterSettings = null;
			IPrintingService objPrintingService;
			// All three must succeed: the option flag is set, a printing service is found from
			// this page, and the printer manager gives default settings. If any fails, the
			// fallback below is used.
			if((intOptions & ECanvasPrintDocumentOptions.DefaultPrinterSettings) == ECanvasPrintDocumentOptions.DefaultPrinterSettings
				&& ServiceProviderUtility.TryGetService(this, out objPrintingService)
				&& objPrintingService.PrinterManager.TryGetDefaultDocumentPrinterSettings(out objPrinterSettings))
			{
				Printer objPrinter = objPrinterSettings.Printer;

				PaperSizeF objPaperSize = this.PaperSize;

				// A printer-specific paper size carries a name, which is added to the match; a
				// plain paper size matches by kind and size alone.
				string strPrinterPaperName = null;
				Privivan.Drawing.PrinterPaperSizeF objPrinterPaperSize = objPaperSize as Privivan.Drawing.PrinterPaperSizeF;
				if(objPrinterPaperSize != null)
					strPrinterPaperName = objPrinterPaperSize.Name;
				Privivan.Drawing.PrinterPaperSizeF objPaperSizeF = null;
				SizeF szPaperSize = objPaperSize.Size;
				// Looks for the printer paper that matches name, raw kind, kind or size in the
				// paper's unit. If nothing matches, the printer's first paper is used; if the
				// printer lists none, the value from the out parameter is kept.
				if(!Privivan.Drawing.PrinterPaperSizeF.TryGetPaperSize<Privivan.Drawing.PrinterPaperSizeF>(objPrinter.PaperSizes, strPrinterPaperName, objPaperSize.RawKind, objPaperSize.Kind, null, ref szPaperSize, objPaperSize.Unit, out objPaperSizeF)
					&& objPrinter.PaperSizes.Count > 0)
					objPaperSizeF = objPrinter.PaperSizes[0];
				// The page's paper and orientation overwrite the default page settings of the
				// printer's settings object.
				objPrinterSettings.DefaultPagePrinterSettings.PaperSize = objPaperSizeF;
				objPrinterSettings.DefaultPagePrinterSettings.Orientation = this.Orientation;
			}
			// Reached when the option is off or the service or default settings were not found. It
			// starts from fresh settings and copies only the orientation, not the paper size.
			if(objPrinterSettings == null)
			{
				objPrinterSettings = new DocumentPrinterSettings();
				objPrinterSettings.DefaultPagePrinterSettings.Orientation = this.Orientation;
			}

			// The settings object is attached after both paths, so the document always gets
			// settings with the page orientation.
			objPrintDocument.PrinterSettings = objPrinterSettings;
			return objPrintDocument;
		}

		#endregion
		#region Render Document

		/// <summary>
		/// Factory hook for a derived render document.
		/// </summary>
		protected virtual CanvasPageRenderDocument CreateRenderDocumentInstance()
		{
			return new CanvasPageRenderDocument(this);
		}

		[Browsable(false)]
		public bool HasRenderDocument
		{ get { return m_objRenderDocument != null; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public CanvasPageRenderDocument RenderDocument
		{ get
			{
				// Created once on first read and kept until Dispose.
				if(m_objRenderDocument == null)
					m_objRenderDocument = this.CreateRenderDocument();
				return m_objRenderDocument;
			}
		}

		public CanvasPageRenderDocument CreateRenderDocument()
		{
			// Paper size and orientation are copied into the render document when it is created.
			CanvasPageRenderDocument objRenderDocument = CreateRenderDocumentInstance();
			objRenderDocument.PaperSize = this.PaperSize;
			objRenderDocument.PaperOrientation = this.Orientation;
			return objRenderDocument;
		}

		#endregion
		#region Drawing

		public void SetPenDashStyle(Pen objPen, DashStyle intDashStyle)
		{
			// Solid pens have no pattern, so they are left unchanged.
			if(intDashStyle != DashStyle.Solid)
			{
				// The pattern is scaled by the length of one 96-DPI pixel in page units; for a
				// page in millimetres that is 25.4 / 96, about 0.265.
				float fltPatternScaling = ScaleUnitUtility.Convert(1f / 96f, EScaleUnit.Inch, Unit, null);
				PenUtility.SetPenDashStyle(objPen, intDashStyle, fltPatternScaling);
			}
		}

		/// <summary>Method calls <see cref="GraphicsExtension.MeasureStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.MeasureStringInScaleUnits(Graphics, EScaleUnit, string, Font, StringFormat)"/>
		public SizeF MeasureStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, StringFormat objFormat)
		{ return objGraphics.MeasureStringInScaleUnits(this.Unit, strText, objFont, objFormat); }

		/// <summary>Method calls <see cref="GraphicsExtension.MeasureStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.MeasureStringInScaleUnits(Graphics, EScaleUnit, string, Font, SizeF, StringFormat)"/>
		public SizeF MeasureStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, in SizeF szLayoutArea, StringFormat objFormat)
		{ return objGraphics.MeasureStringInScaleUnits(this.Unit, strText, objFont, szLayoutArea, objFormat); }

		/// <summary>Method calls <see cref="GraphicsExtension.MeasureStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.MeasureStringInScaleUnits(Graphics, EScaleUnit, string, Font, SizeF, StringFormat, float)"/>
		public SizeF MeasureStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, in SizeF szLayoutArea, StringFormat objFormat, float fltAngleInDegrees)
		{ return objGraphics.MeasureStringInScaleUnits(this.Unit, strText, objFont, szLayoutArea, objFormat, fltAngleInDegrees); }

		/// <summary>Method calls <see cref="GraphicsExtension.MeasureStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.MeasureStringInScaleUnits(Graphics, EScaleUnit, string, Font, StringFormat, float)"/>
		public SizeF MeasureStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, StringFormat objFormat, float fltAngleInDegrees)
		{ return objGraphics.MeasureStringInScaleUnits(this.Unit, strText, objFont, objFormat, fltAngleInDegrees); }

		/// <summary>
		/// Converts the font height into the page unit; the DPI provider supplies the device
		/// resolution the conversion may need.
		/// </summary>
		public float GetFontHeightInScaleUnits(IDpiProvider objDpiProvider, Font objFont)
		{ return FontUtility.GetHeightInScaleUnits(objFont, this.Unit, objDpiProvider); }

		/// <summary>Method calls <see cref="GraphicsExtension.DrawStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.DrawStringInScaleUnits(Graphics, EScaleUnit, string, Font, Brush, RectangleF, StringFormat)"/>
		public void DrawStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, Brush objBrush, in RectangleF rcLayoutInScaleUnits, StringFormat objFormat)
		{ objGraphics.DrawStringInScaleUnits(this.Unit, strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat); }

		/// <summary>Method calls <see cref="GraphicsExtension.DrawStringInScaleUnits"/> with Unit of current CanvasPage.</summary>
		/// <inheritdoc cref="GraphicsExtension.DrawStringInScaleUnits(Graphics, EScaleUnit, string, Font, Brush, RectangleF, StringFormat, float)"/>
		public void DrawStringInScaleUnits(Graphics objGraphics, string strText, Font objFont, Brush objBrush, in RectangleF rcLayoutInScaleUnits, StringFormat objFormat, float fltAngleInDegrees)
		{ objGraphics.DrawStringInScaleUnits(this.Unit, strText, objFont, objBrush, rcLayoutInScaleUnits, objFormat, fltAngleInDegrees); }

		#endregion
		#region Name

		/// <summary>
		/// The field target keeps event subscribers out of binary serialization of the page.
		/// </summary>
		[field:NonSerialized]
		public event EventHandler NameChanging;
		[field:NonSerialized]
		public event EventHandler NameChanged;

		/// <summary>
		/// Null is the default, so a page whose name was never set is seen as having its default
		/// name.
		/// </summary>
		[DefaultValue(DefaultName)]
		public string Name
		{
			get { return m_strName; }
			set
			{
				// Strings compare by value here, so setting an equal name raises nothing.
				if(value != m_strName)
				{
					// Order of calls: NameChanging, property changing, store, property changed,
					// NameChanged. Handlers of NameChanging still see the old name.
					this.OnNameChanging(EventArgs.Empty);

					this.OnPropertyChanging("Name",
						ECanvasElementChangeOptions.ElementStatusChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_strName = value;
					this.OnPropertyChanged("Name",
						ECanvasElementChangeOptions.ElementChanged,
						ECanvasElementChangeType.PositionAndSize);

					this.OnNameChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Raises the <see cref="NameChanging"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnNameChanging(EventArgs e)
		{
			// Raised only when someone has subscribed.
			if(this.NameChanging != null)
				this.NameChanging(this, e);
		}

		/// <summary>Raises the <see cref="NameChanged"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnNameChanged(EventArgs e)
		{
			// Raised after the new name is stored and the property-changed notice has gone out.
			if(this.NameChanged != null)
				this.NameChanged(this, e);
		}

		#endregion
		#region PaperMargins

		/// <summary>Gets whether object supports a client rectangle.</summary>
		/// <remarks>Returns always false here.</remarks>
		public sealed override bool SupportsClientRectangle
		{ get { return false; } }

		/// <summary>
		/// A page has no element transform or geometry; its coordinates come from PageTransform, so
		/// both factories throw.
		/// </summary>
		protected sealed override ElementTransform2D CreateTransformInstance()
		{ throw new NotSupportedException(); }

		protected sealed override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{ throw new NotSupportedException(); }

		/// <summary>Gets whether paper margins have been set.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasPaperMargins
		{ get
			{
				// Always true, because margins are a value field that always holds a value.
				return true;
			}
		}

		[TypeConverter(typeof(MarginsFConverter))]
		public PaddingF PaperMargins
		{ get { return m_objPaperMargins; }
			set
			{
				// A real change clears cached data and then raises SizeChanged, which runs layout,
				// even though the page size stays the same.
				if(m_objPaperMargins != value)
				{
					this.OnPropertyChanging("PaperMargins",
						ECanvasElementChangeOptions.ElementStatusChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_objPaperMargins = value;
					this.OnPropertyChanged("PaperMargins",
						ECanvasElementChangeOptions.ElementChanged | ECanvasElementChangeOptions.ClearCache,
						ECanvasElementChangeType.PositionAndSize);
					this.OnSizeChanged(EventArgs.Empty);
				}
			}
		}

		public PaddingF GetPaperMargins(EPaperOrientation intOrientation)
		{
			// Landscape transposes the stored portrait margins so that they follow the rotated
			// paper.
			if(intOrientation == EPaperOrientation.Landscape)
				return this.PaperMargins.TransposeF();
			return this.PaperMargins;
		}

		/// <summary>
		/// Returns the stored portrait margins in the page unit, ignoring Orientation.
		/// </summary>
		public PaperMarginsF GetPaperMarginsInScaleUnits()
		{
			PaddingF objPaperMargins = this.PaperMargins;
			return new PaperMarginsF(ref objPaperMargins, this.Unit);
		}
		/// <summary>
		/// Orientation-aware form; it pairs the transposed margins with the page unit for
		/// landscape.
		/// </summary>
		public PaperMarginsF GetPaperMarginsInScaleUnits(EPaperOrientation intOrientation)
		{
			PaddingF objPaperMargins = this.GetPaperMargins(intOrientation);
			return new PaperMarginsF(ref objPaperMargins, this.Unit);
		}

		#endregion
		#region Size and Layout

		/// <summary>Event fired when size of page has changed.</summary>
		[field:NonSerialized]
		public event EventHandler SizeChanged;

		/// <summary>Gets whether node supports multiple parents nodes.</summary>
		/// <remarks>Returns always false here.</remarks>
		public sealed override bool SupportsMultipleParents
		{ get { return false; } }

		/// <summary>Gets bounds of requested orientation.</summary>
		/// <param name="intOrientation">Orientation</param>
		/// <returns>Bounds</returns>
		public RectangleF GetBounds(EPaperOrientation intOrientation)
		{ return new RectangleF(Location, this.GetSize(intOrientation)); }

		/// <summary>Gets size of requested orientation.</summary>
		/// <param name="intOrientation">Orientation</param>
		/// <returns>Size</returns>
		public SizeF GetSize(EPaperOrientation intOrientation)
		{
			// Landscape swaps width and height of the paper; the stored PaperSize itself stays
			// portrait.
			if(intOrientation == EPaperOrientation.Landscape)
				return SizeUtility.TransposeF(this.PaperSize.Size);
			return this.PaperSize.Size;
		}

		/// <summary>Unit of <see cref="PaperSize"/>.</summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual EScaleUnit Unit
		{ get { return PaperSize.Unit; } }

		/// <summary>Gets or sets page orientation.</summary>
		public EPaperOrientation Orientation
		{
			get { return m_intOrientation; }
			set
			{
				// Unlike the other setters, the changing notice here uses ElementChanged. Caches
				// are cleared and SizeChanged follows.
				if(m_intOrientation != value)
				{
					this.OnPropertyChanging("Orientation",
						ECanvasElementChangeOptions.ElementChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_intOrientation = value;
					this.OnPropertyChanged("Orientation",
						ECanvasElementChangeOptions.ElementChanged | ECanvasElementChangeOptions.ClearCache,
						ECanvasElementChangeType.PositionAndSize);
					this.OnSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Creates default PaperSize.</summary>
		protected virtual PaperSizeF GetDefaultPaperSize()
		{
			// The default paper is A4, converted into the system unit of the scale unit manager
			// that is found through this page's UI manager.
			IScaleUnitManager objScaleUnitManager = ScaleUnitManagerUtility.GetRequiredScaleUnitManager(UIManagerUtility.GetRequiredUIManager(this));
			return StandardPaperSizeF.A4.ChangeUnit(objScaleUnitManager.SystemUnit, null);
		}

		/// <inheritdoc cref="PaperSize"/>
		public void ResetPaperSize()
		{
			// Drops the stored paper so that the next read rebuilds the default. Only SizeChanged
			// and layout follow, with no property-changing notice.
			m_objPaperSize = null;
			this.OnSizeChanged(EventArgs.Empty);
		}

		[Browsable(false)]
		public bool HasPaperSize
		{ get { return m_objPaperSize != null; } }

		/// <summary>Gets or sets paper size.</summary>
		public PaperSizeF PaperSize
		{ get
			{
				// A lazy default; until a value is set, every read returns this cached default
				// paper.
				if(m_objPaperSize == null)
					m_objPaperSize = this.GetDefaultPaperSize();
				return m_objPaperSize;
			}
			set
			{
				// The comparison avoids raising notices and running layout when the same paper is
				// assigned again.
				if(m_objPaperSize != value)
				{
					this.OnPropertyChanging("PaperSize",
						ECanvasElementChangeOptions.ElementStatusChanged,
						ECanvasElementChangeType.PositionAndSize);
					m_objPaperSize = value;
					// Reads the new value's Unit, so the value must not be null; ResetPaperSize is
					// the way back to the default.
					this.PageTransform.ScaleMode = m_objPaperSize.Unit;
					// Flagged as a document change, not only an element change, and caches are
					// cleared.
					this.OnPropertyChanged("PaperSize",
						ECanvasElementChangeOptions.DocumentChanged | ECanvasElementChangeOptions.ClearCache,
						ECanvasElementChangeType.PositionAndSize);
					this.OnSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Gets whether PaperSize should be serialized.</summary>
		/// <returns>True if PaperSize should be serialized.</returns>
		private bool ShouldSerializePaperSize()
		{ return false; }

		/// <summary>Raises the <see cref="SizeChanged"/> event and calls PerformLayout.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSizeChanged(EventArgs e)
		{
			// Subscribers hear of the change before layout runs.
			if(this.SizeChanged != null)
				this.SizeChanged(this, e);
			this.PerformLayout();
		}

		#endregion
		#region Bounds and invalidation

		/// <summary>
		/// The page's bounds come from paper and orientation, so the generic bounds setter is
		/// refused.
		/// </summary>
		protected sealed override bool SetBoundsCore(PointF pntNewLocation, SizeF szNewSize, float fltNewRotation, ECanvasElementBoundsChangedType intSpecified)
		{ throw new NotSupportedException(); }

		public sealed override float Rotation
		{
			// A page is never rotated; reading gives 0 and setting throws.
			get { return 0; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Invalidation rectangles are not provided by a page; any caller gets
		/// NotSupportedException.
		/// </summary>
		public override RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView)
		{ throw new NotSupportedException(); }

		#endregion
		#region Layers

		/// <summary>
		/// The children collection is a CanvasPageLayerCollection, which is what lets the cast in
		/// Layers succeed.
		/// </summary>
		protected override UIElementChildCollection CreateChildrenInstance()
		{ return new CanvasPageLayerCollection(this); }

		/// <summary>Gets whether layers have been defined.</summary>
		[Browsable(false)]
		public bool HasLayers
		{ get { return this.HasChildren; } }

		/// <summary>Collection of layers contained in this document.</summary>
		public CanvasPageLayerCollection Layers
		{ get { return (CanvasPageLayerCollection) this.Children; } }

		#endregion
		#region Drawing

		/// <summary>Method calls <see cref="OnPaintBackground(CanvasElementPaintEventArgs, in RectangleF)"/>.</summary>
		public void FireOnPaintBackground(CanvasElementPaintEventArgs e, in RectangleF rcPageBoundsInScaleUnits)
		{ OnPaintBackground(e, rcPageBoundsInScaleUnits); }

		/// <summary>Paints background of page.</summary>
		/// <param name="e">Event arguments.</param>
		/// <remarks>Paints white rectangle and black border round page, and the page margins when the document shows them.</remarks>
		protected virtual void OnPaintBackground(CanvasElementPaintEventArgs e, in RectangleF rcPageBoundsInScaleUnits)
		{
			// Fills the page white, draws a black border one device pixel wide, and adds the
			// margin guide when the document shows margins.
			Graphics objGraphics = e.Graphics;
			CanvasPageView objPageView = e.PageView;

			SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
			// Antialiasing is turned off so that the fill edge lines up with the border, then it
			// is restored for the width calculation.
			objGraphics.SmoothingMode = SmoothingMode.None;
			objGraphics.FillRectangle(Brushes.White, rcPageBoundsInScaleUnits);
			objGraphics.SmoothingMode = intSmoothingMode;

			// Converts one pixel into zoomed page units, so the border stays one screen pixel
			// thick at any zoom.
			float fltPenWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 1, new GraphicsDpiProvider(objGraphics));

			objGraphics.SmoothingMode = SmoothingMode.None;
			RectangleF rcBorder = rcPageBoundsInScaleUnits;
			using(Pen objPen = new Pen(Color.Black, fltPenWidth))
				GraphicsExtension.DrawRectangle(objGraphics, objPen, ref rcBorder);

			// The page margins are drawn as a dashed guide line when the document shows them.
			if(this.Document != null && this.Document.ShowPageMargins)
			{
				// Uses the margins for the current orientation, so landscape shows the transposed
				// margins.
				RectangleF rcMargins = RectangleUtility.DeflateF(rcPageBoundsInScaleUnits, this.GetPaperMargins(this.Orientation));
				using(Pen objPen = new Pen(Color.Gray, fltPenWidth) { DashStyle = DashStyle.Dash })
					GraphicsExtension.DrawRectangle(objGraphics, objPen, ref rcMargins);
			}
			// Puts back the caller's smoothing mode so that later drawing is not affected.
			objGraphics.SmoothingMode = intSmoothingMode;
		}

		/// <summary>Method calls <see cref="OnPaint"/>.</summary>
		public void FireOnPaint(CanvasElementPaintEventArgs e)
		{ OnPaint(e); }

		/// <summary>Paints this page.</summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnPaint(CanvasElementPaintEventArgs e)
		{ }

		#endregion
		#region Get Bounds

		/// <summary>Gets rectangle that encloses all items of this page.</summary>
		/// <returns>Rectangle in scale units.</returns>
		/// <remarks>This method is primarily used for saving data as image. The encloses bounds may differ
		/// from <see cref="Bounds"/>, e.g. when a layer is positioned outside page.</remarks>
		public virtual RectangleF GetContentBoundsInScaleUnits()
		{
			// By default the content is the paper rectangle; overrides can widen it to take in
			// layers that reach past the page.
			return new RectangleF(PointF.Empty, this.Size);
		}

		/// <summary>Gets the same as <see cref="GetContentBoundsInScaleUnits"/>.</summary>
		/// <returns>Scale unit rectangle.</returns>
		public ScaleUnitRectangleF GetContentBounds()
		{
			RectangleF rcBounds = this.GetContentBoundsInScaleUnits();
			// Pairs the rectangle with the page unit without converting it.
			return new ScaleUnitRectangleF(ref rcBounds, this.Unit);
		}

		/// <summary>Gets the same as <see cref="GetContentBoundsInScaleUnits"/>.</summary>
		/// <param name="intScaleUnit">Optional scale unit to change to.</param>
		/// <param name="objDpiProvider">Optional DPI provider. May be needed to change scale units.</param>
		public RectangleF GetContentBounds(EScaleUnit intScaleUnit, IDpiProvider objDpiProvider = default)
		{
			RectangleF rcBounds = this.GetContentBoundsInScaleUnits();
			// Normalized first, so a rectangle with negative width or height is turned positive
			// before it is converted.
			RectangleUtility.NormalizeRectangleF(ref rcBounds);
			// Converts only when the units differ; the DPI provider matters for device-dependent
			// units such as pixels.
			if(Unit != intScaleUnit)
				ScaleUnitUtility.Convert(ref rcBounds, Unit, intScaleUnit, objDpiProvider);
			return rcBounds;
		}

		#endregion
		#region PageView

		/// <summary>Method creates instance of corresponding <see cref="CanvasPageView"/>.</summary>
		/// <param name="objCanvasControl">Containing view.</param>
		/// <returns>Instance of <see cref="CanvasPageView"/>.</returns>
		public virtual CanvasPageView CreatePageView(ICanvasControl objCanvasControl)
		{ return new CanvasPageView(objCanvasControl, this); }

		#endregion
		#region Dispose

		/// <summary>Performs additional custom disposing actions when disposing or just disposing is true.</summary>
		/// <param name="bIsDisposing">True if explicitly disposing.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// Guarded by IsDisposed, so a second Dispose call skips this block. The base call
			// below still runs every time.
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// The owned documents are disposed only when disposing explicitly, not from a
					// finalizer path.
					if(m_objPrintDocument != null)
					{
						m_objPrintDocument.Dispose();
						m_objPrintDocument = null;
					}
					if(m_objRenderDocument != null)
					{
						m_objRenderDocument.Dispose();
						m_objRenderDocument = null;
					}

					// Dropping the transform, name and paper means a later read would rebuild the
					// defaults.
					m_objPageTransform = null;
					m_strName = null;
					m_objPaperSize = null;
					// Clearing the events releases the references to subscribers so that they no
					// longer receive notices.
					NameChanging = null;
					NameChanged = null;
					SizeChanged = null;
				}
			}

			// Called outside the guard, so the base class applies its own repeat-call handling.
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
