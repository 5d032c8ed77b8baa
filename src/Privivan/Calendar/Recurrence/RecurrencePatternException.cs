using System;

namespace Privivan.Calendar.Recurrence;

/// <summary>
/// Represents a recurrence pattern exception.
/// </summary>
/// <remarks>
/// 	<para>
///  The following example shows how to catch a developer-thrown exception.
/// </para>
/// </remarks>
/// <example>
/// 	<code lang="CS">
/// 
/// try
///		{
///			Exception _oEx = new RecurrencePatternException("Exception using a string");
///  		throw _oEx;
/// 	}
///     catch(RecurrencePatternException _oEx)
/// 	{
///			Response.Write(_oEx.Message);
///		}
/// 	</code>
/// </example>
public sealed class RecurrencePatternException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RecurrencePatternException"/> class.
    /// </summary>
    /// <param name="strMessage">The error message.</param>
    public RecurrencePatternException(string strMessage)
        : base(strMessage)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RecurrencePatternException"/> class.
    /// </summary>
    /// <param name="strMessage">The error message.</param>
    /// <param name="objInnerException">Reference to the exception that caused this one.</param>
    public RecurrencePatternException(string strMessage, Exception objInnerException)
        : base(strMessage, objInnerException)
    {
    }
}
