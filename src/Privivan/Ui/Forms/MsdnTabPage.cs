using System.Windows.Forms;

namespace Privivan.Ui.Forms {
  /// <summary>Derivation for a special tab control design to like the msdn header</summary>
  public class MsdnTabPage : TabPageBase {
    #region Construction
    /// <summary>Creates an new instance of MsdnTabPage</summary>
    public MsdnTabPage() : base() {}
    #endregion

    #region Overrides

    /// <summary>This page type has a blank background</summary>
    /// <param name="e">Information about painting</param>
    protected override void OnPaintBackground(PaintEventArgs e) {
      // Only the base background is painted; the parent control draws the tabs.
      base.OnPaintBackground(e);
    }
    #endregion
  } // MsdnTabPage

} // Privivan.Ui.Forms
