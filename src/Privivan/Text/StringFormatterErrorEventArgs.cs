/*
 * Carries one string formatter error: its fixed error type, the keyword and its start and end
 * positions, and the display text that a handler fills in.
 */
using System;

namespace Privivan.Text
{	
	public class StringFormatterErrorEventArgs : EventArgs 
	{
		public StringFormatterErrorEventArgs(EStringFormatterErrorType intErrorType)
		{
			ErrorType = intErrorType;
		}

		public EStringFormatterErrorType ErrorType { get; private set; }

		public string ErrorDisplayText { get; set; }

		public string Keyword { get; set; }

		public int StartIndex { get; set; }

		public int EndIndex { get; set; }
	}
}
