using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Names an entity table or an entity property of the model, either by its id
	/// (<see cref="ReferenceById"/>) or by its name (<see cref="ReferenceByName"/>); the collections
	/// of the model look their items up by either.
	/// </summary>
	[Serializable]
	public abstract class Reference
	{
		protected Reference()
		{
		}
	}
}
