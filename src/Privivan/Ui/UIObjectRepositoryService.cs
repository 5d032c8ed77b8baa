/*
 * Answers repository lookups with fixed results: every item reports the same name, and every name
 * lookup succeeds with a new empty list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Ui
{
	public class UIObjectRepositoryService : IUIService, IUIObjectRepositoryService
	{
		public UIObjectRepositoryService()
		{
		}
		public bool TryGetRepositoryName(object objItem, out string strOutRepositoryName)
		{
			strOutRepositoryName = "Test";
			return true;
		}

		public bool TryGetRepositoryByName(string strRepositoryName, out IList objOutRepository)
		{
			objOutRepository = new List<object>();
			return true;
		}
	}
}
