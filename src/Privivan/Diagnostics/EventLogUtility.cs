/*
 * Writes messages to the Windows event log after cutting them to 32766 characters, and skips the
 * write when the result is null or empty. WriteTruncated uses an EventLog the caller passes in.
 * Both WriteLog overloads use the static EventLog.WriteEntry with a source built from the
 * application title and the type, and the exception overload logs the exception text as an Error.
 */
using System;
using System.Diagnostics;
using Privivan.Text;

namespace Privivan.Diagnostics
{
	public static class EventLogUtility
	{
		public static string GetTruncatedMessage(string strMessage)
		{
			// Truncate also trims trailing whitespace after the cut, so an over-long message can
			// come out shorter than the limit.
			return StringUtility.Truncate(strMessage, 32766);
		}

		public static void WriteTruncated(this EventLog objEventLog, string strMessage,
			EventLogEntryType intType)
		{
			strMessage = GetTruncatedMessage(strMessage);
			if (!String.IsNullOrEmpty(strMessage))
			{
				objEventLog.WriteEntry(strMessage, intType);
			}
		}

		public static void WriteLog(Type objType,
			string strMessage, EventLogEntryType intEntryType)
		{
			var objBuilder = new System.Text.StringBuilder();
			objBuilder.Append(ApplicationUtility.Title);
			objBuilder.Append(" - ");
			objBuilder.Append(objType.FullName);
			strMessage = GetTruncatedMessage(strMessage);

			if (!String.IsNullOrEmpty(strMessage))
			{
				// The source name is the application title joined to the type's full name with " -
				// ", for example "App - Privivan.Foo".
				EventLog.WriteEntry(objBuilder.ToString(), strMessage, intEntryType);
			}
		}

		public static void WriteLog(Type objType, Exception objException)
		{
			string strMessage = string.Format("Unhandled Error: \n\n{0}", objException.ToString());
			EventLogUtility.WriteLog(objType, strMessage, EventLogEntryType.Error);
		}
	}
}
