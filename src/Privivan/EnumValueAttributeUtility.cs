/*
 * Keeps one EnumValueAttributeParser per enum type in a lock-guarded dictionary that is created
 * lazily, so each enum's fields are scanned once. TryParse and Parse wrap the parser's object
 * results in the typed enum, and Parse throws ApplicationException when parsing fails.
 */
using System;
using System.Collections.Generic;

namespace Privivan
{
	/// <summary>
	/// Provides methods to operate on enums that have optional <see cref="EnumValueAttribute"/>
	/// attributes on their fields.
	/// </summary>
	/// <globalgroupref name="CommonTypesReflection"/>
	public static class EnumValueAttributeUtility
	{

		public static bool TryParse<TEnum>(string strEnumValue, out TEnum objOutEnumValue)
			where TEnum : unmanaged, Enum
		{
			objOutEnumValue = default(TEnum);
			object objResult;
			if (Get(typeof(TEnum)).TryParse(strEnumValue, out objResult))
			{
				// Unboxes the parser's result; it comes from the lookup or Enum.ToObject for this
				// same type.
				objOutEnumValue = (TEnum)objResult;
				return true;
			}

			return false;
		}

		public static TEnum Parse<TEnum>(string strEnumValue)
			where TEnum : unmanaged, Enum
		{
			TEnum objResult;
			if (TryParse(strEnumValue, out objResult))
			{
				return objResult;
			}

			throw new ApplicationException(String.Format("Unable to parse the string '{0}' to enum of type '{1}'!", strEnumValue, typeof(TEnum).FullName));

		}

		private static readonly object s_objEnumTypeLookupLock = new object();
		private static Dictionary<Type, EnumValueAttributeParser> s_objEnumTypeLookup = null;

		public static EnumValueAttributeParser Get(Type objEnumType)
		{
			EnumValueAttributeParser objParser;

			// One lock covers creation, lookup and insertion, so two threads cannot both add a
			// parser for the same type, which Add would reject.
			lock (s_objEnumTypeLookupLock)
			{
				if (s_objEnumTypeLookup == null)
				{
					s_objEnumTypeLookup = new Dictionary<Type, EnumValueAttributeParser>();
				}

				if (s_objEnumTypeLookup.TryGetValue(objEnumType, out objParser) == false)
				{
					objParser = new EnumValueAttributeParser(objEnumType);
					s_objEnumTypeLookup.Add(objEnumType, objParser);
				}
			}
			return objParser;

		}


	}
}
