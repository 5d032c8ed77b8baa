using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using Privivan.Drawing;

namespace Privivan.Ui.Forms {

  /// <summary>Derivation for a special tab page design to like the msdn header</summary>
  public class LightTabPage : TabPageBase {

    #region De-/Initialization
    /// <summary>Creates an new instance of LightTabPage</summary>
    public LightTabPage() {
    }
    #endregion

    #region Control overrrides

    /// <summary>Performs the layout</summary>
    /// <param name="e">Layout information</param>
    protected override void OnLayout(LayoutEventArgs e) {
      base.OnLayout(e);
      // Re-create background bitmap when resized
      CreateBackgroundBitmap();
    }

    #region Background management

    /// <summary>paints the light area</summary>
    private void CreateBackgroundBitmap() {
      Rectangle objBounds = ClientRectangle;
      // An empty or collapsed client area skips the rebuild and keeps the previous canvas.
      if((objBounds.Width > 0) && (objBounds.Height > 0)) {
        using(GraphicsCanvas.Reallocate(this, ref m_objRender)) {
          Graphics objGraphics = m_objRender.Graphics;
          // The graphics state is saved and restored so anti-aliasing does not stay on the cached
          // canvas.
          GraphicsState objState = objGraphics.Save();
          try {
            objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            // objBounds is passed by reference, so the light area is painted into whatever bounds
            // the transparent background step leaves behind.
            GraphicsFactory.PaintTransparentBackground(this, objGraphics, ref objBounds);
            GraphicsFactory.PaintLightArea(objGraphics, objBounds, LightColor);
          } finally {
            objGraphics.Restore(objState);
          } // finally
        } // using
      } // if
    } // CreateBackgroundBitmap

    /// <summary>Paints the background of the control</summary>
    /// <param name="e">Information about painting</param>
    protected override void OnPaintBackground(PaintEventArgs e) {
      Rectangle objBounds = ClientRectangle;
      // Until the first layout has created the canvas nothing is painted here, not even the base
      // background.
      if((objBounds.Width > 0) && (objBounds.Height > 0) && (m_objRender != null)) {
        // Render the background
        m_objRender.Render(e); 
      } // if
    } // OnPaintBackground
    #endregion

    /// <summary>Updates the whole control</summary>
    private void UpdateTabPage() {
      // Layout rebuilds the background bitmap with the new light colour, and the owning tab
      // control is repainted because it may draw the tab colour.
      PerformLayout();
      InvalidateTabControl();
    }
    #endregion

    #region Class variables + Properties

    /// <summary>Canvas holding the rendered background</summary>
    private GraphicsCanvas m_objRender;
    /// <summary>Color of the light</summary>
    private Color m_intLightColor = Color.White;
    /// <summary>Foreground color of the tab</summary>
    private Color m_intTabForeColor = Color.Blue;

    /// <summary>Color of the light</summary>
    [DefaultValue(typeof(Color), "White")]
    public Color LightColor {
      get { return m_intLightColor; }
      set { 
        m_intLightColor = value; 
        UpdateTabPage();
      }
    }

    /// <summary>Foreground color of the tab</summary>
    [DefaultValue(typeof(Color), "Blue")]
    public Color TabForeColor {
      get { return m_intTabForeColor; }
      set { 
        m_intTabForeColor = value; 
        UpdateTabPage();
      }
    }
    #endregion

    #region IDisposable members

    /// <summary>Dispose object</summary>
    /// <param name="bIsDisposing">TRUE: Perform clean-up, FALSE: is already performed</param>
    protected override void Dispose(bool bIsDisposing) {
      // The canvas is disposed only once and only when called from Dispose, not from a finaliser.
      if(!IsDisposed) {
        if(bIsDisposing) {
          if(m_objRender != null) {
            m_objRender.Dispose();
            m_objRender = null;
          }
        }
      }
      base.Dispose(bIsDisposing);
    }
    #endregion
  }
}
