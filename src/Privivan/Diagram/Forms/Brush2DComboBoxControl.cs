using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Diagram.Forms;
/// <summary>
/// Defines a Brush2D list popup control.
/// </summary>
public class Brush2DComboBoxControl : ListBox
{
  #region Private Constants

  /// <summary>
  /// The color left margin.
  /// </summary>
  private const int COLOR_MARGIN_LEFT = 3;

  /// <summary>
  /// The color top margin.
  /// </summary>
  private const int COLOR_MARGIN_TOP = 2;

  /// <summary>
  /// The color rectangle width.
  /// </summary>
  private const int COLOR_RECT_WIDTH = 21;

  /// <summary>
  /// The text margin.
  /// </summary>
  private const int TEXT_MARGIN = 2;

  /// <summary>
  /// The text left position.
  /// </summary>
  private const int TEXT_LEFT = 26;

  #endregion

  #region Constructor

  /// <summary>
  /// Initializes a new instance of the <see cref="Brush2DComboBoxControl"/> class.
  /// </summary>
  public Brush2DComboBoxControl()
  {
    // Set on the base because the overridden setter discards all values.
    base.DrawMode = DrawMode.OwnerDrawFixed;
  }

  #endregion

  #region ListBox Overrides

  /// <summary>
  /// Gets or sets a value indicating how to draw elements in the list box.
  /// </summary>
  /// <value>The draw mode</value>
  /// <returns>One of the <see cref="T:System.Windows.Forms.DrawMode"/> values. The default is <see cref="F:System.Windows.Forms.DrawMode.Normal"/>. </returns>
  /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">The value specified is not a valid <see cref="T:System.Windows.Forms.DrawMode"/>. </exception>
  public sealed override DrawMode DrawMode
  {
    get { return base.DrawMode; }
    // Any assignment is ignored so the list always stays owner-drawn.
    set { }
  }

  /// <summary>
  /// Raises the <see cref="E:DrawItem"/> event.
  /// </summary>
  /// <param name="e">The <see cref="T:System.Windows.Forms.DrawItemEventArgs"></see> instance containing the event data.</param>
  protected override void OnDrawItem(DrawItemEventArgs e)
  {
    Graphics objGraphics = e.Graphics;

    e.DrawBackground();
    e.DrawFocusRectangle();

    // Guards against -1 and stale indices while the list is empty or changing.
    if ((e.Index >= 0) && (e.Index < Items.Count))
    {
      // Items must be Brush2D; drawing is shared with the list box control so both look identical.
      Privivan.Drawing.Brush2D objBrush = (Privivan.Drawing.Brush2D)Items[e.Index];
      Brush2DListBoxControl.DrawBrush(
        objGraphics,
        objBrush,
        e.State,
        e.Bounds,
        Font,
        e.ForeColor);
    }

    base.OnDrawItem(e);
  }
  #endregion
}
