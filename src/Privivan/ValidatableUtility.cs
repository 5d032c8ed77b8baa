/*
 * Extension helpers that run IValidatable.Validate against a context, for one item or for each
 * item of a sequence, and supply a private empty context when none is given.
 */
using System;
using System.Collections.Generic;

namespace Privivan
{
	public static class ValidatableUtility
	{
		public static void Validate(this IValidateContext objContext, IValidatable objValidate)
		{
			if (objValidate == null)
			{
				throw new ArgumentNullException("objValidate");
			}

			objValidate.Validate(objContext);
		}

		public static void Validate<T>(this IValidateContext objContext, IEnumerable<T> objItems)
			where T : IValidatable
		{
			if (objItems == null)
			{
				throw new ArgumentNullException("objItems");
			}

			foreach (T objItem in objItems)
			{
				// Validation stops at the first item that throws; a null item throws
				// ArgumentNullException partway through the sequence.
				Validate(objContext, (IValidatable)objItem);
			}
		}

		public static void Validate(this IValidateContext objContext, string strValidate)
		{
			// Only the string is checked, and both null and empty throw ArgumentNullException; the
			// context is not used.
			if (string.IsNullOrEmpty(strValidate))
			{
				throw new ArgumentNullException("strValidate");
			}
		}

		public static void Validate(IValidatable objValidate)
		{
			if (objValidate == null)
			{
				throw new ArgumentNullException("objValidate");
			}

			DefaultContext objDefaultContext = new DefaultContext();

			objValidate.Validate(objDefaultContext);
		}

		private class DefaultContext : IValidateContext
		{
			public DefaultContext()
			{
			}
		}
	}
}
