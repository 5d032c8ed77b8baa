/*
 * Typed list of per-object results, used as the element store of ListValidationResult.Items.
 */
using System.Collections.Generic;

namespace Privivan.ComponentModel
{
	public class ObjectValidationResultCollection : List<ObjectValidationResult>
	{
		public ObjectValidationResultCollection()
		{
		}
	}
}
