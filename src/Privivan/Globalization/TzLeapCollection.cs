/*
 * The reader adds one entry per Leap line, in file order, then exposes the list as Leaps.
 */
using System.Collections.Generic;
namespace Privivan.Globalization
{
	public class TzLeapCollection :
		List<TzLeap>
	{
	}
}
