/*
 * Public context type with no members, passed to IValidatable.Validate.
 */
namespace Privivan
{
	public class ValidateContext : IValidateContext
	{
		public ValidateContext()
		{
		}
	}
}
