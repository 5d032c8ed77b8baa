namespace Privivan
{
	/// <summary>
	/// An object that can check its own state and throws when it is not valid.
	/// </summary>
	public interface IValidatable
	{
		/// <summary>
		/// Validates the object. Throws an exception if it is not valid.
		/// </summary>
		/// <param name="objContext">The context the validation runs in.</param>
		void Validate(IValidateContext objContext);
	}
}
