/*
 * RichTextBoxRendererUtility draws RTF text onto any Graphics through one hidden RichTextBoxEx
 * shared by all callers. The box is created on first use with a transparent background, no border
 * and no scroll bars, and a shutdown callback disposes it. s_objLock guards creation, loading the
 * RTF and drawing, so one caller's text cannot replace another's between Rtf being set and the box
 * being drawn.
 */
namespace Privivan.Ui.Forms
{
	public static class RichTextBoxRendererUtility
	{
		private static readonly object s_objLock = new object();
		private static RichTextBoxEx s_objTextbox = null;

		private static RichTextBoxEx TextboxInternal
		{
			get
			{
				lock ( s_objLock )
				{
					if (s_objTextbox == null)
					{
						// This box is never shown; it only lays out the RTF so the Draw extension
						// can render it.
						s_objTextbox = new RichTextBoxEx()
						{
							TransparentBackground = true,
							BorderStyle = System.Windows.Forms.BorderStyle.None,
							ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None
						};

						ApplicationUtility.RegisterShutdown(
							delegate ()
							{
								lock ( s_objLock )
								{
									if ( s_objTextbox != null )
									{
										s_objTextbox.Dispose();
										s_objTextbox = null;
									}
								}
							});

					}
					return s_objTextbox;
				}
			}
		}

		public static void Draw(System.Drawing.Graphics objGraphics, string strRtfText, Privivan.Drawing.ScaleUnitRectangleF rcDestinationBounds, int intFromCharacterIndex = 0, int intToCharacterIndex = -1)
		{
			// Null or empty text draws nothing and never creates the shared box.
			if ( !string.IsNullOrEmpty(strRtfText) )
			{
				// TextboxInternal takes the same lock again, which is allowed because a thread can
				// re-enter a lock it already holds.
				lock ( s_objLock )
				{
					RichTextBoxEx objTextbox = RichTextBoxRendererUtility.TextboxInternal;
					objTextbox.Rtf = strRtfText;
					objTextbox.Draw(objGraphics, rcDestinationBounds, intFromCharacterIndex, intToCharacterIndex);
				}
			}
		}

	}
}
