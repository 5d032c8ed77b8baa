/*
 * Exception thrown to signal a failed validation; it carries only a message.
 */
using System;

namespace Privivan.ComponentModel
{
	public class ValidationException : Exception
	{
		public ValidationException(string strMessage) : base(strMessage)
		{
		}
	}
}
