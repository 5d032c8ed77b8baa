/*
 * Child wrapper contract exposing the Entity it wraps, tagged with EntityWrapperDescriptor.
 */
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.EntityModel
{
	[ChildWrapperDescriptorAttribute(typeof(EntityWrapperDescriptor))]
	public interface IEntityWrapper : IChildWrapper
	{
		Entity Entity
		{
			get;
		}
	}
}
