/*
 * Each Zone line and each continuation line adds one entry here, in file order.
 */
using System.Collections.Generic;
namespace Privivan.Globalization
{
	public class TzZoneCollection :
		List<TzZone>
	{
	}
}
