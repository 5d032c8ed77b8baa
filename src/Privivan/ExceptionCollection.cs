/*
 * A list of exceptions used as the inner errors of ComplexException.
 */
using System;
using System.Collections.Generic;

namespace Privivan
{
	public class ExceptionCollection : List<Exception>
	{
		public ExceptionCollection()
		{
		}
	}
}
