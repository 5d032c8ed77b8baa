using System.ComponentModel;

namespace Privivan.Ui
{
	/// <summary>
	/// A component (grid, day view, property grid) bound to a UI manager, whose property changes go
	/// through that manager.
	/// </summary>
	public interface IUIManagerProviderComponent : IUIManagerProvider, IComponent
	{
	}
}
