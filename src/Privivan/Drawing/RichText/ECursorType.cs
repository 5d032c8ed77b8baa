namespace Privivan.Drawing.RichText
{
	/// <summary>
	/// Which cursor a rich text host asks for (TextHost.TxSetCursor).
	/// </summary>
	public enum ECursorType
	{
		/// <summary>
		/// The cursor the text engine supplies.
		/// </summary>
		RAW,
		/// <summary>
		/// The text (I-beam) cursor.
		/// </summary>
		TEXT,
		/// <summary>
		/// The cursor over a link.
		/// </summary>
		LINK
	}
}
