using System.ComponentModel.Design.Serialization;

namespace Privivan.ComponentModel
{
	/// <summary>
	/// An object that can describe how to construct itself, for code generation and
	/// serialization.
	/// </summary>
	public interface IInstanceDescriptorProvider
	{
		/// <summary>
		/// Returns false, with a null descriptor, when the object cannot be described.
		/// </summary>
		bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor);
	}
}
