using System;
using System.Diagnostics;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The relation managers of the components a property grid or converter works on, one for
	/// each; the managers belong to their entities, so the list does not dispose them.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Count = {Count}")]
	public class EntityRelationManagerCollection : ListBase<EntityRelationManager>
	{
		public EntityRelationManagerCollection()
		{
		}

		protected override bool AllowNull
		{
			get { return false; }
		}
	}
}
