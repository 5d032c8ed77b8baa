using System.Collections;

namespace Privivan.Ui
{
	/// <summary>
	/// Represents a service that is responsable for giving access to object repositories (e.g lists of templates from
	/// a specified name and a object).
	/// </summary>
	public interface IUIObjectRepositoryService
		: IUIService
	{
		/// <summary>
		/// Tries to get the name of the repository that is associated with the specified object.
		/// </summary>
		/// <param name="objItem">The object to get the associated repository name from.</param>
		/// <param name="strOutRepositoryName">Is assigned with the matched name or <c>null</c> if no match
		/// was found.</param>
		/// <returns>
		/// <c>true</c> when the matching repository could be successfully retrieved; otherwise, <c>false</c>.
		/// </returns>
		bool TryGetRepositoryName(object objItem, out string strOutRepositoryName);

		/// <summary>
		/// Tries to gets the repository from the specified name.
		/// </summary>
		/// <param name="strRepositoryName">Name of the repository.</param>
		/// <param name="objOutRepository">Is assigned with the repository or <c>null</c> if no such repository was found.</param>
		/// <returns>
		/// <c>true</c> when the matching repository could be successfully retrieved; otherwise, <c>false</c>.
		/// </returns>
		bool TryGetRepositoryByName(string strRepositoryName, out IList objOutRepository);
	}
}
