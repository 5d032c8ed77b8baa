using System;
using System.Collections.Generic;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Looks entity properties up in a list by a <see cref="Reference"/>: a
	/// <see cref="ReferenceById"/> matches <see cref="EntityProperty.Id"/> by value, a
	/// <see cref="ReferenceByName"/> matches the name ignoring case; the first match in list order
	/// wins. Any other kind of reference throws.
	/// </summary>
	public static class EntityPropertyCollection
	{
		public static EntityProperty Find(IList<EntityProperty> objProperties, Reference objReference)
		{
			ReferenceById objRefById = objReference as ReferenceById;
			if (objRefById != null)
			{
				for (int i = 0; i < objProperties.Count; i++)
				{
					EntityProperty objProperty = objProperties[i];
					if (Object.Equals(objRefById.Id, objProperty.Id))
					{
						return objProperty;
					}
				}
				return null;
			}

			ReferenceByName objRefByName = objReference as ReferenceByName;
			if (objRefByName != null)
			{
				for (int i = 0; i < objProperties.Count; i++)
				{
					EntityProperty objProperty = objProperties[i];
					if (String.Equals(objRefByName.Name, objProperty.Name, StringComparison.OrdinalIgnoreCase))
					{
						return objProperty;
					}
				}
				return null;
			}

			throw new ArgumentException("Unknown reference type!", "objReference");
		}

		public static bool Contains(IList<EntityProperty> objProperties, Reference objReference)
		{
			return Find(objProperties, objReference) != null;
		}

		/// <summary>
		/// Like <see cref="Find"/>, but a missing property throws.
		/// </summary>
		public static EntityProperty GetItem(IList<EntityProperty> objProperties, Reference objReference)
		{
			EntityProperty objProperty = Find(objProperties, objReference);
			if (objProperty == null)
			{
				throw new ArgumentOutOfRangeException("objReference", "The property '" + Convert.ToString(objReference) + "' does not exist!");
			}
			return objProperty;
		}
	}
}
