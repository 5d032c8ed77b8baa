/*
 * Abstract canvas element that owns a lazily built 2D geometry and sends every location, size and
 * rotation change down one path. The property setters call SetBounds, which respects Locked, fills
 * unspecified components from the current values and skips changes that alter nothing.
 * SetBoundsCore then updates the geometry inside change notifications and afterwards informs
 * BoundsChanged subscribers, parents, children and layout. Hit testing, invalidation and
 * transforms are delegated to the geometry, and the client transform is built from the client
 * rectangle and the scroll offset. Input and focus callbacks arrive through explicit
 * IVisualElement members and land on empty virtual hooks for subclasses.
 */
using Privivan.ComponentModel;
using Privivan.ComponentModel.Design;
using Privivan.Diagram.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Privivan.Diagram
{
	[Serializable]
	public abstract class VisualElement 
		: DropTargetElement, IVisualElement
	{
		#region Vars
		public const ToolTipIcon DefaultToolTipIcon= ToolTipIcon.None;

		/// <summary>
		/// These defaults seed the backing fields below and match the DefaultValue attributes, so a
		/// value equal to its default counts as unchanged in property grids and designer
		/// serialization.
		/// </summary>
		public const bool DefaultAllowCopy = true;
		public const bool DefaultAllowDrag = false;
		public const bool DefaultIgnoreLock = false;
		public const bool DefaultLocked = false;
		public const bool DefaultLockAspectRatio = false;

		private ElementGeometry2D m_objGeometry;
		/// <summary>
		/// Gates OnBoundsChanged: no bounds notifications go out unless its Perform returns true.
		/// NonSerialized keeps it from being written with the element.
		/// </summary>
		[NonSerialized]
		private SuspendEvent m_objBoundsSuspended;
		private	PointF m_pntScrollPosition = PointF.Empty;
		private bool m_bAllowDrag = DefaultAllowDrag;
		private bool m_bIgnoreLock = DefaultIgnoreLock;
		private bool m_bIsLocked = DefaultLocked;
		private bool m_bLockAspectRatio = DefaultLockAspectRatio;
		private bool m_bAllowCopy = DefaultAllowCopy;

		/// <summary>
		/// The field: target keeps subscriber delegates out of binary serialization, which would
		/// otherwise try to serialize every listener.
		/// </summary>
		[field:NonSerialized]
		public event CanvasElementBoundsChangedEventHandler BoundsChanged = null;
		#endregion

		#region Events
		#endregion

		#region Init
		protected VisualElement()
		{
		}

		/// <summary>
		/// Deserialization constructor; this class reads no state of its own beyond what the base
		/// restores.
		/// </summary>
		protected VisualElement(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
			
		}

		/// <summary>
		/// Explicit implementation that forwards to the protected virtual below so derived types
		/// can override it.
		/// </summary>
		bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			return this.TryGetInstanceDescriptor(out objOutInstanceDescriptor);
		}

		/// <summary>
		/// Returns false with a null descriptor; derived types override this to describe how
		/// designer serialization rebuilds them.
		/// </summary>
		protected virtual bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			objOutInstanceDescriptor = null;
			return false;
		}

		/// <summary>
		/// In this class it is called only from the Geometry getter, just before
		/// CreateGeometryInstance; override it to give derived elements another transform type.
		/// </summary>
		protected virtual ElementTransform2D CreateTransformInstance()
		{
			return new ElementTransform2D();
		}
		#endregion
		#region Geometry
		/// <summary>
		/// Must build the geometry around the given transform; it runs lazily on the first access
		/// of Geometry, which can be a plain property read.
		/// </summary>
		protected abstract ElementGeometry2D CreateGeometryInstance(
			ElementTransform2D objTransform);

		/// <summary>
		/// Checks for a geometry without creating one, unlike Geometry.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected bool HasGeometry => m_objGeometry != null;

		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ElementGeometry2D Geometry
		{
			// The transform is created first because the geometry is built on it; the result stays
			// cached until Dispose clears it.
			get
			{
			    if (null == m_objGeometry)
			    {
			        var objTransform = this.CreateTransformInstance();
			        m_objGeometry = this.CreateGeometryInstance(objTransform);
			    }

			    return m_objGeometry;
			}
		}
		/// <summary>
		/// This property and TransformedRegion both create the geometry on first use.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Path2D TransformedPath => this.Geometry.TransformedPath;

		/// <summary>
		/// Does nothing while no geometry exists, so calling it never forces lazy creation.
		/// </summary>
		public void UpdateTransformedPath()
		{
			if (m_objGeometry != null)
			{
				m_objGeometry.UpdateTransformedPath();
			}
		}

		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Region TransformedRegion => this.Geometry.TransformedRegion;
		#endregion
		#region Events
		/// <summary>
		/// These mouse and focus hooks, and the keyboard hooks further down, are empty here; the
		/// explicit IVisualElement members at the end forward to them, so subclasses override these
		/// instead of reimplementing the interface.
		/// </summary>
		protected virtual void OnGotFocus(
			VisualElementGotLostFocusEventArgs e)
		{
		}

		protected virtual void OnLostFocus(
			VisualElementGotLostFocusEventArgs e)
		{
		}

		protected virtual void OnMouseDown(
			CanvasElementMouseEventArgs e)
		{
		}

		protected virtual void OnMouseUp(
			CanvasElementMouseEventArgs e)
		{
		}

		protected virtual void OnMouseEnter(
			CanvasElementEventArgs e)
		{
		}

		protected virtual void OnMouseMove(
			CanvasElementMouseEventArgs e)
		{
		}

		protected virtual void OnMouseLeave(
			CanvasElementEventArgs e)
		{
		}

		protected virtual void OnMouseClick(
			CanvasElementMouseEventArgs e)
		{
		}

		protected virtual void OnMouseDoubleClick(
			CanvasElementMouseEventArgs e)
		{
		}

		protected virtual void OnMouseCaptureReleased(
			CanvasElementMouseCaptureReleasedEventArgs e)
		{
		}
		#endregion
		#region Transform
		[Browsable(true)]
		[Category("Appearance")]
		[TypeConverter(typeof(RotationConverter))]
		[Editor(typeof(RotationEditor), typeof(UITypeEditor))]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(0.0f)]
		public virtual float Rotation
		{
			get => Geometry.Rotation;
			// Goes through SetBounds with only the Rotation flag; SetBounds fills the empty
			// location and size placeholders from the current values for components that are not
			// flagged. A locked element keeps its rotation.
			set
			{
                if (this.Rotation != value)
                {
	                this.SetBounds(
		                PointF.Empty, 
		                SizeF.Empty, 
		                value, 
		                ECanvasElementBoundsChangedType.Rotation, 
		                false);
                }
			}
		}
		#endregion

		#region Implementation of IVisualElement
		[Browsable(false)]
		public virtual bool IsSelectable => true;

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(DefaultAllowCopy)]
		public virtual bool AllowCopy
		{
			get => m_bAllowCopy;
			set
			{
				// Changing and Changed fire only on a real change, around the field write;
				// AllowDrag and IgnoreLock follow the same pattern.
				if (value != m_bAllowCopy)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("AllowCopy"));
					m_bAllowCopy = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("AllowCopy"));
				}
			}
		}
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(DefaultAllowDrag)]
		public virtual bool AllowDrag
		{
			get => m_bAllowDrag;
			set
			{
				if (value != m_bAllowDrag)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("AllowDrag"));
					m_bAllowDrag = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("AllowDrag"));
				}
			}
		}

		/// <summary>
		/// Accepts every parent by default; derived types can narrow this.
		/// </summary>
		public virtual bool AllowDropTo(ICanvasElement objNewParent)
		{
			return true;
		}

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(DefaultIgnoreLock)]
		public bool IgnoreLock
		{
			get => m_bIgnoreLock;
			set
			{
				if (value != m_bIgnoreLock)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("IgnoreLock"));
					m_bIgnoreLock = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("IgnoreLock"));
				}
			}
		}
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(DefaultLocked)]
		public virtual bool Locked
		{
			// IgnoreLock overrides the stored flag: while IgnoreLock is true this reads false even
			// after Locked was set to true, and the setter still compares against and stores the
			// raw field.
			get => IgnoreLock ? false : m_bIsLocked;
			set
			{
				if (value != m_bIsLocked)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("Locked"));
					m_bIsLocked = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("Locked"));
				}
			}
		}

		[Browsable(true)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[PropertyOrder(0)]
		public override PointF Location 
		{
			get => Geometry.Location;
			set
			{
				// Goes through SetBounds, so a locked element keeps its location and raises no
				// events; equal values are filtered out here before any work is done.
				if (value != this.Location)
				{
					this.SetBounds(
						value, 
						SizeF.Empty, 
						0.0f, 
						ECanvasElementBoundsChangedType.Location, 
						false);
				}
			}
		}
		
		[Browsable(true)]
		[TypeConverter(typeof(LockAspectRatioScaleUnitSizeFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[PropertyOrder(1)]
		public override SizeF Size
		{
			get => Geometry.Size;
			set
			{
				// Takes the same path as Location; a size change also runs PerformLayout inside
				// SetBoundsCore.
				if (value != this.Size)
				{
					this.SetBounds(
						PointF.Empty,
						value,
						0.0f,
						ECanvasElementBoundsChangedType.Size,
						false);
				}
			}
		}

		[Category("Layout")]
		[DisplayName("Lock aspect ratio")]
		[DefaultValue(DefaultLockAspectRatio)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[PropertyOrder(3)]
		public virtual bool LockAspectRatio
		{
			get => m_bLockAspectRatio;
			set => m_bLockAspectRatio = value;
		}

		[Browsable(false)]
		[TypeConverter(typeof(RectangleFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public virtual RectangleF Bounds
		{
			// Elements without SupportsBounds report RectangleF.Empty instead of their geometry
			// bounds.
			get => this.SupportsBounds ? Geometry.Bounds : RectangleF.Empty;
			set
			{
				if (HasGeometry || value != Bounds)
				{
					// The change type is built from what differs. For current (10, 10, 50, 20) and
					// value (10, 10, 60, 20) only Size is set. Rotation is never added here.
					RectangleF currentBounds = this.Bounds;
					ECanvasElementBoundsChangedType intChangeType = ECanvasElementBoundsChangedType.None;
					if (value.Location != currentBounds.Location)
					{
						intChangeType |= ECanvasElementBoundsChangedType.Location;
					}
					if (value.Size != currentBounds.Size)
					{
						intChangeType |= ECanvasElementBoundsChangedType.Size;
					}
					if (intChangeType != ECanvasElementBoundsChangedType.None)
					{
						this.SetBounds(value.Location, value.Size, 0f, intChangeType, false);
					}
				}
			}
		}

		/// <summary>
		/// Merges the request with the current state: each X, Y, Width, Height or Rotation
		/// component whose flag is missing from intSpecified takes its current value. For example,
		/// at location (10, 20) with only the X flag and pntNewLocation (5, 5), the target becomes
		/// (5, 20). Returns false when the element is locked (unless bIgnoreLock is set) or when
		/// the merged values equal the current ones; otherwise it returns the result of
		/// SetBoundsCore.
		/// </summary>
		public bool SetBounds(
			PointF pntNewLocation, 
			SizeF szNewSize, 
			float fltNewRotation, 
			ECanvasElementBoundsChangedType intSpecified,
			bool bIgnoreLock)
		{
			if (Locked && (bIgnoreLock == false))
			{
				return false;
			}
			
			PointF pntLocation = Location;
			SizeF szSize = Size;
			float fltRotationInDegrees = Rotation;

			if ((intSpecified & ECanvasElementBoundsChangedType.X) != ECanvasElementBoundsChangedType.X)
			{
				pntNewLocation.X = pntLocation.X;
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Y) != ECanvasElementBoundsChangedType.Y)
			{
				pntNewLocation.Y = pntLocation.Y;
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Width) != ECanvasElementBoundsChangedType.Width)
			{
				szNewSize.Width = szSize.Width;
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Height) != ECanvasElementBoundsChangedType.Height)
			{
				szNewSize.Height = szSize.Height;
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Rotation) != ECanvasElementBoundsChangedType.Rotation)
			{
				fltNewRotation = fltRotationInDegrees;
			}

			return (
				(pntLocation != pntNewLocation ||
				 szSize != szNewSize ||
				 fltRotationInDegrees != fltNewRotation) &&
				SetBoundsCore(
					pntNewLocation,
					szNewSize,
					fltNewRotation,
					intSpecified));
		}

		/// <summary>
		/// Order matters. ElementChanging comes first. Then, for each flagged part in rotation,
		/// location, size order, a PropertyChanging, the geometry write and a PropertyChanged. Only
		/// after all parts are applied do ElementChanged, OnBoundsChanged and ParentPerformLayout
		/// run, so listeners see the final bounds. An override that skips the base call skips every
		/// one of these notifications.
		/// </summary>
		protected virtual bool SetBoundsCore(
			PointF pntNewLocation, 
			SizeF szNewSize, 
			float fltNewRotation, 
			ECanvasElementBoundsChangedType intSpecified)
		{
			this.ElementChanging(new CanvasElementChangingEventArgs(
				ECanvasElementChangeOptions.ElementPerformLayout,
				ECanvasElementChangeType.BoundsChanging));
			
			if ((intSpecified & ECanvasElementBoundsChangedType.Rotation) != 0)
			{
				this.OnPropertyChanging(
					"Rotation",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
				
				Geometry.Rotation = fltNewRotation;
				
				this.OnPropertyChanged(
					"Rotation",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Location) != 0)
			{
				this.OnPropertyChanging(
					"Location",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
				
				Geometry.Location = pntNewLocation;
				
				this.OnPropertyChanged(
					"Location",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
			}
			if ((intSpecified & ECanvasElementBoundsChangedType.Size) != 0)
			{
				this.OnPropertyChanging(
					"Size",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
				
				Geometry.Size = szNewSize;
				this.PerformLayout();
				
				this.OnPropertyChanged(
					"Size",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.BoundsChanging);
			}
			
			
			// Asks, once all parts have changed, for the element and canvas to be invalidated and
			// the canvas to be laid out.
			CanvasElementUtility.ElementChanged(
				this,
				ECanvasElementChangeOptions.ElementInvalidate |
				ECanvasElementChangeOptions.CanvasInvalidate |
				ECanvasElementChangeOptions.CanvasPerformLayout,
				ECanvasElementChangeType.Changed);

			// first "fire" our own BoundsChanged event
			this.OnBoundsChanged(new CanvasElementBoundsChangedEventArgs(intSpecified));
 
			// then parents and children
			this.ParentPerformLayout(intSpecified);
			return true;
		}

		/// <summary>
		/// Treats an added child as a full Bounds change of that child. The child is cast to
		/// CanvasElement, so a child of any other type throws InvalidCastException.
		/// </summary>
		protected override void OnChildAdded(ChildAddedEventArgs e)
		{
			base.OnChildAdded(e);
			
			this.FireOnChildBoundsChangedInternal(
					new CanvasElementChildBoundsChangedEventArgs(
						((CanvasElement)e.Child),
						ECanvasElementBoundsChangedType.Bounds));
		}

		protected override void OnChildRemoved(ChildRemovedEventArgs e)
		{
			base.OnChildRemoved(e);

			// Skipped when the removal is part of disposal, so no bounds work runs on an element
			// being torn down.
			if (e.IsDisposing == false)
			{
				this.FireOnChildBoundsChangedInternal(
					new CanvasElementChildBoundsChangedEventArgs(
						((CanvasElement)e.Child),
						ECanvasElementBoundsChangedType.Bounds));
			}
		}

		/// <summary>
		/// Does nothing unless m_objBoundsSuspended.Perform() returns true. Subscribers get
		/// BoundsChanged first; parents, children and layout follow only once IsObjectInitialized
		/// is true, so before initialization only the event is raised.
		/// </summary>
		protected virtual void OnBoundsChanged(CanvasElementBoundsChangedEventArgs e)
		{
			if (m_objBoundsSuspended.Perform())
			{
				if (this.BoundsChanged != null)
				{
					this.BoundsChanged(this, e);
				}
				if (this.IsObjectInitialized)
				{
					if (this.SupportsParents)
					{
						// Each parent gets a child-bounds notice and each child gets a
						// parent-bounds notice, both with the same change type; both loops cast to
						// CanvasElement.
						for (int i = 0; (i < this.Parents.Count); i++)
						{
							var objParent = ((CanvasElement)this.Parents[i]);
							objParent.FireOnChildBoundsChangedInternal(
								new CanvasElementChildBoundsChangedEventArgs(this, e.BoundsChangedType));
						}
					}
					if (this.SupportsChildren == true
					    && this.HasChildren == true)
					{
						for (int i=0; (i < this.Children.Count); i++)
						{
							var objChildElement = ((CanvasElement)this.Children[i]);
							objChildElement.FireOnParentBoundsChangedInternal(
								new CanvasElementParentBoundsChangedEventArgs(
									this, e.BoundsChangedType));
						}
					}

					// This also lays out after size changes reported through UpdateBounds, which
					// bypass SetBoundsCore.
					if ((e.BoundsChangedType & ECanvasElementBoundsChangedType.Size) != 0)
					{
						this.PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Raises the bounds notifications without the lock check, the value comparison or the
		/// geometry update that SetBounds performs.
		/// </summary>
		protected void UpdateBounds(ECanvasElementBoundsChangedType intChangeType)
		{
			this.OnBoundsChanged(new CanvasElementBoundsChangedEventArgs(intChangeType));
		}
		#endregion
		#region Implementation of IHitTestableItem
		/// <summary>
		/// The client area is the element's relative normalized bounds, which GetClientTransform
		/// uses as its offset.
		/// </summary>
		[Browsable(false)]
		public override RectangleF ClientRectangle => this.RelativeNormalizedBounds;

		public virtual RectangleF GetBounds(EElementBoundType2D intBoundType)
		{
			return this.Geometry.GetBounds(intBoundType);
		}

		public bool IsInside(in RectangleF rcRectangle)
		{
			return this.Geometry.IsInside(rcRectangle);
		}

		/// <summary>
		/// Path bounds are always tested, the exact path only with GeometryPath.
		/// GeometrySelectionPath is not looked at here, unlike in HitTest. The call fails outright
		/// when CheckHitTestOptions rejects the options.
		/// </summary>
		public virtual bool IntersectsWith(
			in RectangleF rcIntersect,
			EVisualElementHitTestOptions intOptions)
		{
			if (this.CheckHitTestOptions(intOptions))
			{
				var intGeometryPathOptions = EGeometry2DHitTestOptions.PathBounds;
				
				if ((intOptions & 
				     EVisualElementHitTestOptions.GeometryPath) == 
				    EVisualElementHitTestOptions.GeometryPath)
				{
					intGeometryPathOptions |= EGeometry2DHitTestOptions.Path;
				}
				
				return this.Geometry.IntersectsWith(rcIntersect, intGeometryPathOptions);
			}
			return false;
		}

		/// <summary>
		/// Uses the same option gating as IntersectsWith and adds the selection path when
		/// GeometrySelectionPath is set; the border tolerance goes to the geometry as is, in zoomed
		/// scale units.
		/// </summary>
		public virtual bool HitTest(
			in PointF pntPageClientLocation,
			float fltHitTestBorderInZoomedScaleUnits,
			EVisualElementHitTestOptions intOptions)
		{
			if (this.CheckHitTestOptions(intOptions) == false)
			{
				return false;
			}
			var intGeometryPathOptions = EGeometry2DHitTestOptions.PathBounds;
			
			if ((intOptions & EVisualElementHitTestOptions.GeometryPath) == 
			    EVisualElementHitTestOptions.GeometryPath)
			{
				intGeometryPathOptions |= EGeometry2DHitTestOptions.Path;
			}
			if ((intOptions & EVisualElementHitTestOptions.GeometrySelectionPath) ==
			    EVisualElementHitTestOptions.GeometrySelectionPath)
			{
				intGeometryPathOptions |= 
					EGeometry2DHitTestOptions.SelectionPath;
			}
			
			return this.Geometry.IsVisible(
				pntPageClientLocation,
				fltHitTestBorderInZoomedScaleUnits,
				intGeometryPathOptions);
		}
		#endregion

		#region Implementation of ICanvasElement
		/// <summary>
		/// Ignores the DPI provider and the page view and returns the transformed path bounds.
		/// </summary>
		public override RectangleF GetInvalidateRectangle(
			IDpiProvider objDpiProvider, CanvasPageView objPageView)
		{
			return this.GetBounds(EElementBoundType2D.TransformedPathBounds);
		}

		public override bool SupportsTransform => true;
		
		public override Matrix2D GetTransform()
		{
			return this.Geometry.Transform.GetValue();
		}

		public override Matrix2D GetInverseTransform()
		{
			return this.Geometry.Transform.GetInverse();
		}

		public override bool SupportsClientTransform => 
			(this.SupportsClientRectangle || this.SupportsScrolling);

		/// <summary>
		/// Starts at identity, moves by the client rectangle origin, then moves back by the scroll
		/// position. A client rectangle at (5, 5) with scroll (0, 30) gives a net translation of
		/// (5, -25). Either step is skipped when its Supports flag is false.
		/// </summary>
		public override Matrix2D GetClientTransform()
		{
			Matrix2D objTransform = Matrix2D.Identity;

			if (this.SupportsClientRectangle == true)
			{
				var rcClient = this.ClientRectangle;
				objTransform.TranslateAppend(rcClient.X, rcClient.Y);
			}

			if (SupportsScrolling == true)
			{
				var pntScrollPosition = ScrollPosition;
				objTransform.TranslateAppend(-pntScrollPosition.X, -pntScrollPosition.Y);
			}
			
			return objTransform;
		}

		/// <summary>
		/// False here, so ScrollPosition has no effect on the client transform unless a derived
		/// class returns true.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public virtual bool SupportsScrolling => false;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public PointF ScrollPosition
		{
			get => m_pntScrollPosition;
			// Only invalidates the element; no PropertyChanging or PropertyChanged is raised,
			// unlike the other setters.
			set
			{
				if (value != m_pntScrollPosition)
				{
					m_pntScrollPosition = value;
					CanvasElementUtility.Invalidate(this);
				}
			}
		}
		#endregion

		/// <summary>
		/// On the first explicit disposal this disposes and drops the cached geometry and clears
		/// every BoundsChanged subscriber; the base call runs on every path.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					if (m_objGeometry != null)
					{
						m_objGeometry.Dispose();
						m_objGeometry = null;
					}

                    this.BoundsChanged = null;
				}
			}
			// call base class to clean up managed and unmanaged resources
			base.Dispose(bIsDisposing);
		}

		#region Implementation of IUIVisualElement

		void IVisualElement.OnGotFocus(VisualElementGotLostFocusEventArgs e)
		{
			this.OnGotFocus(e);
		}

		void IVisualElement.OnLostFocus(VisualElementGotLostFocusEventArgs e)
		{
			this.OnLostFocus(e);
		}

		void IVisualElement.OnMouseDown(CanvasElementMouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		void IVisualElement.OnMouseUp(CanvasElementMouseEventArgs e)
		{
			this.OnMouseUp(e);
		}

		void IVisualElement.OnMouseEnter(CanvasElementEventArgs e)
		{
			this.OnMouseEnter(e);
		}

		void IVisualElement.OnMouseMove(CanvasElementMouseEventArgs e)
		{
			this.OnMouseMove(e);
		}

		void IVisualElement.OnMouseLeave(CanvasElementEventArgs e)
		{
			this.OnMouseLeave(e);
		}

		void IVisualElement.OnMouseClick(CanvasElementMouseEventArgs e)
		{
			this.OnMouseClick(e);
		}

		void IVisualElement.OnMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			this.OnMouseDoubleClick(e);
		}

		void IVisualElement.OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			this.OnMouseCaptureReleased(e);
		}

		/// <summary>
		/// The keyboard hooks follow the same pattern: an empty protected virtual plus an explicit
		/// forwarder.
		/// </summary>
		protected virtual void QueryIsInputKey(CanvasElementPreKeyEventArgs e) { }
		void IVisualElement.QueryIsInputKey(CanvasElementPreKeyEventArgs e)
		{
			this.QueryIsInputKey(e);
		}

		protected virtual void QueryIsInputChar(CanvasElementPreKeyPressEventArgs e) { }
		void IVisualElement.QueryIsInputChar(CanvasElementPreKeyPressEventArgs e)
		{
			this.QueryIsInputChar(e);
		}

		protected virtual void OnKeyDown(CanvasElementKeyEventArgs e) { }
		void IVisualElement.OnKeyDown(CanvasElementKeyEventArgs e)
		{
			this.OnKeyDown(e);
		}

		protected virtual void OnKeyUp(CanvasElementKeyEventArgs e) { }
		void IVisualElement.OnKeyUp(CanvasElementKeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		protected virtual void OnKeyPress(CanvasElementKeyPressEventArgs e) { }
		void IVisualElement.OnKeyPress(CanvasElementKeyPressEventArgs e)
		{
			this.OnKeyPress(e);
		}

		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return this.IsInside(rcRectangle);
		}

		/// <summary>
		/// Routes interface subscriptions to the base ParentAdded event, so both share one
		/// subscriber list.
		/// </summary>
		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add
			{
				base.ParentAdded += value;
			}
			remove
			{
				base.ParentAdded -= value;
			}
		}

		#endregion
	}
}
