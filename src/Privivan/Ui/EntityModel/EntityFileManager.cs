using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The file store of an entity service (<see cref="IEntityService.FileManager"/>).
	/// </summary>
	public class EntityFileManager : DisposableObject
	{
	}
}
