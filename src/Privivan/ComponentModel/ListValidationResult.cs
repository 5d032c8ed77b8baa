/*
 * Holds the validation results for the elements of a list, one ObjectValidationResult per entry
 * added to Items. When reporting, it prefixes each failed entry's path with the list's runtime
 * type name and the entry's position in Items, then delegates to that entry.
 */
using System.Collections;
using System.Text;

namespace Privivan.ComponentModel
{
	public sealed class ListValidationResult : ValidationResult
	{
		private ObjectValidationResultCollection m_objResults;

		public ListValidationResult(IList objList)
		{
			this.List = objList;
		}

		public IList List
		{
			get; private set;
		}

		public ObjectValidationResultCollection Items
		{
			get 
			{
				if (m_objResults == null)
				{
					m_objResults = new ObjectValidationResultCollection();
				}

				return m_objResults; 
			}
		}

		public override bool Succeeded
		{
			get
			{
				// Any entry counts, so an entry whose own result succeeded still makes the list
				// fail.
				return (this.Items.Count == 0);
			}
		}
		
		public override bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath)
		{
			bool bAppended = false;

			for (int iItem = 0; iItem < this.Items.Count; iItem++)
			{
				ObjectValidationResult objItem = this.Items[iItem];

				if (objItem.Failed)
				{
					StringBuilder objPathBuilder = new StringBuilder();

					if (!string.IsNullOrEmpty(strPath))
						objPathBuilder.Append(strPath);

					objPathBuilder.Append(this.List.GetType().Name);
					// The index is the position in Items, not ObjectValidationResult.Index. For
					// example, the third entry for a List<Customer> adds "List`1[2].".
					objPathBuilder.AppendFormat("[{0}].", iItem);

					bAppended |= objItem.AppendExceptions(objResult, objPathBuilder.ToString());
				}

			}

			return bAppended;
		}
	}
}
