using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// The base of the calendar's descriptors and items: each checks its own state in
	/// <see cref="ValidateCore"/>, and every override first calls the base.
	/// </summary>
	[Serializable]
	public abstract class CalendarCore : IValidatable
	{
		protected CalendarCore()
		{
		}

		#region IValidatable Members

		/// <summary>
		/// Validates the object in a new <see cref="ValidateContext"/>. Throws if it is not valid.
		/// </summary>
		public void Validate()
		{
			this.Validate( new ValidateContext() );
		}

		/// <summary>
		/// Validates the object in the given context. Throws if it is not valid.
		/// </summary>
		public void Validate( IValidateContext objContext )
		{
			if (objContext == null)
				throw new ArgumentNullException( "objContext" );

			this.ValidateCore( objContext );
		}

		#endregion

		/// <summary>
		/// Checks the object's own state; nested objects are validated through objContext.
		/// The base has no state of its own to check.
		/// </summary>
		protected virtual void ValidateCore( IValidateContext objContext )
		{
		}
	}
}
