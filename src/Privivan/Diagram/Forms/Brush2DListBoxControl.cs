using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram.Forms;
/// <summary>
/// Defines a Brush2D list popup control.
/// </summary>
public class Brush2DListBoxControl : ListBox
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
  /// Initializes a new instance of the <see cref="Brush2DListBoxControl"/> class.
  /// </summary>
  public Brush2DListBoxControl()
  {
    // The base property is set directly, because this class's DrawMode setter ignores all values.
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
    // Ignores every assignment so owner drawing cannot be switched off by designers or callers.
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

    // Index is -1 when the list is empty or nothing is being drawn; the check also stops
    // out-of-range reads.
    if ((e.Index >= 0) && (e.Index < Items.Count))
    {
      // Every item must be a Brush2D; any other item type throws here.
      Brush2D objBrush = (Brush2D)Items[e.Index];
      Brush2DListBoxControl.DrawBrush(objGraphics, objBrush, e.State, e.Bounds, Font, e.ForeColor);
    }

    base.OnDrawItem(e);
  }

  /// <summary>
  /// Draws the brush.
  /// </summary>
  /// <param name="objGraphics">The graphics.</param>
  /// <param name="objBrush">The brush.</param>
  /// <param name="intState">The state.</param>
  /// <param name="rcBounds">The bounds.</param>
  /// <param name="objFont">The font.</param>
  /// <param name="intForeColor">Color of the fore.</param>
  public static void DrawBrush(Graphics objGraphics, Brush2D objBrush, DrawItemState intState, RectangleF rcBounds, Font objFont, Color intForeColor)
  {
    // Swatch is 21 units wide at x=3, inset 2 from top and bottom; e.g. an item 17 high gives a
    // swatch 12 high (17 - 4 - 1).
    RectangleF rcColor = new RectangleF(
      COLOR_MARGIN_LEFT,
      rcBounds.Top + COLOR_MARGIN_TOP,
      COLOR_RECT_WIDTH,
      rcBounds.Height - 2 * COLOR_MARGIN_TOP - 1);

    // Rows too short for a swatch skip it, so only the name is drawn.
    if (rcColor.Width > 0 && rcColor.Height > 0)
    {
      // A null item gets just an empty black frame and no name text.
      if (objBrush != null)
      {
        objGraphics.FillRectangle(
          objBrush,
          ref rcColor);
      }

      objGraphics.DrawRectangle(
        Pens.Black,
        ref rcColor);
    }

    // Text uses highlight colour when the row is focused or selected, to stay readable on the
    // highlight background.
    Brush intFontBrush =
      ((intState & (DrawItemState.Focus | DrawItemState.Selected)) == 0) ?
        SystemBrushes.ControlText :
        SystemBrushes.HighlightText;

    using (StringFormat objFormat = StringFormatUtility.CreateTypographic())
    {
      objFormat.Alignment = StringAlignment.Near;
      objFormat.LineAlignment = StringAlignment.Center;
      objFormat.Trimming = StringTrimming.EllipsisCharacter;

      try
      {
        // Text starts at x=26, just right of the swatch (3 + 21 = 24), and is trimmed with an
        // ellipsis.
        objGraphics.DrawString(
          objBrush?.ToString(),
          objFont,
          intFontBrush,
          new RectangleF(TEXT_LEFT, rcBounds.Top, rcBounds.Width - TEXT_LEFT, rcBounds.Height),
          objFormat);
      }
      catch (System.Runtime.InteropServices.ExternalException)
      {
      }
    }
  }
  #endregion
}
