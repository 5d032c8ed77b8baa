/*
 * Describes a standard-values lookup as an entity reference plus a display field reference.
 */
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
	public interface IStandardValuesQuery
	{
		Reference Entity { get; }
		Reference DisplayField { get; }
	}
}
