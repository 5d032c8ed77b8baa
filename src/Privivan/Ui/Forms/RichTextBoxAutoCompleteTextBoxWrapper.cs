using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Adapter for RichTextBox controls: as for any TextBoxBase, and unlike a plain text box a rich
	/// text box tells when it scrolls (its HScroll and VScroll events), which is passed on as the
	/// <see cref="Scroll"/> event (the auto-complete menu closes then).
	/// </summary>
	public class RichTextBoxAutoCompleteTextBoxWrapper : TextBoxBaseAutoCompleteTextBoxWrapper
	{
		#region <<  Fields  >>

		private readonly Dictionary<ScrollEventHandler, EventHandler[]> m_objScrollHandlers = new Dictionary<ScrollEventHandler, EventHandler[]>();

		#endregion

		#region <<  Constructors/Destructor >>

		public RichTextBoxAutoCompleteTextBoxWrapper(RichTextBox objTextBox)
			: base(objTextBox)
		{ }

		#endregion

		#region <<  Members  >>

		public RichTextBox RichTextBox
		{
			get
			{
				return (RichTextBox)base.Control;
			}
		}

		/// <summary>
		/// Raised when the rich text box scrolls, horizontally or vertically; the arguments carry
		/// the direction and the end of the scroll, as the box gives no position.
		/// </summary>
		public override event ScrollEventHandler Scroll
		{
			add
			{
				if (value == null || m_objScrollHandlers.ContainsKey(value))
				{
					return;
				}
				EventHandler objHorizontal = (sender, e) => value(this, new ScrollEventArgs(ScrollEventType.EndScroll, 0, ScrollOrientation.HorizontalScroll));
				EventHandler objVertical = (sender, e) => value(this, new ScrollEventArgs(ScrollEventType.EndScroll, 0, ScrollOrientation.VerticalScroll));
				m_objScrollHandlers.Add(value, new EventHandler[] { objHorizontal, objVertical });
				this.RichTextBox.HScroll += objHorizontal;
				this.RichTextBox.VScroll += objVertical;
			}
			remove
			{
				EventHandler[] arrHandlers;
				if (value == null || m_objScrollHandlers.TryGetValue(value, out arrHandlers) == false)
				{
					return;
				}
				m_objScrollHandlers.Remove(value);
				this.RichTextBox.HScroll -= arrHandlers[0];
				this.RichTextBox.VScroll -= arrHandlers[1];
			}
		}

		#endregion
	}
}
