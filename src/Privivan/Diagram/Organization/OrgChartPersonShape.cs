using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Implements group person shape.
/// </summary>
[Serializable]
[ShapeDesigner(typeof(OrgChartPersonShapeDesigner))]
public class OrgChartPersonShape : RectangleShape, IOrgChartNodeShape
{
  private IOrgChartNodeView m_objNodeView;

  /// <summary>
  /// Initializes a new instance of the <see cref="OrgChartPersonShape"/> class.
  /// </summary>
  public OrgChartPersonShape(IOrgChartNodeView objNodeView)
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

  /// <summary>
  /// Handles the drag enter event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragEnter(DropTargetElementDragEventArgs e)
  {
    base.OnDragEnter(e);
  }

  /// <summary>
  /// Handles the drag over event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragOver(DropTargetElementDragEventArgs e)
  {
    // Person boxes accept any drag without checking its data; only copy versus move is decided
    // here.
    if (e.ShouldCopy)
    {
      e.Effect = DragDropEffects.Copy;
    }
    else
    {
      e.Effect = DragDropEffects.Move;
    }
    e.Handled = true;

    base.OnDragOver(e);
  }

  /// <summary>
  /// Handles the drag drop event.
  /// </summary>
  /// <param name="e">The <see cref="DropTargetElementDragEventArgs"/> instance containing the event data.</param>
  protected override void OnDragDrop(DropTargetElementDragEventArgs e)
  {
    // The drop is marked handled without moving anything; any actual placement is left to the base
    // handler.
    if (e.ShouldCopy)
    {
      e.Effect = DragDropEffects.Copy;
    }
    else
    {
      e.Effect = DragDropEffects.Move;
    }
    e.Handled = true;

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
    if (!IsDisposed)
    {
      if (bIsDisposing)
      {
        // Only the node view reference is released; the finalizer path leaves it alone.
        m_objNodeView = null;
      }
    }
    base.Dispose(bIsDisposing);
  }

  #endregion

  #region IVisualElement Members

  /// <summary>
  /// Forwards the interface hit test to the base rectangle implementation.
  /// </summary>
  bool IVisualElement.IsInside(in RectangleF rcRectangle)
  {
    return base.IsInside(in rcRectangle);
  }

  event ParentChangeEventHandler IVisualElement.ParentAdded
  {
    add { base.ParentAdded += value; }
    remove { base.ParentAdded -= value; }
  }
  #endregion

}
