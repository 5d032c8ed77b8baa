namespace Privivan
{
	/// <summary>
	/// The context handed to <see cref="IValidatable.Validate"/>; nested objects are validated
	/// in the same context through the <see cref="ValidatableUtility"/> extensions.
	/// </summary>
	public interface IValidateContext
	{
	}
}
