/*
 * Finds a keyword resolver provider in an object. An object that implements
 * IFormatKeywordResolverProvider is returned as is. When ArrayUtility reports an array, the first
 * element that yields a provider wins, and nested arrays are searched recursively. Elements that
 * throw ArgumentException are skipped, and if nothing matches an ArgumentException is thrown.
 */
using System;
using Privivan.Collections;

namespace Privivan.Text
{
	public static class FormatKeywordResolverProviderUtility
	{
		public static IFormatKeywordResolverProvider GetFormatKeywordResolverProvider(
			object objInstance)
		{
			if (ArrayUtility.IsArray(objInstance))
			{
				var arrInstance = (object[]) objInstance;
				foreach (object objItem in arrInstance)
				{
					IFormatKeywordResolverProvider objFormatKeywordResolverProvider;
					try
					{
						objFormatKeywordResolverProvider =
							FormatKeywordResolverProviderUtility.GetFormatKeywordResolverProvider(objItem);
					}
					catch (ArgumentException)
					{
						continue;
					}
					if (objFormatKeywordResolverProvider != null)
					{
						return objFormatKeywordResolverProvider;
					}
				}
			}
			else
			{
				var objFormatKeywordResolverProvider =
					objInstance as IFormatKeywordResolverProvider;
				if (objFormatKeywordResolverProvider != null)
				{
					return objFormatKeywordResolverProvider;
				}
			}
			throw new ArgumentException(
				"Unable to get the resolver provider!", "objInstance");
		}
	}
}
