/*
 * Immutable pairing of a paste handler with the format it pastes, both set only in the
 * constructor.
 */
namespace Privivan.Ui.Forms
{
	public sealed class DataObjectFormatPasteEntry
	{
		public DataObjectFormatPasteEntry(DataObjectFormatPasteHandler objHandler, DataObjectFormat objFormat)
		{
			Handler = objHandler;
			Format  = objFormat;
		}

		public DataObjectFormatPasteHandler Handler { get; private set; }

		public DataObjectFormat Format { get; private set; }
	}
}
