/*
 * List of property results; Succeeded is true for an empty list and false as soon as any entry
 * reports Failed.
 */
using System.Collections.Generic;

namespace Privivan.ComponentModel
{
	public class PropertyValidationResultCollection : List<PropertyValidationResult>
	{
		public PropertyValidationResultCollection()
		{
		}

		public bool Succeeded
		{
			get 
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].Failed)
						return false;
				}

				return true;
			}
		}

		public bool Failed
		{
			get
			{
				return !Succeeded;
			}
		}
	}
}
