using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Privivan.Drawing
{
  /// <summary>
  /// Represents a specific implementation of <see cref="CachedBrush2D"/> that
  /// returns a cached <see cref="TextureBrush"/> object.
  /// </summary>
  public abstract class CachedTextureBrush2D : CachedBrush2D
  {
    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CachedTextureBrush2D"/>
    /// class.
    /// </summary>
    protected CachedTextureBrush2D() { }

    #endregion

    #region Methods

    #region Overridden

    /// <summary>
    /// When overridden in a derived class, creates a new instance of the
    /// <see cref="CloneableObject"/> derived class, with all the properties
    /// copied from the current instance.
    /// </summary>
    /// <returns>A clone of the current instance.</returns>
    protected override CloneableObject CloneCore()
    {
      // The cast checks the clone type; as in CachedBrush2D, the clone builds its own cached
      // brush.
      return ( CachedTextureBrush2D )base.CloneCore();
    }

    /// <summary>
    /// Resets the transform of the <see cref="TextureBrush"/> object according
    /// to the specified transform of the <see cref="Graphics"/>
    /// object.
    /// </summary>
    /// <remarks>Resets the transformation matrix of the texture brush object,
    /// because cached texture brushes do not scale with the shape, while
    /// it is drawn out. So the texture brush is scaled back to offer the
    /// original size of the texture.</remarks>
    /// <param name="objGraphics">Graphics object to apply the changes on.</param>
    /// <param name="rcBounds">A <see cref="RectangleF"/> specifying the current
    /// bounds of the shape.</param>
    /// <param name="fltOuterOpacity">A
    /// <see cref="Single"/> value specifying the outer opacity value of
    /// the <see cref="Brush2D"/> object.</param>
    /// <param name="bOutDisposeBrush"><see langword="true"/> if the method
    /// dispose the brush itself,
    /// <see langword="false"/> otherwise.</param>
    /// <returns>A <see cref="Brush"/> object used to paint the interior of
    /// the shape.</returns>
    protected sealed override Brush GetBrushCore( Graphics objGraphics,
      in RectangleF rcBounds, float fltOuterOpacity,
      out bool bOutDisposeBrush )
    {
      Brush objResult;
      TextureBrush objTexture;

      // The out flag comes from the base, so the shared brush is never disposed by the caller.
      objResult = base.GetBrushCore( objGraphics, rcBounds, fltOuterOpacity, out bOutDisposeBrush );
      // The as-cast lets a non-texture brush from CreateBrushInstance pass through unchanged.
      objTexture = ( objResult as TextureBrush );

      if ( objTexture != null )
      {
        // It is essential here to reset any transformations.
        // Otherwise inner transform operations of the graphics object,
        // would result in a wrong texture.
        objTexture.ResetTransform();

        // If the graphics object is not null, consider the current
        // inner transformations of the graphics object
        if ( objGraphics != null )
        {
          // Graphics.Transform returns a copy, so disposing it leaves the graphics state
          // unchanged.
          using ( Matrix objMatrix = objGraphics.Transform )
          {
            // Multiplying by the inverse cancels the graphics transform, so the texture keeps its
            // pixel size. Example: a 2x scale is cancelled by 0.5x.
            objMatrix.Invert();
            objTexture.MultiplyTransform( objMatrix );
          }
        }
      }

      return objResult;
    }

    #endregion

    #endregion
  }
}
