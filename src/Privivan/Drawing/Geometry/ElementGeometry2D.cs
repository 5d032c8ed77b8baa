/*
 * An abstract 2D element geometry that keeps its location, size, rotation and bounds on its
 * ElementTransform2D. Every setter writes to that transform and then calls UpdateGeometry so the
 * geometry follows the change. The public Location and Size setters skip unchanged values and go
 * through virtual SetLocation and SetSize, which subclasses can override. The non-virtual Core
 * variants write to the transform directly. Bounds queries either read the matching transform
 * rectangle or measure the path, and DrawFill turns a Brush2D into a GDI+ brush sized to the
 * normalized bounds before painting.
 */
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry {
  [Serializable]
  public abstract class ElementGeometry2D : Geometry2D, IArrangableItem {

    #region Constructors

    protected ElementGeometry2D() {
    }

    protected ElementGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform) : base(objScaleUnitProvider, objTransform) {
    }

    #endregion
    #region Properties

    #region Location

    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    [TypeConverter(typeof(PointFConverter))]
    public PointF Location {
      get => Transform.Location;
      set {
        // Skipping equal values avoids an UpdateGeometry call when nothing changed.
        if (value != Location) {
          SetLocation(value);
        }
      }
    }

    /// <summary>
    /// Overridable hook for location changes; the base version just forwards to SetLocationCore.
    /// </summary>
    protected virtual void SetLocation(PointF pntLocation) {
      SetLocationCore(pntLocation);
    }

    protected void SetLocationCore(PointF pntLocation) {
      Transform.Location = pntLocation;
      // This runs after the transform is updated, so the rebuilt geometry uses the new location.
      UpdateGeometry();
    }

    #endregion
    #region Size

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    public SizeF Size {
      get => Transform.Size;
      set {
        if (value != Size) {
          SetSize(value);
        }
      }
    }

    /// <summary>
    /// Overridable hook for size changes; the base version just forwards to SetSizeCore.
    /// </summary>
    protected virtual void SetSize(SizeF value) {
      SetSizeCore(value);
    }

    protected void SetSizeCore(SizeF value) {
      Transform.Size = value;
      UpdateGeometry();
    }

    #endregion
    #region IsVertical / IsHorizontal

    /// <summary>
    /// Gets a value that indicates if this element is vertical.
    /// </summary>
    public bool IsVertical => FloatUtility.IsZero(Size.Width);

    /// <summary>
    /// Gets a value that indicates if this element is horizontal.
    /// </summary>
    public bool IsHorizontal => FloatUtility.IsZero(Size.Height);

    #endregion
    #region Rotation

    /// <summary>
    /// Gets or sets the rotation.
    /// </summary>
    /// <value>The rotation.</value>
    public float Rotation {
      get => Transform.Rotation;
      set {
        // Rotation has no virtual hook. The comparison is exact, so even a tiny float difference
        // triggers a rebuild.
        if (value != Rotation) {
          Transform.Rotation = value;
          UpdateGeometry();
        }
      }
    }

    #endregion
    #region Bounds

    /// <summary>
    /// Gets or sets the transformed boundaries.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF Bounds {
      get => Transform.Bounds;
      protected set {
        if (value != Bounds) {
          SetBounds(value);
        }
      }
    }

    /// <summary>
    /// Size is applied before location, and both go through the virtual setters so overrides run.
    /// UpdateGeometry therefore runs once per part that reaches its Core method.
    /// </summary>
    protected void SetBounds(in RectangleF value) {
      SetSize(value.Size);
      SetLocation(value.Location);
    }

    /// <summary>
    /// Same order as SetBounds, but this bypasses the virtual hooks.
    /// </summary>
    protected void SetBoundsCore(in RectangleF value) {
      SetSizeCore(value.Size);
      SetLocationCore(value.Location);
    }

    public RectangleF GetBounds(EElementBoundType2D intBoundType) {
      switch (intBoundType) {
        case EElementBoundType2D.NormalizedBounds:
          return NormalizedBounds;
        case EElementBoundType2D.TransformedNormalizedBounds:
          return Bounds;
        case EElementBoundType2D.RelativeNormalizedBounds:
          return RelativeNormalizedBounds;
        case EElementBoundType2D.TransformedRelativeNormalizedBounds:
          return TransformedRelativeNormalizedBounds;
        case EElementBoundType2D.PathBounds:
          return Path.GetBounds();
        case EElementBoundType2D.TransformedPathBounds:
          return TransformedPath.GetBounds();
        default:
          // Only the six listed bound types are accepted.
          throw new ArgumentOutOfRangeException(nameof(intBoundType));
      }
    }

    /// <summary>
    /// The chosen bounds are shifted by the negated NormalizedLocation. For example, bounds (10,
    /// 20, 30, 40) with a normalized location of (5, 5) become (5, 15, 30, 40).
    /// </summary>
    public RectangleF GetRelativeBounds(EElementBoundType2D intBoundType) {
      RectangleF boundsF = GetBounds(intBoundType);
      var locationF = NormalizedLocation;
      RectangleUtility.OffsetF(ref boundsF, -locationF.X, -locationF.Y);
      return boundsF;
    }

    /// <summary>
    /// Gets the relative boundaries.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF RelativeBounds => Transform.RelativeBounds;

    /// <summary>
    /// Gets the untransformed boundaries.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF NormalizedBounds => Transform.NormalizedBounds;

    /// <summary>
    /// Gets the untransformed relative boundaries.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF RelativeNormalizedBounds => Transform.RelativeNormalizedBounds;

    /// <summary>
    /// Gets the transformed untransformed relative boundaries.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF TransformedRelativeNormalizedBounds => Transform.TransformedRelativeNormalizedBounds;

    [TypeConverter(typeof(PointFConverter))]
    public PointF NormalizedLocation => Transform.NormalizedLocation;

    public SizeF NormalizedSize => Transform.NormalizedSize;

    #endregion

    #region Transform

    /// <summary>
    /// The cast throws InvalidCastException if the base transform is not an ElementTransform2D.
    /// </summary>
    public new ElementTransform2D Transform => (ElementTransform2D)base.Transform;

    #endregion

    #endregion
    #region Methods

    /// <summary>
    /// A null brush draws nothing. Enter and Leave bracket the whole brush resolution and painting.
    /// The resolved brush is passed to the DrawFill overload that takes it, and it is disposed only
    /// when GetBrush reports it as newly created.
    /// </summary>
    public void DrawFill(Graphics objGraphics, Brush2D objBrush) {
      if (objBrush != null) {
        var bounds = NormalizedBounds;
        objBrush.Enter();
        try {
          var brush = Brush2D.GetBrush(objBrush, objGraphics, bounds, 1.0f, out var isNew);
          try {
            if (brush != null) {
              DrawFill(objGraphics, brush);
            }
          } finally {
            if (brush != null) {
              if (isNew) {
                brush.Dispose();
              }
            }
          }
        } finally {
          // Because this sits in a finally block, Leave is paired with Enter even when brush
          // resolution or painting throws.
          objBrush.Leave();
        }
      }
    }

    #endregion
  }
}
