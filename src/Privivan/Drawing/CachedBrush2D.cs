using System.Drawing.Drawing2D;
using System.Drawing;
using Privivan;

namespace Privivan.Drawing
{
  /// <summary>
  /// Represents a specific implementation of <see cref="Brush2D"/> that
  /// always returns the same brush. Only if update is invoked the
  /// cached value is deleted.
  /// </summary>
  /// <remarks>This class is useful if the brush does not depend on any
  /// inner or outer opacity changes.</remarks>
  public abstract class CachedBrush2D : Brush2D
  {
    #region Members

    /// <summary>
    /// Contains reference to a static instance of the cached brush.
    /// </summary>
    private Brush m_objBrush;

    #endregion

    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CachedBrush2D"/> class.
    /// </summary>
    protected CachedBrush2D() { }

    #endregion

    #region Methods

    #region Abstract

    /// <summary>
    /// Returns the used <see cref="Brush"/> object of the specific
    /// implementation.
    /// </summary>
    protected abstract Brush CreateBrushInstance( float fltOpacity );

    #endregion

    #region Public

    /// <summary>
    /// Locks the current instance in order to prevent users from
    /// changing any properties.
    /// </summary>
    /// <remarks>For default implementations of this abstract class a
    /// monitor of the current object is invoked.</remarks>
    public sealed override void Enter()
    {
      // Enter and Leave must be paired on the same thread; Monitor.Exit throws if the calling
      // thread does not own the lock.
      System.Threading.Monitor.Enter( this );
    }

    /// <summary>
    /// Unlocks the current instance if it was temporarily locked
    /// by <see cref="Enter"/>.
    /// </summary>
    /// <remarks>This default implementation releases the monitor
    /// of the current object.</remarks>
    public sealed override void Leave()
    {
      System.Threading.Monitor.Exit( this );
    }

    #endregion

    #region Overridden

    /// <summary>
    /// Gets a value indicating whether the current instance is ready
    /// to be modified or should be considered readonly until Leave
    /// is called.
    /// </summary>
    public override sealed bool IsEntered
    {
      // True only when the calling thread holds the monitor, not when another thread does.
      get { return System.Threading.Monitor.IsEntered( this ); }
    }

    /// <summary>
    /// When overridden in a derived class, creates a new instance of the
    /// <see cref="CloneableObject"/> derived class, with all the properties
    /// copied from the current instance.
    /// </summary>
    /// <returns>A clone of the current instance.</returns>
    protected override CloneableObject CloneCore()
    {
      // The clone builds its own cached brush on first use instead of sharing the source's.
      CachedBrush2D objClone = ( CachedBrush2D )base.CloneCore();
      objClone.m_objBrush = null;
      return objClone;
    }

    /// <summary>
    /// When overridden in a derived class, gets the
    /// <see cref="Brush"/> object of the <see cref="Brush2D"/> object.
    /// </summary>
    /// <remarks>This implementation returns a cached instance
    /// of the created brush reference.</remarks>
    /// <param name="objGraphics">Graphics object to apply the changes on.</param>
    /// <param name="rcBounds">Current bounds of the shape.</param>
    /// <param name="fltOuterOpacity">Outer opacity of the shape.</param>
    /// <param name="bOutDisposeBrush"><see langword="true"/> if the method
    /// dispose the brush itself,
    /// <see langword="false"/> otherwise.</param>
    /// <returns>The <see cref="Brush"/> object of the current instance.</returns>
    protected override Brush GetBrushCore( Graphics objGraphics,
      in RectangleF rcBounds, float fltOuterOpacity,
      out bool bOutDisposeBrush )
    {
      // The caller must not dispose the cached brush, because it is reused across calls.
      bOutDisposeBrush = false;

      if ( m_objBrush == null )
      {
        // Opacity is captured only on first creation; later calls with another opacity get the
        // same brush until UpdateBrush runs.
        m_objBrush = this.CreateBrushInstance( fltOuterOpacity );
      }

      return m_objBrush;
    }

    /// <summary>
    /// When overridden in a derived class, updates the internal
    /// state of the <see cref="Brush2D"/> derived class.
    /// </summary>
    /// <remarks>If the cached brush has been obtained before the update
    /// method will be invoked to release the reference.</remarks>
    protected override void UpdateBrush()
    {
      if ( m_objBrush != null )
      {
        // Disposing here forces the next GetBrushCore call to rebuild the brush with current
        // settings.
        m_objBrush.Dispose();
        m_objBrush = null;
      }
    }

    /// <summary>
    /// Releases the unmanaged resources used by an instance of the
    /// <see cref="CachedBrush2D"/> class.
    /// </summary>
    /// <param name="bIsDisposing"><see langword="true"/> to
    /// release both managed and unmanaged resources;
    /// <see langword="false"/>
    /// to release only unmanaged resources.</param>
    protected override void Dispose(bool bIsDisposing)
    {
      // The guard stops a second dispose from disposing the brush again.
      if ( !IsDisposed )
      {
        if ( bIsDisposing )
        {
          if ( m_objBrush != null )
          {
            // This causes to delete the internal cached instance
            // at destruction-time.
            m_objBrush.Dispose();
            m_objBrush = null;
          }
        }
      }
      // The base is always called, even when already disposed.
      base.Dispose(bIsDisposing);
    }

    #endregion

    #endregion
  }
}
