/*
 * The reader adds one entry per Rule line, in file order, then exposes the list as Rules.
 */
using System.Collections.Generic;
namespace Privivan.Globalization
{
	public class TzRuleCollection :
		List<TzRule>
	{
	}
}
