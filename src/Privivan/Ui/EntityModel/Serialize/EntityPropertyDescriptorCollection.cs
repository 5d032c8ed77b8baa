/*
 * Serializable list of EntityPropertyDescriptor for an entity's properties.
 */
using Privivan.Collections;
using System;
using System.Collections.Generic;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	public class EntityPropertyDescriptorCollection : List<EntityPropertyDescriptor>
	{
	}
}
