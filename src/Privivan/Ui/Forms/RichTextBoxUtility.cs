using System.Text.RegularExpressions;
using Win32 = Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public static class RichTextBoxUtility
	{
		/// <summary>
		/// Matches text that begins exactly with the RTF opening group; leading whitespace makes
		/// the test fail.
		/// </summary>
		public const string RTF_HEADER = @"^({\\rtf1)";

		public static void Draw(this System.Windows.Forms.RichTextBox objTextbox, System.Drawing.Graphics objGraphics, Privivan.Drawing.ScaleUnitRectangleF rcDestinationBounds, int intFromCharacterIndex = 0, int intToCharacterIndex = -1)
		{
			// An empty or negative destination draws nothing and no device context is taken.
			if ( rcDestinationBounds.Width > 0f && rcDestinationBounds.Height > 0f )
			{
				using ( Privivan.Windows.Win32.GraphicsHdc objHdc = new Privivan.Windows.Win32.GraphicsHdc(objGraphics) )
				{
					// The device context is released when the using block ends, after drawing
					// finishes.
					objTextbox.Draw(objHdc.Value, rcDestinationBounds, intFromCharacterIndex, intToCharacterIndex);
				}
			}
		}

		public static void Draw(this System.Windows.Forms.RichTextBox objTextbox, System.IntPtr hDc, Privivan.Drawing.ScaleUnitRectangleF rcDestinationBounds, int intFromCharacterIndex = 0, int intToCharacterIndex = -1)
		{
			if ( rcDestinationBounds.Width > 0f && rcDestinationBounds.Height > 0f )
			{
				System.IntPtr hTextbox = objTextbox.GetSafeHandle();

				Privivan.Drawing.IDpiProvider objDpi = new Privivan.Drawing.HdcDpiProvider(hDc);
				// EM_FORMATRANGE takes its rectangles in twips. Bounds given in pixels are converted
				// using the DPI of the target device, not of the text box.
				System.Drawing.RectangleF rcDestinationBoundsInTwips = rcDestinationBounds.ConvertTo(Privivan.Drawing.EScaleUnit.Twip, objDpi);

				Win32.NativeMethods.RECT objStandardRectangle = new Win32.NativeMethods.RECT()
				{
					Left = (int)System.Math.Floor(rcDestinationBoundsInTwips.Left),
					Top = (int)System.Math.Floor(rcDestinationBoundsInTwips.Top),
					Right = (int)System.Math.Ceiling(rcDestinationBoundsInTwips.Right),
					Bottom = (int)System.Math.Ceiling(rcDestinationBoundsInTwips.Bottom),
				};

				Win32.NativeMethods.FORMATRANGE objFormatRange = new Win32.NativeMethods.FORMATRANGE()
				{
					/* the device context of the device on which the RichEdit text is rendered at 1) as paper to be printed or 2) the text on screen
					 * can typically use the same device context as the RichEdit control. When using a device with quality settings any differntly aligned, focused Graphics instance 
					 * will alter the device context an may lead to wrong sizes of glyphs being rendered. The hDc should always represent the render target (destination graphics)
					 */
					hdc = hDc,

					//the target device context to be rendered at when the destination of the output is different, for example when printing on paper. Otherwise, use the same as hdc
					hdcTarget = hDc,

					//char range to render
					chrg = new Win32.NativeMethods.CHARRANGE()
					{
				   		cpMin = intFromCharacterIndex,
				   		cpMax = intToCharacterIndex,
					},

					//output rectangle  
				   	rc = objStandardRectangle,
				   
					//output page  
				   	rcPage = objStandardRectangle,
				};

				System.IntPtr pRange = Win32.NativeMethods.Marshal_AllocHGlobal<Win32.NativeMethods.FORMATRANGE>(ref objFormatRange, false);
				try
				{
					// The first parameter of 1 asks the control to render, not only to measure.
					Win32.NativeMethods.SendMessage(hTextbox, Win32.Windows.EM_FORMATRANGE, new System.IntPtr(1), pRange);
				}
				finally
				{
					// The buffer is always freed, even if the message throws.
					if ( pRange != System.IntPtr.Zero )
					{
						System.Runtime.InteropServices.Marshal.FreeHGlobal(pRange);
						pRange = System.IntPtr.Zero;
					}
				}
				// Sending a null range afterwards frees the control's cached format data.
				Win32.NativeMethods.SendMessage(hTextbox, Win32.Windows.EM_FORMATRANGE, new System.IntPtr(1), System.IntPtr.Zero);
			}
		}

		public static bool IsRtf (string strText)
		{
			return !string.IsNullOrEmpty(strText) && Regex.Match(strText, RTF_HEADER).Success;
		}
	}
}
