using System.ComponentModel;
using System.Drawing;
using Privivan.Drawing;

using Privivan.Ui;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Implements a node view class.
/// </summary>
public class OrgChartNodeView : UIElement, IOrgChartNodeView
{
  /// <summary>
  /// The node.
  /// </summary>
  private OrgChartNode m_objNode;

  /// <summary>
  /// The shape.
  /// </summary>
  private IOrgChartNodeShape m_objShape;

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="objNode">The node.</param>
  public OrgChartNodeView(OrgChartNode objNode)
  {
    // The shape is not created here; it is built on first use of Shape.
    m_objNode = objNode;
  }

  /// <summary>
  /// Gets a value indicating whether this element supports add or remove children.
  /// </summary>
  /// <returns><b>True</b> if this element supports childrens, otherweise false.</returns>
  public override bool SupportsChildren
  {
    get
    {
      return true;
    }
  }

  /// <summary>
  /// Gets the org node.
  /// </summary>
  public OrgChartNode Node
  {
    get
    {
      return m_objNode;
    }
  }

  /// <summary>
  /// Gets the shape.
  /// </summary>
  /// <value>The shape.</value>
  public IOrgChartNodeShape Shape
  {
    get
    {
      // Created lazily, because a UI manager is required and may not be reachable until the view
      // is attached.
      if (m_objShape == null)
      {
        UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
        m_objShape = Node.CreateShape(objUIManager, this);
      }
      return m_objShape;
    }
  }

  /// <summary>
  /// Gets or sets the parent node.
  /// </summary>
  /// <value>The node parent.</value>
  public new OrgChartNodeView Parent
  {
    get { return (OrgChartNodeView)base.Parent; }
    set { base.Parent = value; }
  }

  /// <summary>
  /// Gets or sets the parent node.
  /// </summary>
  /// <value>The node parent.</value>
  IOrgChartNodeView IOrgChartNodeView.Parent
  {
    get { return Parent; }
    // A value that is not an OrgChartNodeView throws InvalidCastException here.
    set { Parent = (OrgChartNodeView)value; }
  }

  /// <summary>
  /// Gets a value indicating whether this instance is leaf.
  /// </summary>
  /// <value><c>True</c> if this instance is leaf; otherwise, <c>false</c>.</value>
  public virtual bool IsLeaf
  {
    get
    {
      return Node.IsLeaf;
    }
  }

  /// <summary>
  /// Reads and writes the parent of the view.
  /// </summary>
  IOrgChartNode IOrgChartNode.Parent
  {
    get
    {
      return Parent;
    }
    set
    {
      Parent = (OrgChartNodeView)value;
    }
  }

  [TypeConverter(typeof(PointFConverter))]
  public PointF Location
  {
    get
    {
      // Location and Size read and write the shape, so using them first creates the shape and
      // needs a UI manager.
      return Shape.Location;
    }
    set
    {
      Shape.Location = value;
    }
  }

  /// <summary>
  /// Gets or sets the size of the node.
  /// </summary>
  /// <value>The size of the node's shape.</value>
  public SizeF Size
  {
    get { return Shape.Size; }
    set { Shape.Size = value; }
  }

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
        if (m_objNode != null)
        {
          m_objNode = null;
        }

        // Only references are dropped; the shape itself is not disposed here.
        m_objShape = null;
      }
    }

    base.Dispose(bIsDisposing);
  }
}
