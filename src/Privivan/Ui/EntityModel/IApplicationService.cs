/*
 * UI service contract exposing a single read-only application name.
 */
using Privivan.Globalization;

namespace Privivan.Ui.EntityModel
{
	public interface IApplicationService : IUIService
	{
		string ApplicationName { get; }
	}
}
