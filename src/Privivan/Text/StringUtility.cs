/*
 * String helpers for scanning whitespace, joining lists, replacing characters, classifying
 * characters, checking case, truncating and trimming. Whitespace here means IsWhiteSpace:
 * character codes 1 through 32. That leaves out char 0 and characters above the space, such as the
 * non-breaking space, unlike Char.IsWhiteSpace. The Join overloads come in pairs: one returns a
 * new string, and the other appends to a StringBuilder the caller supplies.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Text
{	
	public static class StringUtility
	{
		public const StringSplitOptions DefaultJoinOptions =
			StringSplitOptions.None;

		public static readonly string[] EmptyArray = new string[0];
		/// <summary>
		/// A one-element array whose only element is char 0, the same value as NullChar.
		/// </summary>
		public static readonly char[] NullCharArray = new char [1];

		public const char NullChar = (char) 0;

		/// <summary>
		/// Walks backward from intStartIndex and returns the index of the nearest whitespace at or
		/// before it, or -1 if there is none. For "a b" from 2 it returns 1. intStartIndex must be
		/// less than the string length, because the character there is read through the pointer.
		/// The loop tests the index before it reads, so the pointer is never read at -1.
		/// </summary>
		public static unsafe int LastIndexOfWhiteSpace(this string strValue, 
			int intStartIndex)
		{
			fixed (char* pValue = strValue)
			{
				var pChar = pValue + intStartIndex;
				while ((intStartIndex >= 0) && (!StringUtility.IsWhiteSpace(*pChar)))
				{
					intStartIndex--;
					pChar--;
				}
				return intStartIndex;
			}
		}

		/// <summary>
		/// The mirror of the method above: it returns the last non-whitespace index at or before
		/// intStartIndex, so "ab  " from 3 gives 1, and a string of only whitespace up to that
		/// point gives -1.
		/// </summary>
		public static unsafe int LastIndexOfNonWhiteSpace(this string strValue, 
			int intStartIndex)
		{
			fixed (char* pValue = strValue)
			{
				var pChar = pValue + intStartIndex;
				while ((intStartIndex >= 0) && (StringUtility.IsWhiteSpace(*pChar)))
				{
					intStartIndex--;
					pChar--;
				}
				return intStartIndex;
			}
		}

		/// <summary>
		/// Returns true for null and empty as well as for text made only of whitespace. A string
		/// that contains char 0 returns false, because IsWhiteSpace does not count it.
		/// </summary>
		public static unsafe bool IsWhiteSpaces(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				int intLength = strValue.Length;
				fixed (char* pValue = strValue)
				{
					char* pChar = pValue;
					for (int i = 0; i < intLength; i++)
					{
						if (!StringUtility.IsWhiteSpace(*pChar))
						{
							return false;
						}

						pChar++;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// False for null or empty, so these two checks never index past the bounds.
		/// </summary>
		public static bool IsStartWhiteSpace(string strValue)
		{
			return (!String.IsNullOrEmpty(strValue) &&
				(StringUtility.IsWhiteSpace(strValue[0])));
		}

		public static bool IsEndWhiteSpace(string strValue)
		{
			return (!String.IsNullOrEmpty(strValue) &&
				(StringUtility.IsWhiteSpace(strValue[strValue.Length - 1])));
		}

		public static string Join(this IList<string> objList, 
			StringSplitOptions intOptions =
			StringUtility.DefaultJoinOptions)
		{
			var objBuilder = new StringBuilder();
			objList.Join(objBuilder, intOptions);
			return objBuilder.ToString();
		}

		/// <summary>
		/// With RemoveEmptyEntries, items that are null, empty or whitespace only are dropped, not
		/// just empty ones. The builder's existing content is kept.
		/// </summary>
		public static void Join(this IList<string> objList, StringBuilder objBuilder, 
			StringSplitOptions intOptions =
			StringUtility.DefaultJoinOptions)
		{
			if ((intOptions & StringSplitOptions.RemoveEmptyEntries) ==
					StringSplitOptions.RemoveEmptyEntries)
			{
				for (int i = 0; i < objList.Count; i++)
				{
					var strText = objList[i];
					if (!String.IsNullOrWhiteSpace(strText))
					{
						objBuilder.Append(strText);
					}
				}
			}
			else
			{
				for (int i = 0; i < objList.Count; i++)
				{
					var strText = objList[i];
					objBuilder.Append(strText);
				}
			}
		}

		public static string Join(this IList<string> objList, string strSeparator,
			StringSplitOptions intOptions =
			StringUtility.DefaultJoinOptions)
		{
			var objBuilder = new StringBuilder();
			objList.Join(objBuilder, strSeparator, intOptions);
			return objBuilder.ToString();
		}

		/// <summary>
		/// A separator is added whenever the builder is non-empty, so content already in the
		/// builder gets a separator before the first item. Leading empty items add none: {"", "a",
		/// "b"} with "," gives "a,b", while {"a", "", "b"} gives "a,,b".
		/// </summary>
		public static void Join(this IList<string> objList, StringBuilder objBuilder, 
			string strSeparator, StringSplitOptions intOptions =
			StringUtility.DefaultJoinOptions)
		{
			if ((intOptions & StringSplitOptions.RemoveEmptyEntries) ==
					StringSplitOptions.RemoveEmptyEntries)
			{
				for (int i = 0; i < objList.Count; i++)
				{
					var strText = objList[i];
					if (!String.IsNullOrWhiteSpace(strText))
					{
						if (objBuilder.Length > 0)
						{
							objBuilder.Append(strSeparator);
						}

						objBuilder.Append(strText);
					}
				}
			}
			else
			{
				for (int i = 0; i < objList.Count; i++)
				{
					var strText = objList[i];
					if (objBuilder.Length > 0)
					{
						objBuilder.Append(strSeparator);
					}

					objBuilder.Append(strText);
				}
			}
		}

		public static string Remove(this string strValue, string strOld)
		{
			// Null input returns null through the null-conditional operator.
			return strValue?.Replace(strOld, "");
		}

		public static string Remove(this string strValue, char[] arrOld)
		{
			// Goes to the string Replace overload with an empty replacement, so each character
			// listed in arrOld is dropped.
			return strValue.Replace(arrOld, "");
		}

		/// <summary>
		/// Swaps characters one for one, so the length stays the same. Null or empty input is
		/// returned as is.
		/// </summary>
		public static string Replace(this string strValue, char[] arrOld, char strNew)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				var objBuilder = new StringBuilder(strValue.Length);
				for  (int i = 0; i < strValue.Length; i++)
				{
					char strChar = strValue[i];
					if (System.Array.IndexOf(arrOld, strChar) >= 0)
					{
						objBuilder.Append(strNew);
					}
					else
					{
						objBuilder.Append(strChar);
					}
				}
				return objBuilder.ToString();
			}
			return strValue;
		}

		/// <summary>
		/// A string replacement can change the length: "a-b" with {'-'} and "--" gives "a--b".
		/// </summary>
		public static string Replace(this string strValue, char[] arrOld, string strNew)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				var objBuilder = new StringBuilder(strValue.Length);
				for  (int i = 0; i < strValue.Length; i++)
				{
					char strChar = strValue[i];
					if (System.Array.IndexOf(arrOld, strChar) >= 0)
					{
						objBuilder.Append(strNew);
					}
					else
					{
						objBuilder.Append(strChar);
					}
				}
				return objBuilder.ToString();
			}
			return strValue;
		}

		public static int IndexOf(this IList<string> objList, string strFind, 
			StringComparer objComparer)
		{
			for (int i = 0; i < objList.Count; i++)
			{
				string strText = objList[i];
				if (objComparer.Equals(strText, strFind))
				{
					return i;
				}
			}
			return -1;
		}

		public static bool Contains(this IList<string> objList, string strFind, 
			StringComparer objComparer)
		{
			return objList.IndexOf(strFind, objComparer) >= 0;
		}

		/// <summary>
		/// Counts as alphabetic only the ASCII letters, the underscore, and Å, Æ, Ø with their
		/// lower-case forms.
		/// </summary>
		public static bool IsAlpha(char strCharacter)
		{
			switch (strCharacter)
			{
				case 'A': case 'B': case 'C': case 'D': case 'E': case 'F': case 'G': case 'H': 
					case 'I': case 'J': case 'K': case 'L': case 'M': case 'N': case 'O': 
					case 'P': case 'Q': case 'R': case 'S': case 'T': case 'U': case 'V': 
					case 'W': case 'X': case 'Y': case 'Z': case '_':
				case 'a': case 'b': case 'c': case 'd': case 'e': case 'f': case 'g': 
					case 'h': case 'i': case 'j': case 'k': case 'l': case 'm':	
					case 'n': case 'o': case 'p': case 'q': case 'r': case 's':	
					case 't': case 'u': case 'v': case 'w': case 'x': case 'y': case 'z':
				case 'Å': case 'Æ': case 'Ø':
				case 'å': case 'æ': case 'ø':
					return true;
			}

			return false;	
		}

		/// <summary>
		/// The checks run in order: IsAlpha, the digits 0 to 9, '$', then IsUnicodeAlpha. Through
		/// that last check, every character above code 127 passes, punctuation included.
		/// </summary>
		public static bool IsAlphaNumeric(char strCharacter)
		{
			if (StringUtility.IsAlpha(strCharacter))
			{
				return true;
			}

			if (StringUtility.IsDigit(strCharacter))
			{
				return true;
			}

			if (strCharacter == '$') //Fields may contain this character
			{
				return true;
			}

			return StringUtility.IsUnicodeAlpha(strCharacter);
		}

		public static bool IsUnicodeAlpha(char strCharacter)
		{
			// Any code above 127 counts, whether it is a letter or not.
			return strCharacter > 127;
		}

		public static bool IsDigit(char strCharacter)
		{
			switch (strCharacter)
			{
				case '0': case '1': case '2': case '3': case '4': case '5':
				case '6': case '7': case '8': case '9':
					return true;
			}
			return false;	
		}

		public static bool IsWhiteSpace(char strCharacter)
		{
			// Covers tab, CR, LF, the other control characters and the space.
			return ((strCharacter > NullChar) && (strCharacter <= ' '));
		}

		/// <summary>
		/// Digits plus + - . / : and lower-case z only.
		/// </summary>
		public static bool IsDateTimeCharacter(char strCharacter)
		{
			if (StringUtility.IsDigit(strCharacter))
			{
				return true;
			}
			switch (strCharacter)
			{
				case '+': case '-': case '.': case '/': case ':': case 'z':
					return true;
			}
			return false;	
		}

		/// <summary>
		/// Works by exclusion: anything that is not a digit, whitespace, a sign or the decimal
		/// separator counts, so letters and ',' return true unless ',' is the separator. A
		/// separator longer than one character never matches.
		/// </summary>
		public static bool IsCurrencySymbolCharacter(char strCharacter, 
			string strNumberDecimalSeparator)
		{
			if (StringUtility.IsDigit(strCharacter))
			{
				return false;
			}

			if (StringUtility.IsWhiteSpace(strCharacter))
			{
				return false;
			}

			if ((strCharacter == '+') || (strCharacter == '-'))
			{
				return false;
			}

			if (strCharacter.ToString() == strNumberDecimalSeparator)
			{
				return false;
			}

			return true;	
		}

		/// <summary>
		/// Skips whitespace and requires every other character to pass Char.IsUpper, so "A1" is
		/// false. Null or empty gives false, but a string of only whitespace gives true.
		/// </summary>
		public static bool IsUpper(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				for (int i = 0; i < strValue.Length; i++)
				{
					var strCharacter = strValue[i];
					if (!IsWhiteSpace(strCharacter))
					{
						if (!Char.IsUpper(strCharacter))
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Follows the same rules as IsUpper, using Char.IsLower.
		/// </summary>
		public static bool IsLower(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				for (int i = 0; i < strValue.Length; i++)
				{
					var strCharacter = strValue[i];
					if (!IsWhiteSpace(strCharacter))
					{
						if (!Char.IsLower(strCharacter))
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Splits on spaces and tabs only, upper-cases each word's first character, lower-cases the
		/// rest, and puts AppendSpace between words, so "wORLD" becomes "World". Newlines stay
		/// inside words. A string of only spaces and tabs splits into nothing and comes back
		/// unchanged.
		/// </summary>
		public static string ToCamelCase(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				var arrItem = strValue.Split(new char[] { ' ', '\t' },
					StringSplitOptions.RemoveEmptyEntries);
				if ((arrItem != null) && (arrItem.Length != 0))
				{
					var objBuilder = new StringBuilder();
					for (int i = 0; i < arrItem.Length; i++)
					{
						var strItem = arrItem[i];
						char strFirst = strItem[0];
						// For a one-character word this gives "", and the check below then skips
						// it.
						string strRest = strItem.Substring(1, strItem.Length - 1);
						if (i > 0)
						{
							objBuilder.AppendSpace();
						}
						objBuilder.Append(Char.ToUpper(strFirst));
						if (!String.IsNullOrEmpty(strRest))
						{
							objBuilder.Append(strRest.ToLower());
						}
					}
					return objBuilder.ToString();
				}
			}
			return strValue;
		}

		public static string Join(IEnumerable<string> objList, 
			StringSplitOptions intOptions = StringSplitOptions.None)
		{
			var objBuilder = new StringBuilder();
			Join(objList, objBuilder, intOptions);
			return objBuilder.ToString();
		}

		/// <summary>
		/// Works the same as the IList overloads, but walks any sequence once with foreach.
		/// </summary>
		public static void Join(IEnumerable<string> objList, StringBuilder objBuilder, 
			StringSplitOptions intOptions = StringSplitOptions.None)
		{
			if ((intOptions & StringSplitOptions.RemoveEmptyEntries) ==
					StringSplitOptions.RemoveEmptyEntries)
			{
				foreach (string strText in objList)
				{
					if (!String.IsNullOrWhiteSpace(strText))
					{
						objBuilder.Append(strText);
					}
				}
			}
			else
			{
				foreach (string strText in objList)
				{
					objBuilder.Append(strText);
				}
			}
		}

		/// <summary>
		/// In these overloads the separator comes before the sequence in the argument list.
		/// </summary>
		public static string Join(string strSeparator, IEnumerable<string> objList,
			StringSplitOptions intOptions = StringSplitOptions.None)
		{
			var objBuilder = new StringBuilder();
			Join(objBuilder, strSeparator, objList, intOptions);
			return objBuilder.ToString();
		}

		public static void Join(StringBuilder objBuilder, string strSeparator, 
			IEnumerable<string> objList, StringSplitOptions intOptions = StringSplitOptions.None)
		{
			if ((intOptions & StringSplitOptions.RemoveEmptyEntries) ==
					StringSplitOptions.RemoveEmptyEntries)
			{
				foreach (string strText in objList)
				{
					if (!String.IsNullOrWhiteSpace(strText))
					{
						if (objBuilder.Length > 0)
						{
							objBuilder.Append(strSeparator);
						}

						objBuilder.Append(strText);
					}
				}
			}
			else
			{
				foreach (string strText in objList)
				{
					if (objBuilder.Length > 0)
					{
						objBuilder.Append(strSeparator);
					}
					objBuilder.Append(strText);
				}
			}
		}

		public static string Join<T>(string strSeparator, IEnumerable<T> objList, 
			StringCallback<T> objCallback, 
			StringSplitOptions intOptions = StringSplitOptions.None)
		{
			var objBuilder = new StringBuilder();
			Join(objBuilder, strSeparator, objList, objCallback, intOptions);
			return objBuilder.ToString();
		}

		public delegate string StringCallback<T>(T objItem);

		/// <summary>
		/// The callback runs for every item before the whitespace test, so it also runs for items
		/// whose text is then dropped.
		/// </summary>
		public static void Join<T>(StringBuilder objBuilder, string strSeparator, 
			IEnumerable<T> objList, StringCallback<T> objCallback,
			StringSplitOptions intOptions = StringSplitOptions.None)
		{
			if ((intOptions & StringSplitOptions.RemoveEmptyEntries) ==
					StringSplitOptions.RemoveEmptyEntries)
			{
				foreach (T objItem in objList)
				{
					string strText = objCallback.Invoke(objItem);
					if (!String.IsNullOrWhiteSpace(strText))
					{
						if (objBuilder.Length > 0)
						{
							objBuilder.Append(strSeparator);
						}

						objBuilder.Append(strText);
					}
				}
			}
			else
			{
				foreach (T objItem in objList)
				{
					string strText = objCallback.Invoke(objItem);
					if (objBuilder.Length > 0)
					{
						objBuilder.Append(strSeparator);
					}
					objBuilder.Append(strText);
				}
			}
		}

		/// <summary>
		/// Strings come back as they are. IFormattable values use the given provider with a null
		/// format, so 1.5 with a provider whose decimal separator is ',' gives "1,5". Other objects
		/// use ToString(), and null gives null.
		/// </summary>
		public static string ToString(object objValue, 
			IFormatProvider objFormatProvider)
		{
			if (objValue != null)
			{
				var strValue = objValue as string;
				if (strValue != null)
				{
					return strValue;
				}
				var objFormattableValue = objValue as IFormattable;
				if (objFormattableValue != null)
				{
					return objFormattableValue.ToString(null, objFormatProvider);
				}
				return objValue.ToString();
			}
			return null;
		}

		/// <summary>
		/// Cuts to intMaxLength characters, then String.TrimEnd removes trailing whitespace, so
		/// "abc def" with 4 gives "abc". Text within the limit is not trimmed. intMaxLength must
		/// not be negative, or Substring throws.
		/// </summary>
		public static string Truncate(string strText,
			int intMaxLength)
		{
			if ((!String.IsNullOrEmpty(strText)) &&
				(strText.Length > intMaxLength))
			{
				return strText.Substring(0, intMaxLength)?.TrimEnd();
			}
			return strText;
		}

		/// <summary>
		/// Keeps intMaxLength - 3 characters, trims them, and adds "...", so "abcdefgh" with 6
		/// gives "abc...". A limit below 3 drops the dots and acts like Truncate.
		/// </summary>
		public static string TruncateWithDots(string strText,
			int intMaxLength)
		{
			if ((!String.IsNullOrEmpty(strText)) &&
				(strText.Length > intMaxLength))
			{
				if (intMaxLength < 3)
				{
					return strText.Substring(0, intMaxLength)?.TrimEnd();
				}
				var objBuilder = new StringBuilder(intMaxLength);
				objBuilder.Append(strText.Substring(0, intMaxLength - 3)?.TrimEnd());
				objBuilder.Append("...");
				return objBuilder.ToString();
			}
			return strText;
		}

		/// <summary>
		/// Returns the position for the first value in list order that is found, not the earliest
		/// position in the string: in "xay", searching {"y", "a"} returns 2 even though "a" is at
		/// 1.
		/// </summary>
		public static int IndexOfAny(this string strValue, 
			IList<string> objValues, int intStartIndex, 
			StringComparison intComparison)
		{
			for (int i = 0; i < objValues.Count; i++)
			{
                var intIndex = strValue.IndexOf(objValues[i], intStartIndex, intComparison);
				if (intIndex >= 0)
				{
					return intIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Drops every CR and LF with nothing put in their place, so "a\r\nb" becomes "ab".
		/// </summary>
		public static string RemoveLineBreaks(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				var objBuilder = new StringBuilder(strValue.Length);
				for (int i = 0; i < strValue.Length; i++)
				{
					char strCharacter = strValue[i];
					switch (strCharacter)
					{
						case '\n':
						case '\r':
							continue;
					}
					objBuilder.Append(strCharacter);
				}
				return objBuilder.ToString();
			}
			return strValue;
		}

		/// <summary>
		/// Null and empty come back as they are. Otherwise String.Trim removes all Unicode
		/// whitespace, a wider set than IsWhiteSpace. The TrimStart and TrimEnd helpers below
		/// follow the same rule.
		/// </summary>
		public static string Trim(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				return strValue.Trim();
			}
			return strValue;
		}

		public static string TrimStart(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				return strValue.TrimStart();
			}
			return strValue;
		}

		public static string TrimEnd(string strValue)
		{
			if (!String.IsNullOrEmpty(strValue))
			{
				return strValue.TrimEnd();
			}
			return strValue;
		}

		/// <summary>
		/// Cuts the string at the first char 0 and drops it and everything after it, so "ab\0cd"
		/// gives "ab". Null comes back as null.
		/// </summary>
		public static string RemoveNullChar(string strValue)
		{
			if (strValue != null)
			{
				int intIndex = strValue.IndexOf(NullChar);
				if (intIndex >= 0)
				{
					strValue = strValue.Substring(0, intIndex);
				}
			}
			return strValue;
		}
	}
}
