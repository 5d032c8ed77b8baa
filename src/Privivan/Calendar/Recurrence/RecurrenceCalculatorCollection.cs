/*
 * Declares a serializable list of RecurrenceCalculator instances; it adds nothing beyond the
 * behaviour of List<T>.
 */
#region Using Directives
using System;
using System.Collections.Generic;

#endregion

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public class RecurrenceCalculatorCollection : List<RecurrenceCalculator>
	{
		public RecurrenceCalculatorCollection()
			: base()
		{
		}
	}
}
