using System;
using System.Reflection;

namespace Privivan
{
	/// <summary>
	/// Tells whether code may have been renamed by an obfuscator, so checks that look members up by
	/// name can be skipped for it.
	/// </summary>
	public static class ObfuscationUtility
	{
		/// <summary>
		/// Gets whether the assembly of <paramref name="objItem"/>'s type is marked for
		/// obfuscation with <see cref="ObfuscateAssemblyAttribute"/>.
		/// </summary>
		public static bool IsObfuscated(object objItem)
		{
			if (objItem == null)
				throw new ArgumentNullException("objItem");

			return IsObfuscated(objItem.GetType().Assembly);
		}

		/// <summary>
		/// Gets whether <paramref name="objAssembly"/> is marked for obfuscation with
		/// <see cref="ObfuscateAssemblyAttribute"/>.
		/// </summary>
		public static bool IsObfuscated(Assembly objAssembly)
		{
			return objAssembly.IsDefined(typeof(ObfuscateAssemblyAttribute), false);
		}
	}
}
