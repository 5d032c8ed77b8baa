/*
 * Lets an org chart group, drawn as a swim lane, accept dragged org chart shapes as a drop target.
 * It keeps the node view it was built for and creates one drop-target manager on first use.
 * OnDragOver asks CanDropDataObject whether the dragged data can land here and, if so, sets a copy
 * or move effect. OnDragDrop repeats the node checks and hands the shapes to
 * ShapeUtility.DropInContainer with this shape as the container. Dispose clears both references,
 * and the explicit interface members forward to the base shape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Implements group person shape.
/// </summary>
[Serializable]
[ShapeDesigner(typeof(OrgChartGroupShapeDesigner))]
public class OrgChartGroupShape : SwimLaneShape, IOrgChartNodeShape, IDropTargetManagerProvider, IOrgChartRootCanvasElement
{
  /// <summary>
  /// Set only by the constructor and cleared by Dispose, so NodeView returns null after disposal.
  /// </summary>
  private IOrgChartNodeView m_objNodeView;
  private IOrgChartNodeView m_objChildNodeView = null;

  /// <summary>
  /// Initializes a new instance of the <see cref="OrgChartGroupShape"/> class.
  /// </summary>
  public OrgChartGroupShape(IOrgChartNodeView objNodeView)
  {
    m_objNodeView = objNodeView;
  }

  /// <summary>
  /// Gets the node.
  /// </summary>
  /// <value>The node.</value>
  public IOrgChartNodeView NodeView
  {
    get
    {
      return m_objNodeView;
    }
  }

  /// <summary>
  /// Gets the org_chart shape designer.
  /// </summary>
  /// <value>The designer.</value>
  [Browsable(false)]
  public new IOrgChartNodeShapeDesigner Designer
  {
    get { return (IOrgChartNodeShapeDesigner)base.Designer; }
  }

  public IOrgChartNodeView ChildRootNodeView
  {
    get { return m_objChildNodeView; }
  }

  /// <summary>
  /// Gives the root canvas element role the same value as ChildRootNodeView.
  /// </summary>
  IOrgChartNodeView IOrgChartRootCanvasElement.RootNodeView
  {
    get { return ChildRootNodeView; }
  }

  /// <summary>
  /// Backing field for the lazily built manager.
  /// </summary>
  private OrgChartDropTargetManager m_objDropTargetManager = null;

  /// <summary>
  /// Builds the manager on first read and returns that same instance on later reads, so the manager
  /// is built at most once unless Dispose clears the field.
  /// </summary>
  protected OrgChartDropTargetManager DropTargetManager
  {
    get
    {
      if (m_objDropTargetManager == null)
      {
        m_objDropTargetManager = new OrgChartDropTargetManager(this);
      }

      return m_objDropTargetManager;
    }
  }

  /// <summary>
  /// The explicit interface hands out the same lazily created instance as the protected property.
  /// </summary>
  DropTargetManager IDropTargetManagerProvider.DropTargetManager
  {
    get
    {
      return DropTargetManager;
    }
  }

  /// <summary>
  /// Handles the drag enter event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragEnter(DropTargetElementDragEventArgs e)
  {
    base.OnDragEnter(e);
  }

  /// <summary>
  /// Returns true only when the data yields at least one shape, this group is not a child of any
  /// dragged shape, the shapes map to at least one org chart node, and this group's node view is
  /// not a child of any of those nodes. Together these checks keep a group from being dropped into
  /// its own subtree.
  /// </summary>
  private bool CanDropDataObject(ShapeCanvasControl objCanvasControl, ICustomDataObject objDataObject)
  {
    IShape[] arrShapes;

    if (ShapeDragDataUtility.TryGetShapesFromDataObject(objCanvasControl, objDataObject, out arrShapes) && arrShapes.Length > 0)
    {
      if (!UIElementUtility.IsChildOfAny(this, arrShapes))
      {
        IOrgChartNodeView[] arrNodes = OrgChartNodeUtility.GetNodesFromShapes(arrShapes);

        if ((arrNodes != null) && (arrNodes.Length > 0))
        {
          // NodeView and each node are cast to IUIElement so the same child test used for shapes
          // can run on nodes.
          if (!UIElementUtility.IsChildOfAny((IUIElement)NodeView, System.Array.ConvertAll(arrNodes, objNode => (IUIElement)objNode)))
          {
            return true;
          }
        }
      }
    }

    return false;
  }
  /// <summary>
  /// Handles the drag over event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragOver(DropTargetElementDragEventArgs e)
  {
    // When the data can't be dropped here, the effect and Handled flag stay as received and the
    // base decides.
    ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)e.CanvasControl;

    using (ICustomDataObject objDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
    {
      if (CanDropDataObject(objCanvasControl, objDataObject))
      {
        // A copy gesture gives the Copy effect, and anything else gives Move.
        if (e.ShouldCopy)
        {
          e.Effect = DragDropEffects.Copy;
        }
        else
        {
          e.Effect = DragDropEffects.Move;
        }
        e.Handled = true;
      }
    }

    base.OnDragOver(e);
  }

  /// <summary>
  /// Passes true before the base runs so the cursor reflects the current effect.
  /// </summary>
  protected override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
  {
    e.TryApplyEffectCursor(true);

    base.OnGiveFeedback(e);
  }

  /// <summary>
  /// Handles the drag drop event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragDrop(DropTargetElementDragEventArgs e)
  {
    ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)e.CanvasControl;

    using (ICustomDataObject objDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
    {
      ShapeDragData objDragData;

      // Uses the full drag data, not just the shapes, because the drop also needs the page
      // location where the mouse went down.
      if (ShapeDragDataUtility.TryGetShapeDragData(objCanvasControl, objDataObject, out objDragData))
      {
        IShape[] arrShapes = objDragData.Shapes;

        if ((arrShapes != null) && (arrShapes.Length > 0))
        {
          IOrgChartNodeView[] arrNodes = OrgChartNodeUtility.GetNodesFromShapes(arrShapes);

          if ((arrNodes != null) && (arrNodes.Length > 0))
          {
            if (!UIElementUtility.IsChildOfAny((IUIElement)NodeView, System.Array.ConvertAll(arrNodes, objNode => (IUIElement)objNode)))
            {
              Graphics objGraphics = e.Graphics;
              GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
              ShapePageView objPageView = (ShapePageView)e.PageView;
              objPageView.GetHitTestBorderInZoomedScaleUnits(objDpiProvider);

              // Drops the shapes with this group as the container. The page view also serves as
              // the selection service. The mouse-down and drop page locations go in so the shapes
              // are placed by how far they were dragged.
              ShapeUtility.DropInContainer(
                UIManagerUtility.GetRequiredUIManager(this),
                objGraphics,
                (IShapeSelectionService)e.PageView,
                objPageView,
                this,
                arrShapes,
                objDragData.MouseDownPageLocation,
                e.PageLocation);

              // The effect is set only after the shapes have been dropped into the container.
              if (e.ShouldCopy)
              {
                e.Effect = DragDropEffects.Copy;
              }
              else
              {
                e.Effect = DragDropEffects.Move;
              }
              e.Handled = true;
            }
          }
        }
      }
    }

    // The base runs whether or not this drop was handled.
    base.OnDragDrop(e);
  }

  /// <summary>
  /// Handles the drag leave event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementEventArgs"/> instance containing the event data.</param>
  protected override void OnDragLeave(DropTargetElementEventArgs e)
  {
    base.OnDragLeave(e);
  }

  #region Overridden UIElement Members

  /// <summary>
  /// Release all resources used by this control.
  /// </summary>
  /// <param name="bIsDisposing"><b>True</b> to release both managed and unmanaged resources, <b>false</b> to release unmanaged resources only.</param>
  protected override void Dispose(bool bIsDisposing)
  {
    // The guard keeps a second Dispose from repeating the cleanup.
    if (!IsDisposed)
    {
      if (bIsDisposing)
      {
        m_objNodeView = null;

        m_objDropTargetManager = null;
      }
    }
    base.Dispose(bIsDisposing);
  }

  #endregion

  #region IVisualElement Members

  /// <summary>
  /// Satisfies the interface by forwarding to the base shape's containment test.
  /// </summary>
  bool IVisualElement.IsInside(in RectangleF rcRectangle)
  {
    return base.IsInside(in rcRectangle);
  }

  /// <summary>
  /// Subscriptions pass straight through to the base event, so handlers added through either path
  /// are the same.
  /// </summary>
  event ParentChangeEventHandler IVisualElement.ParentAdded
  {
    add { base.ParentAdded += value; }
    remove { base.ParentAdded -= value; }
  }

  #endregion


}
