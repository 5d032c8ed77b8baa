/*
 * Variant of the drop-down string editor for single-line text, where any Enter accepts the text
 * and the cue text says so.
 */
namespace Privivan.ComponentModel.Design
{
	public class SinglelineStringEditor : MultilineStringEditor
	{
		public SinglelineStringEditor()
		{
		}

		protected override string CueText
		{
			get
			{
				return "Press Enter to accept Text.";
			}
		}

		protected override bool IsMultiline
		{
			get
			{
				return false;
			}
		}
	}
}
