/*
 * The reader adds one entry per Link line, in file order, then exposes the list as Links.
 */
using System.Collections.Generic;
namespace Privivan.Globalization
{
	public class TzLinkCollection :
		List<TzLink>
	{
	}
}
