/*
 * Serializable list of EntityDescriptor, used for nested entity arrays.
 */
using Privivan.Collections;
using System;
using System.Collections.Generic;

namespace Privivan.Ui.EntityModel.Serialize
{
	[Serializable]
	public class EntityDescriptorCollection : List<EntityDescriptor>
	{
	}
}
