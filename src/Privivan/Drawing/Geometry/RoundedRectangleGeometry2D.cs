/*
 * Describes a rectangle whose corners may be rounded. Its outline is built by
 * Path2DUtility.CreateRoundedRectanglePath from the normalized bounds, the corner size, the set of
 * rounded corners and the border pen. Changing CornerSize, RoundedCorners or Border calls
 * UpdateGeometry. DrawFill and DrawBorder both paint TransformedPath. The geometry owns its
 * border: a clone gets its own copy, and disposal disposes it.
 */
using System;
using System.Drawing;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry;

/// <summary>
/// Represents a rounded rectangle geometry.
/// </summary>
[Serializable]
public class RoundedRectangleGeometry2D : ElementGeometry2D
{
    #region Fields

    private SingleRectangleBorder2D m_objBorder;
    private SizeF m_szCornerSize;
    /// <summary>
    /// All corners are rounded until RoundedCorners is set otherwise.
    /// </summary>
    private ERectangleCorners m_intRoundedCorners = ERectangleCorners.All;

    #endregion


    #region Constructors

    /// <summary>
    /// The default constructor.
    /// </summary>
    protected RoundedRectangleGeometry2D()
	{
	}

    /// <summary>
    /// Initilizes a new instance of RoundedRectangleGeometry class.
    /// </summary>
    /// <param name="objScaleUnitProvider"></param>
    /// <param name="objTransform"></param>
	public RoundedRectangleGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform)
        : base(objScaleUnitProvider, objTransform)
	{
	}

    #endregion


    #region Properties

    /// <summary>
    /// Gets or sets the bounding rectangle of geometry as milimeter.
    /// </summary>
    public new RectangleF Bounds
    {
        get => base.Bounds; 
        set => base.Bounds = value;
    }

    public SizeF CornerSize
	{
		get
		{
			return m_szCornerSize;
		}
		set
		{
			// Setting the same size again skips UpdateGeometry. The same check guards
			// RoundedCorners and Border.
			if (value != m_szCornerSize)
			{
                this.m_szCornerSize = value;
                this.UpdateGeometry();
			}
		}
	}

    public ERectangleCorners RoundedCorners
	{
		get
		{
			return m_intRoundedCorners;
		}
		set
		{
			if (value != m_intRoundedCorners)
			{
				m_intRoundedCorners = value;
				UpdateGeometry();
			}
		}
	}

    public SingleRectangleBorder2D Border
	{
		get
		{
			return m_objBorder;
		}
		set
		{
			if (value != m_objBorder)
			{
				m_objBorder = value;
                this.UpdateGeometry();
			}
		}
	}

    #endregion


    #region Methods

    public Pen GetPen()
	{
		// Returns null when no border is set, so callers must handle a missing pen.
		if (this.Border != null)
		{
			return this.Border.GetPen();
		}
		else
		{
            return null;
		}
	}

    public override void DrawFill(Graphics objGraphics, Brush objBrush)
    {
        Path2D objPath = TransformedPath;

        // A null brush draws nothing, though the transformed path is still fetched.
        if (objBrush != null)
            objGraphics.FillPath(objBrush, objPath);
    }

    public override void DrawBorder(Graphics objGraphics)
    {
        Path2D objPath = TransformedPath;
        // Without a border, nothing is drawn.
        Border?.Draw(objGraphics, objPath);
    }

    #endregion


    #region Overrides

    protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
	{
		RectangleF rcfBounds = RelativeNormalizedBounds;
		Pen objPen = null;
		
		// With no border, objPen stays null and is passed on as null.
		if (Border != null)
			objPen = Border.GetPen();

        return Path2DUtility.CreateRoundedRectanglePath(rcfBounds, CornerSize, RoundedCorners, objPen, fltBorderInScaleUnits, mxTransform, true, Path2D.DefaultFlatness);
    }

    protected override Geometry2D CloneCore()
    {
        RoundedRectangleGeometry2D objClone = new();

        // The fields are set directly, so the clone does not call UpdateGeometry through the
        // setters. The border is cloned rather than shared, because Dispose disposes it.
        objClone.m_szCornerSize = this.m_szCornerSize;
        objClone.m_intRoundedCorners = this.m_intRoundedCorners;

        if (this.m_objBorder != null)
        {
            objClone.m_objBorder = this.m_objBorder.Clone();
        }

        return objClone;
    }

    protected override void Dispose(bool bIsDisposing)
	{
		if (!IsDisposed)
		{
			if (bIsDisposing)
			{
				// The owned border is disposed and cleared only on explicit disposal, and only
				// once.
				if (m_objBorder != null)
				{
					m_objBorder.Dispose();
					m_objBorder = null;
				}
			}
		}

		base.Dispose(bIsDisposing);
	}

	#endregion
}
