/*
 * List of legend items used as LegendControl's item store.
 */
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
	public class LegendItemCollection : List<LegendItem>
	{
	}
}
