/*
 * Fills ErrorDisplayText for formatter errors, and any other error type throws
 * ArgumentOutOfRangeException. The method is virtual, so a subclass can replace the text.
 */
using System;

namespace Privivan.Text
{
	public class StringFormatterErrorFormatter : IStringFormatterErrorFormatter
	{
		public StringFormatterErrorFormatter()
		{
		}

		public static readonly StringFormatterErrorFormatter Default =
			new StringFormatterErrorFormatter();

		public virtual void OnFormatError(StringFormatterErrorEventArgs e)
		{
			switch (e.ErrorType)
			{
				case EStringFormatterErrorType.MissingKeyword:
					e.ErrorDisplayText = string.Format("#Error: {0}#", 
						"Missing keyword");
					return;

				case EStringFormatterErrorType.UnknownKeyword:
					// An unknown keyword "Nmae" gives "#Error: Nmae#".
					e.ErrorDisplayText = string.Format("#Error: {0}#", 
						e.Keyword);
					return;

				default:
					throw new ArgumentOutOfRangeException("ErrorType");
			}
		}
	}
}
