using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A list of properties shown under captions. Its caption style, the text followed by a line
	/// to the right edge, is used by other controls too.
	/// </summary>
	public class PropertyList : Panel
	{
		/// <summary>Space between the caption text and its line.</summary>
		private const int CaptionLineGap = 4;

		public PropertyList()
		{
		}

		/// <summary>
		/// Draws a caption: the text in <paramref name="rcCaption"/>, then a line at the text's
		/// middle height from after the text to <paramref name="fltWidth"/>.
		/// </summary>
		public static void DrawCaption(Graphics objGraphics, Brush objBrush, string strText, RectangleF rcCaption, float fltWidth, Font objFont, StringFormat objFormat)
		{
			if (objGraphics == null)
			{
				throw new ArgumentNullException("objGraphics");
			}
			if (!string.IsNullOrEmpty(strText))
			{
				objGraphics.DrawString(strText, objFont, objBrush, rcCaption, objFormat);
			}
			float fltLineLeft = string.IsNullOrEmpty(strText) ? rcCaption.Left : rcCaption.Right + CaptionLineGap;
			if (fltLineLeft < fltWidth)
			{
				float fltLineY = (float)Math.Floor(rcCaption.Top + rcCaption.Height / 2f);
				objGraphics.DrawLine(SystemPens.ControlDark, fltLineLeft, fltLineY, fltWidth, fltLineY);
			}
		}
	}
}
