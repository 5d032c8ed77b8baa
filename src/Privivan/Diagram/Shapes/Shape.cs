/*
 * Base for diagram shapes built on VisualElement. It stores tooltip data and user-permission
 * flags, raising change notifications around each assignment. It creates its designer lazily and
 * derives its visibility from its parent container and from the collapse state of the shapes
 * linked to its incoming connection points. Painting optionally excludes the children's area, then
 * narrows the clip, shifts the origin by the client offset and scroll position, paints the
 * children, and undoes both. UpdateVisibilityCore pushes superior expand/collapse changes down
 * outgoing connectors, so subordinate shapes recompute the state that GetVisibilityCore reads.
 */
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a shape/diagram element.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(OrderedExpandableObjectConverter))]
	public abstract class Shape : VisualElement,
														 IArrangableElement,
														 IShape
	{
    #region Fields

    /// <summary>
    /// These constants serve both as the initial field values and as the DefaultValue attribute
    /// values below, so changing one changes both.
    /// </summary>
    public const bool AllowGroupDefault = true;
    public const bool AllowAlignDefault = true;
    public const bool AllowOrderDefault = true;
    public const bool AllowUserDeleteDefault = true;
    public const bool AllowSystemUserDeleteDefault = false;

    /// <summary>
    /// Null until Designer is first read; Dispose disposes the instance and resets the field to
    /// null.
    /// </summary>
    private IShapeDesigner m_objDesigner = null;

    private bool m_bAllowGroup = AllowGroupDefault;
    private bool m_bAllowAlign = AllowGroupDefault;
    private bool m_bAllowZOrder = AllowOrderDefault;
    private bool m_bAllowUserDelete = AllowUserDeleteDefault;
    /// <summary>
    /// Deletion by the diagram system user starts disabled, while ordinary user deletion starts
    /// enabled.
    /// </summary>
    private bool m_bAllowSystemUserDelete = AllowSystemUserDeleteDefault;
    #endregion Fields

    #region Properties
    #region TooltipText

    private string m_strTooltipText = null;

    [Browsable(false)]
    [UISerializableProperty(EUISerializationVisibility.Hidden)]
    [AllowUndo(false)]
    public virtual string TooltipText
    {
      get
      {
        return m_strTooltipText;
      }
      set
      {
        // The string != operator compares contents, so assigning an equal string raises no
        // notifications.
        if (value != m_strTooltipText)
        {
          // Changing is raised before the field is stored, so handlers still see the old value;
          // Changed follows the store.
          OnPropertyChanging(new PropertyChangingEventArgs("TooltipText"));

          m_strTooltipText = value;

          OnPropertyChanged(new PropertyChangedEventArgs("TooltipText"));
        }
      }
    }

    #endregion TooltipText
    #region TooltipTitle

    private string m_strTooltipTitle = null;

    [Browsable(false)]
    [UISerializableProperty(EUISerializationVisibility.Hidden)]
    [AllowUndo(false)]
    public virtual string TooltipTitle
    {
      get
      {
        return m_strTooltipTitle;
      }
      set
      {
        if (value != m_strTooltipTitle)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("TooltipTitle"));

          m_strTooltipTitle = value;

          OnPropertyChanged(new PropertyChangedEventArgs("TooltipTitle"));
        }
      }
    }
    #endregion TooltipTitle
    #region TooltipIcon

    private ToolTipIcon m_intTooltipIcon = ToolTipIcon.None;

    [Browsable(false)]
    [DefaultValue(ToolTipIcon.None)]
    [UISerializableProperty(EUISerializationVisibility.Hidden)]
    [AllowUndo(false)]
    public virtual ToolTipIcon TooltipIcon
    {
      get
      {
        return m_intTooltipIcon;
      }
      set
      {
        if (value != m_intTooltipIcon)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("TooltipIcon"));

          m_intTooltipIcon = value;

          OnPropertyChanged(new PropertyChangedEventArgs("TooltipIcon"));
        }
      }
    }

    #endregion TooltipIcon

    #endregion Properties

    #region Constructors

    protected Shape()
		{
		}

		protected Shape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		#endregion Constructors

		#region Methods

    /// <summary>
    /// The base update always runs first. Only an ancestor superior expand/collapse triggers the
    /// extra propagation below; every other option stops at the base call.
    /// </summary>
    protected override void UpdateVisibilityCore(ECanvasElementUpdateVisibility intOptions)
    {
      base.UpdateVisibilityCore(intOptions);

      switch(intOptions)
      {
        case ECanvasElementUpdateVisibility.AncestorSuperiorExpandCollapse:
          {
            // Only a collapsible superior that has a designer propagates. Each shape reached
            // through an outgoing connector recomputes its own visibility with the same option, so
            // a chain of superiors carries the change further down.
            if (this is ICollapsibleSuperiorShape objSuperior
              && objSuperior.SupportsSubordinateCollapse
              && objSuperior.SupportsDesigner)
            {
              IShapeDesigner objDesigner = objSuperior.Designer;
              if (objDesigner.SupportsConnectionPoints)
              {
                foreach (IConnectionPoint objOutgoingConnectionPoint
                  in objDesigner.GetConnectionPoints(EConnectionPointDirection.Out, EConnectonPointMode.All))
                {
                  // The sink count is read once before the loop, and each connector's sink shape
                  // is reached through Sinks[i].Sink.Shape.
                  int intSinkCount = objOutgoingConnectionPoint.Sinks.Count;
                  for (int i = 0;i < intSinkCount;++i)
                  {
                    objOutgoingConnectionPoint.Sinks[i].Sink.Shape.UpdateVisibility(intOptions);
                  }
                }
              }
            }
          }
          break;
      }
    }

    #region GetVisibilityCore

    /// <summary>
    /// Gets the visibility of the shape.
    /// </summary>
    protected override ECanvasElementVisibility GetVisibilityCore()
    {
      ECanvasElementVisibility intBaseVisibility = base.GetVisibilityCore();
      // A non-visible base result is returned unchanged and takes priority over every container or
      // connector rule below.
      if (intBaseVisibility != ECanvasElementVisibility.Visible)
      {
        return intBaseVisibility;
      }

      IShapeContainer objContainer = Parent;

      // A collapsed container hides the shape outright. In that case the parent's own visibility
      // and the incoming superiors are not examined.
      if (objContainer is ICollapsibleContainerShape objCollapsibleContainer
        && objCollapsibleContainer.SupportsContainerCollapse
        && objCollapsibleContainer.IsContainerCollapsed)
      {
        return ECanvasElementVisibility.AncestorContainerCollapsed;
      }
      else
      {
        if (objContainer is IShape objShapeContainer)
        {
          ECanvasElementVisibility intShapeContainerVisibility = objShapeContainer.Visibility;
          if (intShapeContainerVisibility != ECanvasElementVisibility.Visible)
          {
            // The parent's state is kept and the AncestorHidden flag is added. For example, a
            // parent reporting AncestorContainerCollapsed yields AncestorContainerCollapsed |
            // AncestorHidden.
            return intShapeContainerVisibility | ECanvasElementVisibility.AncestorHidden;
          }
        }

        // Collapse through connectors is only considered when this shape's designer supports
        // connection points.
        if (this.Designer.SupportsConnectionPoints
                     && this.GetAllSuperiorsCollapsedInternal())
        {
          return ECanvasElementVisibility.AncestorSuperiorCollapsed;
        }
      }

      return ECanvasElementVisibility.Visible;
    }

    /// <summary>
    /// Returns true only when the shape has at least one incoming connector and the source of every
    /// incoming connector is a collapsible superior whose designer reports this shape's in-point as
    /// collapsed. Any incoming source that is not a collapsible superior, or that does not support
    /// subordinate collapse, or whose point is not collapsed, returns false at once. A superior
    /// whose designer lacks connection points is neither counted nor treated as a failure.
    /// </summary>
    private bool GetAllSuperiorsCollapsedInternal()
    {
      int intAllSuperiorsCount = 0;
						if (this.SupportsDesigner)
						{
							IShapeDesigner objShapeDesigner = this.Designer;
							if (objShapeDesigner.SupportsConnectionPoints)
							{
								foreach (IConnectionPoint objIn
									in objShapeDesigner.GetConnectionPoints(EConnectionPointDirection.In,
																													EConnectonPointMode.All))
								{
									foreach (IConnector objInSource in objIn.Sources)
									{
										if (objInSource.Source.Shape is ICollapsibleSuperiorShape objCollapsibleSuperior)
										{
											if (objCollapsibleSuperior.SupportsSubordinateCollapse)
											{
												IShapeDesigner objCollapsibleSuperiorDesigner = objCollapsibleSuperior.Designer;
												if (objCollapsibleSuperiorDesigner.SupportsConnectionPoints)
												{
													if (!objCollapsibleSuperiorDesigner.IsConnectionPointCollapsed(objIn))
													{
														return false;
													}
													else
													{
														++intAllSuperiorsCount;
													}
												}
											}
											else
											{
												return false;
											}
										}
										else
										{
											return false;
										}
									}
								}
							}
						}

						// The positive-count requirement keeps a shape with no incoming connectors
						// visible. For example, no incoming links give 0, which returns false,
						// while two links from collapsed superiors give 2, which returns true.
						return intAllSuperiorsCount > 0;
    }
    #endregion GetVisibilityCore

    #region GetMinimumSizeInScaleUnits

    /// <summary>
    /// The default minimum is two grid cells in each direction. For example, a 10×5 grid gives a
    /// minimum size of 20×10.
    /// </summary>
    public virtual SizeF GetDefaultMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
		{
			SizeF szGridSize = objPageView.Page.GridSize;
			return new SizeF(szGridSize.Width * 2, szGridSize.Height * 2);
		}

		/// <summary>
		/// Subclasses can override this to impose their own minimum; otherwise the grid-based
		/// default applies.
		/// </summary>
		public virtual SizeF GetMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
		{
			return GetDefaultMinimumSizeInScaleUnits(objPageView, objGraphics);
		}
    #endregion GetMinimumSizeInScaleUnits
    #region CheckHitTestOptions

    /// <summary>
    /// None bypasses every check and returns true. Otherwise the base checks must pass, and each
    /// requested flag must match the shape's state. For example, IsSelectable|AllowDrop on a
    /// selectable shape that disallows drop returns false.
    /// </summary>
    public override bool CheckHitTestOptions(EVisualElementHitTestOptions intOptions)
    {
      if (intOptions != EVisualElementHitTestOptions.None)
      {
        if (!base.CheckHitTestOptions(intOptions))
        {
          return false;
        }

        if ((intOptions & EVisualElementHitTestOptions.IsSelectable) == EVisualElementHitTestOptions.IsSelectable
                && !IsSelectable)
        {
          return false;
        }

        if ((intOptions & EVisualElementHitTestOptions.AllowDrop) == EVisualElementHitTestOptions.AllowDrop
                 && !AllowDrop)
        {
          return false;
        }
      }

      return true;
    }

    #endregion CheckHitTestOptions

    #region IsInside

    /// <summary>
    /// The explicit interface member forwards to the class's own IsInside, passing the rectangle by
    /// reference.
    /// </summary>
    bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

    /// <summary>
    /// Subscriptions made through IVisualElement are attached to the base class's ParentAdded
    /// event.
    /// </summary>
    event ParentChangeEventHandler IVisualElement.ParentAdded
    {
      add { base.ParentAdded += value; }
      remove { base.ParentAdded -= value; }
    }

    #endregion

    #region SupportsDesigner

    [Browsable(false)]
    public virtual bool SupportsDesigner
    {
      get
      {
        return true;
      }
    }

    #endregion SupportsDesigner
    #region Designer

    [Browsable(false)]
		public IShapeDesigner Designer
		{
			get
			{
        // The designer is created on first access and reused until Dispose clears the cache.
        if(m_objDesigner == null)
        {
          m_objDesigner = CreateDesignerInstance();
        }

				return m_objDesigner;
			}
		}

		/// <summary>
		/// Subclasses override this to supply a specialized designer. It is called on the first
		/// Designer read and again only after Dispose has reset the cached instance.
		/// </summary>
		protected virtual IShapeDesigner CreateDesignerInstance()
		{
			return ShapeDesigner.CreateInstance(this);
		}

    #endregion Designer

    #region Children

    /// <summary>
    /// The Children and IShapeContainer.Shapes accessors cast the base collection to
    /// ShapeCollection, and this factory is what makes that cast succeed.
    /// </summary>
    protected override UIElementChildCollection CreateChildrenInstance()
		{
			return new ShapeCollection(this);
		}

    #region IShapeContainer

    #region Shapes

    [Browsable(false)]
    ShapeCollection IShapeContainer.Shapes
    {
      get
      {
        return Children;
      }
    }

    #endregion Shapes
    #region AreShapesSelectable

    [Browsable(false)]
    bool IShapeContainer.AreShapesSelectable
    {
      get { return AreChildrenSelectable; }
    }

		/// <summary>
		/// By default, children are selectable exactly when this shape is selectable.
		/// </summary>
		protected virtual bool AreChildrenSelectable
    {
      get
      {
        return IsSelectable;
      }
    }

    #endregion AreShapesSelectable

    #endregion IShapeContainer

    #region Children

    [Browsable(false)]
    [UISerializableProperty(EUISerializationVisibility.Content)]
    public new ShapeCollection Children
    {
      get
      {
        // This throws if an override of CreateChildrenInstance returns a collection that is not a
        // ShapeCollection.
        return (ShapeCollection)base.Children;
      }
    }

    #endregion Children

    #region Document

    [Browsable(false)]
    public new ShapeDocument Document
    {
      get
      {
        // A null base document yields null. A document of any other type makes the cast throw.
        return (ShapeDocument)base.Document;
      }
    }

    #endregion Document

    #endregion Children

    #region Allow Group/Align/Order

    #region AllowGroup

    /// <summary>
    /// Indicates whether the shape supports grouping.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(AllowGroupDefault)]
    [UISerializableProperty(EUISerializationVisibility.Visible)]
    public virtual bool AllowGroup
    {
      get
      {
        return m_bAllowGroup;
      }
      set
      {
        if (value != m_bAllowGroup)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("AllowGroup"));

          m_bAllowGroup = value;

          OnPropertyChanged(new PropertyChangedEventArgs("AllowGroup"));
        }
      }
    }
    #endregion AllowGroup

    #region AllowAlign

    /// <summary>
    /// Indicates whether the shape supports aligning.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(AllowAlignDefault)]
    [UISerializableProperty(EUISerializationVisibility.Visible)]
    public virtual bool AllowAlign
    {
      get
      {
        return m_bAllowAlign;
      }
      set
      {
        if (value != m_bAllowAlign)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("AllowAlign"));

          m_bAllowAlign = value;

          OnPropertyChanged(new PropertyChangedEventArgs("AllowAlign"));
        }
      }
    }
    #endregion AllowAlign

    #region AllowZOrder

    /// <summary>
    /// Indicates whether the shape supports changing the z-order.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(AllowOrderDefault)]
    [UISerializableProperty(EUISerializationVisibility.Visible)]
    public virtual bool AllowZOrder
    {
      get
      {
        return m_bAllowZOrder;
      }
      set
      {
        if (value != m_bAllowZOrder)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("AllowZOrder"));

          m_bAllowZOrder = value;

          OnPropertyChanged(new PropertyChangedEventArgs("AllowZOrder"));
        }
      }
    }
    #endregion AllowZOrder

    #region AllowUserDelete

    /// <summary>
    /// Indicates whether the user can delete the shape. This does not affect programmatic deletion.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(AllowUserDeleteDefault)]
    [UISerializableProperty(EUISerializationVisibility.Visible)]
    public virtual bool AllowUserDelete
    {
      get
      {
        return m_bAllowUserDelete;
      }
      set
      {
        if (value != m_bAllowUserDelete)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("AllowUserDelete"));

          m_bAllowUserDelete = value;

          OnPropertyChanged(new PropertyChangedEventArgs("AllowUserDelete"));
        }
      }
    }
    #endregion AllowUserDelete

    #region AllowSystemUserDelete

    /// <summary>
    /// Indicates whether the diagram system user can delete the shape. This does not affect programmatic deletion.
    /// </summary>
    [Browsable(false)]
    [DefaultValue(AllowSystemUserDeleteDefault)]
    [UISerializableProperty(EUISerializationVisibility.Visible)]
    public virtual bool AllowSystemUserDelete
    {
      get
      {
        return m_bAllowSystemUserDelete;
      }
      set
      {
        if (value != m_bAllowSystemUserDelete)
        {
          OnPropertyChanging(new PropertyChangingEventArgs("AllowSystemUserDelete"));

          m_bAllowSystemUserDelete = value;

          OnPropertyChanged(new PropertyChangedEventArgs("AllowSystemUserDelete"));
        }
      }
    }
    #endregion AllowSystemUserDelete

    #endregion Allow Group/Align/Order

    #region Mouse event handling

    protected sealed override void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
    {
      // Incoming arguments are cast to ShapeMouseEventArgs, so subclasses handle double clicks
      // only through the typed overload below. Arguments of any other type throw here.
      OnMouseDoubleClick((ShapeMouseEventArgs)e);
    }

    protected virtual void OnMouseDoubleClick(ShapeMouseEventArgs e)
    {
    }
    #endregion Mouse event handling

    #region Painting

    /// <summary>
    /// By default, the shape is painted for every option combination.
    /// </summary>
    public virtual bool ShouldPaint(ECanvasElementPaintOptions intPaintOptions)
    {
      return true;
    }

    public void FireOnPaint(ShapePaintEventArgs e)
    {
      OnPaint(e);
    }

    protected virtual void OnPaint(ShapePaintEventArgs e)
    {
      // Clip outside Children
      if(this.ShouldClipChildren)
      {
        Graphics objGraphics = e.Graphics;
        ClipChildren(objGraphics);
      }

      PaintClientArea(e);
    }

    #region ShouldClipClientRectangle

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual bool ShouldClipClientRectangle
    {
      get
      {
        return true;
      }
    }

    #endregion ShouldClipClientRectangle
    #region ShouldClipChildren

    /// <summary>
    /// Should the region occupied by the children be clipped from the Drawing Surface?
    /// If true, the area occupied by the children cannot be repainted.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual bool ShouldClipChildren
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Only children whose visibility is exactly Visible are excluded, so any hidden, collapsed or
    /// combined-flag state leaves that child's area paintable.
    /// </summary>
    public void ClipChildren(Graphics objGraphics)
    {
			if(SupportsChildren
					&& HasChildren)
			{
				int intChildrenCount = Children.Count;
				for(int i = 0;i < intChildrenCount;i ++)
				{
					IShape objChild = Children[i];
          if(objChild.Visibility == ECanvasElementVisibility.Visible)
          {
            // The child's transformed region is used, so the excluded area follows the child's
            // current transform.
            objGraphics.ExcludeClip(objChild.Geometry.TransformedRegion);
          }
				}
			}
		}

    #endregion ShouldClipChildren
    #region PaintClientArea

    public void FirePaintClientArea(ShapePaintEventArgs e)
    {
      PaintClientArea(e);
    }

    protected virtual void PaintClientArea(ShapePaintEventArgs e)
    {
      // Painting stops here unless the shape supports a client rectangle, that rectangle has
      // positive width and height, and there are children to paint.
      if (this.SupportsClientRectangle)
      {
        RectangleF rcClientArea = ClientRectangle;
        if (rcClientArea.Width > 0
            && rcClientArea.Height > 0
            && this.SupportsChildren
            && HasChildren)
        {
          Graphics objGraphics = e.Graphics;

          // The current clip is saved before any change. It is reassigned after painting and then
          // disposed when the using block ends.
          using (Region objOldClip = objGraphics.Clip)
          {
            // Clip outside Client Area
            if(ShouldClipClientRectangle)
            {
              objGraphics.IntersectClip(rcClientArea);
            }

            // Translate to Client Area relative coordinates
            objGraphics.TranslateTransform(rcClientArea.X, rcClientArea.Y);
            // Content is shifted by the negative scroll position. For example, with the client
            // area at (10,20) and a scroll of (0,50), a child at (0,60) is drawn at (10,30).
            if (SupportsScrolling)
            {
              PointF pntScrollPosition = ScrollPosition;

              // Translate to scroll position
              objGraphics.TranslateTransform(-pntScrollPosition.X, -pntScrollPosition.Y);
              PaintChildrenInternal(e);
              // The scroll translation is undone before the client offset, so the transform ends
              // where it started for whatever paints after this shape.
              objGraphics.TranslateTransform(pntScrollPosition.X, pntScrollPosition.Y);
            }
            else
            {
              PaintChildrenInternal(e);
            }
            objGraphics.TranslateTransform(-rcClientArea.X, - rcClientArea.Y);

            // Restore Objects Clip
            objGraphics.Clip = objOldClip;
          }
        }
      }
    }
    #endregion PaintClientArea
    #region PaintChildrenInternal

    /// <summary>
    /// Children paint through their collection's OnPaint, inside the translated and clipped
    /// Graphics set up by PaintClientArea.
    /// </summary>
    private void PaintChildrenInternal(ShapePaintEventArgs e)
    {
      if(SupportsChildren && HasChildren)
      {
        Children.OnPaint(e);
      }
    }

    #endregion PaintChildrenInternal

    #endregion Painting

    #region GetCursor

    public virtual Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
    {
      return GetDefaultCursor(objPageView, objGraphics, pntShapeLocation);
    }

    /// <summary>
    /// The move pointer appears only when the shape is both unlocked and draggable; any other
    /// combination gets the default cursor.
    /// </summary>
    public Cursor GetDefaultCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
    {
      if (!Locked && AllowDrag)
      {
        return CursorUtility.MovePointer;
      }
      else
      {
        return Cursors.Default;
      }
    }
    #endregion GetCursor

    #region TransformContainer

    #region Parent

    [Browsable(false)]
    [UISerializableProperty(EUISerializationVisibility.Hidden)]
    public new IShapeContainer Parent
    {
      get
      {
        // A null parent passes through. A parent that is not an IShapeContainer makes the cast
        // throw.
        return (IShapeContainer)base.Parent;
      }
      set
      {
        base.Parent = value;
      }
    }

    #endregion Parent

    #region OnUserChanging

    protected override void OnUserChanging(UserChangingEventArgs e)
    {
      base.OnUserChanging(e);
    }

    #endregion OnUserChanging

    #endregion TransformContainer

    #region GetUnit

    EScaleUnit IScaleUnitProvider.GetUnit()
		{
			// The unit comes from the page that ShapeUtility.GetPage finds for this shape, not
			// from the shape itself.
			return ShapeUtility.GetPage(this).Unit;
		}

    #endregion GetUnit

    /// <summary>
    /// Managed cleanup runs only on the first call and only when disposing. The tooltip strings are
    /// cleared in the same branch, so they are reset only if a designer had been created.
    /// </summary>
    protected override void Dispose(bool bIsDisposing)
    {
      if (!base.IsDisposed)
      {
        // dispose managed objects here
        if(bIsDisposing)
        {
          if(m_objDesigner != null)
          {
            m_objDesigner.Dispose();
            m_objDesigner = null;
            m_strTooltipText = null;
            m_strTooltipTitle = null;
          }
        }
      }

      // The base Dispose is called on every call, including repeated ones after the shape is
      // already disposed.
      base.Dispose(bIsDisposing);
    }

    #endregion Methods
  }
}
