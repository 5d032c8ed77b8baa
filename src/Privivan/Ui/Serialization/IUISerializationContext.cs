using System;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// The context handed through a serialization or deserialization of UI objects: it is the
	/// service provider from which the serializer and the serialized objects take their services
	/// (the UI site manager, the unique id provider, the object repositories).
	/// </summary>
	public interface IUISerializationContext : IServiceProvider
	{
	}
}
