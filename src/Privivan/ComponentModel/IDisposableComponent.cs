using System.ComponentModel;

namespace Privivan.ComponentModel
{
	/// <summary>
	/// A component that keeps the disposed and disposing state of an <see cref="IDisposableObject"/>.
	/// </summary>
	public interface IDisposableComponent : IComponent, IDisposableObject
	{
	}
}
