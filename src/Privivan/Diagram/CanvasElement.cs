using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Runtime;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
	/// <summary>
	/// Base class for all graphical elements located on a <see cref="CanvasPage">document canvas</see>.
	/// </summary>
	public abstract class CanvasElement : UIElement, ICanvasElement
	{
		/// <summary>
		/// Default visibility state.
		/// </summary>
		public const bool DefaultVisible = true;

		/// <summary>
		/// Starts visible, which matches the DefaultValue attribute on Visible, so serialization
		/// can omit the default.
		/// </summary>
		private bool m_bIsVisible = DefaultVisible;
		private SuspendEvent m_objLayoutSuspended;
		/// <summary>
		/// Held as an int so SafeSignal can set and test it atomically. It is raised while layout
		/// is suspended and consumed by EnsureLayoutUpdated at paint time.
		/// </summary>
		private int m_bIsLayoutUpdateRequired;
		/// <summary>
		/// Guards against re-entry. While OnLayout runs from EnsureLayoutUpdated, PerformLayout
		/// calls return false rather than recursing.
		/// </summary>
		private bool m_bIsLayoutUpdating;

		/// <summary>
		/// Cached result of GetVisibilityCore. Null means stale; UpdateVisibility and Dispose reset
		/// it.
		/// </summary>
		private ECanvasElementVisibility? m_intVisibility;

		/// <summary>
		/// Resolved lazily. It is cleared whenever any ancestor's parent changes, because the
		/// hosting document may differ after a reparent.
		/// </summary>
		private CanvasDocument m_objCachedDocument;

		/// <summary>
		/// Initializes a new instance of <see cref="CanvasElement" />.
		/// </summary>
		protected CanvasElement()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="CanvasElement" /> from serialized data.
		/// </summary>
		protected CanvasElement(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		/// <summary>
		/// Position of top-left corner.
		/// </summary>
		[Category("Layout")]
		[TypeConverter(typeof(Design.ScaleUnitPointFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public abstract PointF Location { get; set; }

		/// <summary>
		/// Size of the element.
		/// </summary>
		[Category("Layout")]
		[TypeConverter(typeof(Design.ScaleUnitSizeFConverter))]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public abstract SizeF Size { get; set; }

		/// <summary>
		/// Gets rectangle to invalidate in order to update visual representation.
		/// </summary>
		/// <param name="objDpiProvider">DPI provider.</param>
		/// <param name="objPageView">Page view.</param>
		public abstract RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView);

		#region ITransformProvider Members

		/// <summary>
		/// Gets a value indicating whether transformation is supported.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public abstract bool SupportsTransform { get; }

		/// <summary>
		/// Gets element's transformation.
		/// </summary>
		/// <returns>Transformation.</returns>
		public abstract Matrix2D GetTransform();


		/// <summary>
		/// Gets a value indicating whether client-defined transformation is supported.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public abstract bool SupportsClientTransform { get; }

		/// <summary>
		/// Gets element's client-defined transformation.
		/// </summary>
		public abstract Matrix2D GetClientTransform();

		#endregion

		#region Protected

		/// <summary>
		/// Raises event <see cref="VisibleChanged" />.
		/// </summary>
		protected virtual void OnVisibleChanged(EventArgs e)
		{
			if (VisibleChanged != null)
				VisibleChanged(this, e);
		}

		/// <summary>
		/// Raises event <see cref="VisibilityChanged" />.
		/// </summary>
		protected virtual void OnVisibilityChanged(EventArgs e)
		{
			if (VisibilityChanged != null)
				VisibilityChanged(this, e);
		}
		#endregion

		#region ICanvasElement Members

		/// <summary>
		/// The field is excluded from serialization so subscribers are not persisted with the
		/// element.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler VisibleChanged;

		[field: NonSerialized]
		public event EventHandler VisibilityChanged;

		[field: NonSerialized]
		public event CanvasElementChildBoundsChangedEventHandler ChildBoundsChanged;

		[field: NonSerialized]
		public event CanvasElementChildBoundsChangedEventHandler DescendantBoundsChanged;

		[field: NonSerialized]
		public event CanvasElementChildChangeEventHandler DescendantChildChanged;

		[field: NonSerialized]
		public event CanvasElementParentBoundsChangedEventHandler ParentBoundsChanged;

		[field: NonSerialized]
		public event CanvasElementParentBoundsChangedEventHandler AncestorBoundsChanged;

		[field: NonSerialized]
		public event CanvasElementParentChangeEventHandler AncestorParentChanged;

		// Not saved: the order of the parent's saved children gives the index again.
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int Index
		{
			get { return base.Index; }
			set
			{
				if (value == Index)
					return;

				// The changing notice goes out before the base index moves, so the document sees
				// the old state. Only the changed notice marks the document modified.
				OnPropertyChanging("Index",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.Layout);
				base.Index = value;
				OnPropertyChanged("Index",
					ECanvasElementChangeOptions.UpdateDocumentModified,
					ECanvasElementChangeType.Layout);
			}
		}

		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[DefaultValue(DefaultVisible)]
		[Browsable(false)]
		public bool Visible
		{
			get { return m_bIsVisible; }
			set
			{
				// An unchanged value returns early, so no change notices, visibility update or
				// layout pass occur.
				if (m_bIsVisible == value)
					return;

				OnPropertyChanging("Visible",
					ECanvasElementChangeOptions.None,
					ECanvasElementChangeType.Layout);
				m_bIsVisible = value;
				OnPropertyChanged("Visible",
					ECanvasElementChangeOptions.UpdateDocumentModified,
					ECanvasElementChangeType.Layout);

				// Order matters here. The document hears the property change first. VisibleChanged
				// then reports the raw flag, and UpdateVisibility recomputes the effective
				// Visibility and cascades to children.
				OnVisibleChanged(EventArgs.Empty);
				UpdateVisibility(ECanvasElementUpdateVisibility.VisibleChanged);
			}
		}

		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ECanvasElementVisibility Visibility
		{
			get
			{
				// Computed once and reused until UpdateVisibility clears the cache. Overrides of
				// GetVisibilityCore that depend on other state must trigger UpdateVisibility when
				// that state changes.
				if (!m_intVisibility.HasValue)
					m_intVisibility = GetVisibilityCore();

				return m_intVisibility.Value;
			}
		}

		/// <summary>
		/// Determines element's visibility.
		/// </summary>
		protected virtual ECanvasElementVisibility GetVisibilityCore()
		{
			if (!Visible)
				return ECanvasElementVisibility.Hidden;

			return ECanvasElementVisibility.Visible;
		}
			
		public void UpdateVisibility(ECanvasElementUpdateVisibility intOptions)
		{
			// The cache is cleared before VisibilityChanged fires, so handlers reading Visibility
			// get the recomputed value.
			m_intVisibility = null;

			OnVisibilityChanged(EventArgs.Empty);

			UpdateVisibilityCore(intOptions);

			PerformLayout();

			CanvasElementUtility.Invalidate(this);
			// The parent relays out after this element, because a hidden child is skipped by
			// InitializeChild in ParentPerformLayout but still triggers the parent pass.
			ParentPerformLayout(ECanvasElementBoundsChangedType.Bounds);
		}

		protected virtual void UpdateVisibilityCore(ECanvasElementUpdateVisibility intOptions)
		{
			// The cascade runs only for options up to AncestorVisibleChanged in enum order, so
			// reordering that enum changes which updates reach children. Children that are not
			// ICanvasElement are skipped.
			if (intOptions <= ECanvasElementUpdateVisibility.AncestorVisibleChanged &&
				SupportsChildren && HasChildren)
			{
				for (int i = 0; i < Children.Count; ++i)
				{
					ICanvasElement objCanvasElement = Children[i] as ICanvasElement;
					if (objCanvasElement != null)
						objCanvasElement.UpdateVisibility(intOptions);
				}
			}
		}

		/// <summary>
		/// Determines whether hit-testing should be executed on this element.
		/// </summary>
		/// <param name="intOptions">Options.</param>
		public virtual bool CheckHitTestOptions(EVisualElementHitTestOptions intOptions)
		{
			// None skips the visibility check entirely. With IsVisible set, anything other than
			// Visible is excluded from hit testing.
			if (intOptions != EVisualElementHitTestOptions.None &&
				(intOptions & EVisualElementHitTestOptions.IsVisible) == EVisualElementHitTestOptions.IsVisible &&
				Visibility != ECanvasElementVisibility.Visible)
			{
				// element is not visible
				return false;
			}

			return true;
		}

		/// <summary>
		/// Attempts to retrieve layout engine used in current context.
		/// </summary>
		/// <param name="objOutLayoutEngine">Retrieved layout engine.</param>
		public virtual bool TryGetLayoutEngine(out CanvasLayoutEngine objOutLayoutEngine)
		{
			// The base element has no layout engine, so OnLayout and the layout relays from this
			// class do nothing unless an override supplies one.
			objOutLayoutEngine = null;
			return false;
		}

		/// <summary>
		/// Performs layout using the element's layout engine (if any).
		/// </summary>
		protected virtual void OnLayout(CanvasElementLayoutEventArgs e)
		{
			CanvasLayoutEngine objLayoutEngine;
			if (TryGetLayoutEngine(out objLayoutEngine))
				objLayoutEngine.PerformLayout(this, e);
		}

		/// <summary>
		/// Prevents layout to be performed until <see cref="ResumeLayout">ResumeLayout</see> method has been called.
		/// </summary>
		public bool SuspendLayout()
		{
			return m_objLayoutSuspended.Suspend();
		}

		/// <summary>
		/// Enables previously suspended layout. 
		/// </summary>
		/// <param name="bPerformLayout">Specifies wheter layout should be performed immediately.</param>
		public bool ResumeLayout(bool bPerformLayout = true)
		{
			// Layout runs only when Resume reports that it ended the suspension. Nested suspends
			// therefore defer layout until the outermost resume.
			if (m_objLayoutSuspended.Resume())
			{
				
				if (bPerformLayout)
					PerformLayout();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Computes pending layout.
		/// </summary>
		public bool PerformLayout()
		{
			return PerformLayoutInternal(null);
		}

		bool PerformLayoutInternal(CanvasElementLayoutEventArgs e)
		{
			// A call made while OnLayout is already running is ignored, which prevents an engine
			// from re-entering its own pass.
			if (m_bIsLayoutUpdating)
				return false;

			// While suspended, the request is only recorded. The return value true means
			// "deferred", not "laid out".
			if (m_objLayoutSuspended.Perform())
			{
				SafeSignal.Set(ref m_bIsLayoutUpdateRequired, true);
				return true;
			}

			CanvasLayoutEngine objLayoutEngine;
			// This path is reached only when not suspended, yet the base PerformLayout passes
			// null, so on that path nothing happens here.
			if (e != null && TryGetLayoutEngine(out objLayoutEngine))
				objLayoutEngine.ProcessSuspendedLayoutEventArgs(this, e);

			return false;
		}

		/// <summary>
		/// Determines whether layout is suspended.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLayoutSuspended
		{
			get { return m_objLayoutSuspended.IsSuspended; }
		}

		public void EnsureLayoutUpdated(CanvasElementPaintEventArgs e)
		{
			CanvasPage objPage = e.PageView.Page;
			// TrySet consumes the pending flag only when layout is not suspended on the element
			// or page. Otherwise the pending request is kept for a later paint.
			if (!IsLayoutSuspended && !objPage.IsLayoutSuspended &&
				SafeSignal.TrySet(ref m_bIsLayoutUpdateRequired, false))
			{
				// The flag is set before OnLayout and cleared in finally, so an engine exception
				// cannot leave the element permanently refusing layout.
				m_bIsLayoutUpdating = true;
				try
				{
					OnLayout(new CanvasElementLayoutEventArgs(e));
				}
				finally
				{
					m_bIsLayoutUpdating = false;
				}
			}
		}

		/// <summary>
		/// Performs layout operations on parent element (if any).
		/// </summary>
		/// <param name="intSpecified">Specifies which bounds (position or size) are changing.</param>
		protected void ParentPerformLayout(ECanvasElementBoundsChangedType intSpecified)
		{
			ICanvasElement objParent = Parent;
			CanvasLayoutEngine objLayoutEngine;
			if (objParent != null && objParent.TryGetLayoutEngine(out objLayoutEngine))
			{
				// Only a visible child is initialized by the parent engine, but the parent always
				// relays out, so hiding a child still shrinks the parent's layout.
				if (Visibility == ECanvasElementVisibility.Visible)
					objLayoutEngine.InitializeChild(this, intSpecified);

				objParent.PerformLayout();
			}
		}

		/// <summary>
		/// Gets parent element.
		/// </summary>
		// Not saved: the parent saves the element among its children and puts it back there.
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ICanvasElement Parent
		{
			// The cast throws if the base parent is not an ICanvasElement.
			get { return (ICanvasElement)base.Parent; }
			set { base.Parent = value; }
		}

		/// <summary>
		/// Gets <see cref="CanvasDocument" /> which hosts this element or null if none.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasDocument Document
		{
			get
			{
				// A null result is not cached. A detached element repeats the lookup on every
				// access until a document is found.
				if (m_objCachedDocument == null)
					m_objCachedDocument = CanvasElementUtility.GetDocument<CanvasDocument>(this);
				return m_objCachedDocument;
			}
		}

		void ClearCachedDocumentInternal()
		{
			m_objCachedDocument = null;
		}

		/// <summary>
		/// Gets a value indicating whether bound-related members are supported.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsBounds
		{
			get { return true; }
		}

		/// <summary>
		/// Gets rectanle describing element's boundaries.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		public RectangleF Bounds
		{
			get
			{
				// Elements without bounds report RectangleF.Empty from this and every derived
				// bounds property.
				if (!SupportsBounds)
					return RectangleF.Empty;

				return new RectangleF(Location, Size);
			}
		}

		/// <summary>
		/// Gets normalized element's boundaries rectangle.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual RectangleF NormalizedBounds
		{
			get
			{
				if (!SupportsBounds)
					return RectangleF.Empty;

				RectangleF rcBounds = Bounds;
				RectangleUtility.NormalizeRectangleF(ref rcBounds);
				return rcBounds;
			}
		}

		/// <summary>
		/// Gets element's bounds using viewport's coordinate space.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RectangleF RelativeBounds
		{
			get
			{
				if (!SupportsBounds)
					return RectangleF.Empty;

				RectangleF rcBounds = Bounds;
				RectangleUtility.RelativeRectangleF(ref rcBounds);
				return rcBounds;
			}
		}

		/// <summary>
		/// Gets normalized element's bounds using viewport's coordinate space.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RectangleF RelativeNormalizedBounds
		{
			get
			{
				if (!SupportsBounds)
					return RectangleF.Empty;

				RectangleF rcBounds = Bounds;
				RectangleUtility.RelativeNormalizedRectangleF(ref rcBounds);
				return rcBounds;
			}
		}

		/// <summary>
		/// Gets value indicating whether element provides a client area.
		/// </summary>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsClientRectangle
		{
			get { return SupportsBounds; }
		}

		/// <summary>
		/// Gets element's client area (if <see cref="SupportsClientRectangle">defined</see>) based on element's bounds.
		/// </summary>
		/// <remarks>
		/// The client rectangle of an element is its bounds, excluding frame, title bar, scroll bars and any other elements not part of actual client area.
		/// </remarks>
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual RectangleF ClientRectangle
		{
			get
			{
				if (!SupportsClientRectangle || !SupportsBounds)
					return RectangleF.Empty;

				RectangleF rcNormalizedBounds = NormalizedBounds;
				// The client area is anchored at the origin and sized from the normalized bounds.
				// For example, bounds (10, 10, -4, 6) give (0, 0, 4, 6).
				return new RectangleF(PointF.Empty, rcNormalizedBounds.Size);
			}
		}

		/// <summary>
		/// Gets inverse element's transformation.
		/// </summary>
		/// <returns>Inverse transformation.</returns>
		public virtual Matrix2D GetInverseTransform()
		{
			return Matrix2D.Identity;
		}

		#endregion

		#region ITransformContainer Members

		/// <summary>
		/// Brings up the <see cref="UIObject.PropertyChanging" /> event.
		/// </summary>
		protected void OnPropertyChanging(string strPropertyName, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
		{
			OnPropertyChanging(strPropertyName, new CanvasElementChangingEventArgs(intOptions, intChangeType));
		}

		/// <summary>
		/// Brings up the <see cref="UIObject.PropertyChanging" /> event.
		/// </summary>
		protected virtual void OnPropertyChanging(string strPropertyName, CanvasElementChangingEventArgs e)
		{
			base.OnPropertyChanging(new PropertyChangingEventArgs(strPropertyName));
			ElementChanging(e);
		}

		/// <summary>
		/// Notifies the hosting document that this element is changing.
		/// </summary>
		public void ElementChanging(CanvasElementChangingEventArgs e)
		{
			CanvasDocument objDocument = Document;
			if (objDocument != null)
			{
				ECanvasElementChangeOptions intOptions = e.Options;
				// While layout is suspended the change is still reported, but with
				// UpdateDocumentModified stripped, so batched layout edits do not mark the
				// document modified.
				if (IsLayoutSuspended)
					intOptions &= ~ECanvasElementChangeOptions.UpdateDocumentModified;

				RectangleF? rcInvalidate = e.InvalidateRectangle;
				objDocument.FireOnCanvasElementChangingInternal(
					new CanvasDocumentElementChangingEventArgs(this, intOptions, e.ChangeType, in rcInvalidate));
			}
		}

		/// <summary>
		/// Brings up the <see cref="UIObject.PropertyChanged" /> event.
		/// </summary>
		protected void OnPropertyChanged(string strPropertyName, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
		{
			OnPropertyChanged(strPropertyName, new CanvasElementChangedEventArgs(intOptions, intChangeType));
		}

		/// <summary>
		/// Brings up the <see cref="UIObject.PropertyChanged" /> event.
		/// </summary>
		protected virtual void OnPropertyChanged(string strPropertyName, CanvasElementChangedEventArgs e)
		{
			base.OnPropertyChanged(new PropertyChangedEventArgs(strPropertyName));
			ElementChanged(e);
		}

		/// <summary>
		/// Notifies the hosting document that this element has changed.
		/// </summary>
		public virtual void ElementChanged(CanvasElementChangedEventArgs e)
		{
			CanvasDocument objDocument = Document;
			if (objDocument != null)
			{
				ECanvasElementChangeOptions intOptions = e.Options;
				if (IsLayoutSuspended)
					intOptions &= ~ECanvasElementChangeOptions.UpdateDocumentModified;

				RectangleF? rcInvalidate = e.InvalidateRectangle;
				objDocument.FireOnCanvasElementChangedInternal(
					new CanvasDocumentElementChangedEventArgs(this, intOptions, e.ChangeType, in rcInvalidate));
			}
		}

		/// <summary>
		/// Raises event ChildBoundsChanged.
		/// </summary>
		protected virtual void OnChildBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
		{
			if (ChildBoundsChanged != null)
				ChildBoundsChanged(this, e);
			// Every direct-child bounds change is also reported as a descendant change, which then
			// climbs through all parents.
			OnDescendantBoundsChanged(e);
		}

		/// <summary>
		/// Raises event ChildBoundsChanged.
		/// </summary>
		internal void FireOnChildBoundsChangedInternal(CanvasElementChildBoundsChangedEventArgs e)
		{
			OnChildBoundsChanged(e);
		}

		/// <summary>
		/// Raises event DescendantBoundsChanged.
		/// </summary>
		protected virtual void OnDescendantBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
		{
			if (DescendantBoundsChanged != null)
				DescendantBoundsChanged(this, e);

			// parent elements
			if (SupportsParents)
			{
				// The cast to CanvasElement assumes every parent derives from this class; any
				// other parent type throws.
				foreach (CanvasElement objParent in Parents)
					objParent.OnDescendantBoundsChanged(e);
			}
		}

		/// <summary>
		/// Raises <see cref="UIElement.ChildAdded" /> event.
		/// </summary>
		protected override void OnChildAdded(UIElement.ChildAddedEventArgs e)
		{
			base.OnChildAdded(e);

			// Descendant notices go out before the engine re-initializes and relays out.
			OnDescendantChildChanged(new CanvasElementChildChangeEventArgs(this, e.Child, ECanvasElementParentChildChangeType.Added));

			CanvasLayoutEngine objLayoutEngine;
			if (TryGetLayoutEngine(out objLayoutEngine))
			{
				// The whole engine is reinitialized for this element with All, not just the added
				// child.
				objLayoutEngine.InitializeChild(this, ECanvasElementBoundsChangedType.All);
				PerformLayout();
			}
		}

		/// <summary>
		/// Raises event DescendantChildChanged.
		/// </summary>
		protected virtual void OnDescendantChildChanged(CanvasElementChildChangeEventArgs e)
		{
			if (DescendantChildChanged != null)
				DescendantChildChanged(this, e);

			// parent elements
			if (SupportsParents)
			{
				foreach (CanvasElement objParent in Parents)
					objParent.OnDescendantChildChanged(e);
			}
		}

		/// <summary>
		/// Raises <see cref="UIElement.ChildRemoved" /> event.
		/// </summary>
		protected override void OnChildRemoved(UIElement.ChildRemovedEventArgs e)
		{
			base.OnChildRemoved(e);

			// No notices or layout run while the removal comes from disposal, which avoids work on
			// a tree being torn down.
			if (!e.IsDisposing)
			{
				OnDescendantChildChanged(new CanvasElementChildChangeEventArgs(this, e.Child, ECanvasElementParentChildChangeType.Removed));
				PerformLayout();
			}
		}

		/// <summary>
		/// Raises event <see cref="UIElement.ChildIndexChanged" />.
		/// </summary>
		protected override void OnChildIndexChanged(UIElement.ChildIndexChangedEventArgs e)
		{
			base.OnChildIndexChanged(e);

			// Only direct-child reorders affect this element's layout; deeper index changes are
			// ignored here.
			if (e.ChangedType == UIElement.EIndexChangedType.Move)
				PerformLayout();
		}

		/// <summary>
		/// Raises event ParentBoundsChanged.
		/// </summary>
		protected virtual void OnParentBoundsChanged(CanvasElementParentBoundsChangedEventArgs e)
		{
			if (ParentBoundsChanged != null)
				ParentBoundsChanged(this, e);
			OnAncestorBoundsChanged(e);
		}

		/// <summary>
		/// Raises event ParentBoundsChanged.
		/// </summary>
		internal void FireOnParentBoundsChangedInternal(CanvasElementParentBoundsChangedEventArgs e)
		{
			OnParentBoundsChanged(e);
		}

		/// <summary>
		/// Raises event AncestorBoundsChanged.
		/// </summary>
		protected virtual void OnAncestorBoundsChanged(CanvasElementParentBoundsChangedEventArgs e)
		{
			if (AncestorBoundsChanged != null)
				AncestorBoundsChanged(this, e);

			// descendants
			if (SupportsChildren && HasChildren)
			{
				// The cast assumes every child derives from this class; any other child type
				// throws.
				foreach (CanvasElement objChild in Children)
					objChild.OnAncestorBoundsChanged(e);
			}
		}

		/// <summary>
		/// Raises <see cref="UIElement.ParentAdding" /> event.
		/// </summary>
		protected override void OnParentAdding(UIElement.ParentChangeEventArgs e)
		{
			base.OnParentAdding(e);

			// ancestor events
			OnAncestorParentChanged(new CanvasElementParentChangeEventArgs(this, e.Parent, ECanvasElementParentChildChangeType.Adding));
		}

		/// <summary>
		/// Raises event AncestorParentChanged.
		/// </summary>
		protected virtual void OnAncestorParentChanged(CanvasElementParentChangeEventArgs e)
		{
			// Every element in the subtree drops its cached document, since a reparent anywhere
			// above it can change the hosting document.
			ClearCachedDocumentInternal();

			if (AncestorParentChanged != null)
				AncestorParentChanged(this, e);

			// descendants
			if (SupportsChildren && HasChildren)
			{
				foreach (CanvasElement objChild in Children)
					objChild.OnAncestorParentChanged(e);
			}
		}

		/// <summary>
		/// Raises <see cref="UIElement.ParentAdded" /> event.
		/// </summary>
		protected override void OnParentAdded(UIElement.ParentChangeEventArgs e)
		{
			base.OnParentAdded(e);

			// Layout runs before descendants are told of the new parent, so their cached documents
			// are cleared only after this pass.
			PerformLayout();
			OnAncestorParentChanged(new CanvasElementParentChangeEventArgs(this, e.Parent, ECanvasElementParentChildChangeType.Added));
		}

		/// <summary>
		/// Raises <see cref="UIElement.ParentRemoving" /> event.
		/// </summary>
		protected override void OnParentRemoving(UIElement.ParentRemovingEventArgs e)
		{
			base.OnParentRemoving(e);

			if (!e.IsDisposing)
				OnAncestorParentChanged(new CanvasElementParentChangeEventArgs(this, e.Parent, ECanvasElementParentChildChangeType.Removing));
		}

		/// <summary>
		/// Raises <see cref="UIElement.ParentRemoved" /> event.
		/// </summary>
		protected override void OnParentRemoved(UIElement.ParentRemovedEventArgs e)
		{
			base.OnParentRemoved(e);

			if (!e.IsDisposing)
			{
				OnAncestorParentChanged(new CanvasElementParentChangeEventArgs(this, e.Parent, ECanvasElementParentChildChangeType.Removed));
				PerformLayout();
			}
		}

		/// <summary>
		/// Releases all resources claimed by object.
		/// </summary>
		protected override void  Dispose(bool bIsDisposing)
		{
			// Handlers are released only on the first explicit dispose. Finalizer calls and repeat
			// calls go straight to the base.
			if (!IsDisposed && bIsDisposing)
			{
				m_objCachedDocument = null;
				m_intVisibility = null;

				VisibleChanged = null;
				VisibilityChanged = null;
				ChildBoundsChanged = null;
				DescendantBoundsChanged = null;
				DescendantChildChanged = null;
				ParentBoundsChanged = null;
				AncestorBoundsChanged = null;
				AncestorParentChanged = null;
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
