/*
 * Builds text from templates whose brace placeholders name keywords, such as "{Name,-10:N2}", in a
 * syntax close to composite formatting but with names in place of argument numbers.
 * AppendFormatWith scans the template and turns doubled braces into literal ones. It hands each
 * placeholder to AppendKeywordInternal, which reads the name, an optional width through
 * GetFieldAlignment and an optional format through GetFieldFormat, then resolves, formats and pads
 * the value. When bThrowException is false, a malformed template stops output early and an unknown
 * or empty keyword is replaced by text from the IStringFormatterErrorFormatter; when it is true,
 * both raise FormatException. FormatKeywordResolver keeps keywords in a dictionary keyed by
 * FormatKeyword.GetKey, and its keyword classes supply constants, property or member reads and
 * lambda results, with optional value caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Collections;

using System.Data;
using System.ComponentModel;
using System.Security.Cryptography;
using System.IO.Compression;
using Privivan.Reflection;

namespace Privivan.Text
{
    #region StringFormatterUtility

    public static class StringFormatterUtility
    {

        //	Constants
        public const char KeywordStartTag = '{';
        public const char KeywordEndTag = '}';
        /// <summary>
        /// The width part must come before the format part: in "{Total,8:F2}" both are read, but in
        /// "{Total:F2,8}" the comma and 8 become part of the format text "F2,8".
        /// </summary>
        public const char AlignmentTag = ',';
        public const char FormatTag = ':';
        /// <summary>
        /// Only this character counts as a blank when skipping, and it is also the padding
        /// character, so tabs are not skipped.
        /// </summary>
        public const char SpaceTag = ' ';

        public const bool DefaultThrowException = true;

        /// <summary>
        /// Wraps the instance in a PropertyValueResolver and formats strFormat against it. The
        /// extra parameters keep this extension from hiding object.ToString().
        /// </summary>
        public static string ToString(this object objInstance, string strFormat, IStringFormatterErrorFormatter objErrorFormatter, bool bThrowException = DefaultThrowException, IFormatProvider objFormatProvider = null)
        {
            //	Create resolver
            PropertyValueResolver objResolver = new PropertyValueResolver(objInstance);
            return FormatWith(strFormat, objResolver, objErrorFormatter, bThrowException, objFormatProvider);
        }

        /// <summary>
        /// Runs the parser into a fresh builder and returns its text. Any partial output left by a
        /// non-throwing failure is returned as is.
        /// </summary>
        public static String FormatWith(this String strValue, IKeywordResolver objKeywordResolver, IStringFormatterErrorFormatter objErrorFormatter, bool bThrowException = DefaultThrowException, IFormatProvider objFormatProvider = null)
        {
            StringBuilder objStringBuilder = new StringBuilder();
            AppendFormatWith(objStringBuilder, strValue, objKeywordResolver, objErrorFormatter, bThrowException, objFormatProvider);
            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Every parameter name of every lambda becomes a keyword whose value is that lambda's
        /// result, so passing Name =&gt; "Ann" lets "{Name}" print Ann. CacheValue makes each
        /// keyword compute its lambda at most once for this call.
        /// </summary>
        public static StringBuilder AppendFormatWith(this StringBuilder objTarget, String strValue, IStringFormatterErrorFormatter objErrorFormatter, bool bThrowException, IFormatProvider objFormatProvider, params Expression<FormatKeywordResolver.ExpressionDefaultHandler>[] arrExpressions)
        {
            FormatKeywordResolver objFormatKeywordResolver = new FormatKeywordResolver();
            objFormatKeywordResolver.AddRange(EFormatKeywordOptions.CacheValue, arrExpressions);
            return AppendFormatWith(objTarget, strValue, objFormatKeywordResolver, objErrorFormatter, bThrowException, objFormatProvider);
        }


        /// <summary>
        /// Copies literal text and expands placeholders in a single left-to-right pass. For
        /// example, "Hi {{x}} {Name}" yields "Hi {x} " followed by the value of Name. On a
        /// non-throwing failure it returns the builder with whatever was appended before the
        /// failure.
        /// </summary>
        public static StringBuilder AppendFormatWith(this StringBuilder objTarget, String strValue, IKeywordResolver objKeywordResolver, IStringFormatterErrorFormatter objErrorFormatter, bool bThrowException = DefaultThrowException, IFormatProvider objFormatProvider = null)
        {
            int intIndex = 0;
            int intValueLength = strValue.Length;

            //	Locate custom formatter
            ICustomFormatter objFormatter = null;

            // The provider's ICustomFormatter is looked up once per call and passed to every
            // placeholder. It stays null when no provider is given.
            if (objFormatProvider != null) objFormatter = (ICustomFormatter)objFormatProvider.GetFormat(typeof(ICustomFormatter));


            //	Loop through the entire string
            while (intIndex < intValueLength)
            {

                char chrCurrentChar = strValue[intIndex];
                // The index now points past the current character, so the checks below look at the
                // character that follows it.
                ++intIndex;

                //	Check for keyword end tug
                if (chrCurrentChar == KeywordEndTag)
                {

                    // "}}" is an escaped brace: the second one is skipped and the first is
                    // appended below as a single '}'.
                    if (intIndex < intValueLength && strValue[intIndex] == KeywordEndTag)
                    {
                        ++intIndex;
                    }
                    else if (bThrowException)
                    {
                        // A lone '}' outside a placeholder is a syntax error.
                        throw new FormatException("Read end tag, but not in a keyword!");
                    }
                    else
                    {
                        // In non-throwing mode the rest of the template after a stray '}' is
                        // dropped.
                        return objTarget;
                    }

                }
                else if (chrCurrentChar == KeywordStartTag)
                {
                    //	Test for end of expression
                    if (intIndex >= intValueLength)
                    {
                        // A '{' as the final character can start neither a placeholder nor an
                        // escape.
                        if (bThrowException)
                            throw new FormatException("End of expression!");
                        else
                            return objTarget;
                    }

                    //	Opening keyword tag?
                    if (strValue[intIndex] != KeywordStartTag)
                    {
                        // A single '{' opens a placeholder. On success the callee moves the index
                        // past the closing '}' and has already appended the value, so continue
                        // skips the append below. A false result means a non-throwing failure, so
                        // output stops there.
                        if (!AppendKeywordInternal(objTarget, objFormatProvider, objFormatter, strValue, objKeywordResolver, bThrowException, objErrorFormatter, ref intIndex))
                            return objTarget;
                        else
                            continue;
                    }
                    // "{{" is an escaped brace: the second one is skipped and one '{' is appended.
                    ++intIndex;
                }

                //	Just output current char
                objTarget.Append(chrCurrentChar);
            }

            //	Done
            return objTarget;

        }

        /// <summary>
        /// On entry intIndex is just after the opening '{'; on success it is just after the
        /// matching '}'. It returns false only when bThrowException is false; in throwing mode
        /// every failure raises FormatException.
        /// </summary>
        private static bool AppendKeywordInternal(StringBuilder objTarget, IFormatProvider objFormatProvider, ICustomFormatter objCustomFormatter, string strValue, IKeywordResolver objKeywordResolver, bool bThrowException, IStringFormatterErrorFormatter objErrorFormatter, ref int intIndex)
        {
            int intValueLength = strValue.Length;

            //	Check for end of expression
            if (intIndex == intValueLength)
            {
                if (bThrowException)
                {
                    throw new FormatException("Has reached the end before format was completed!");
                }
                else
                {
                    return false;
                }
            }

            //	Skip blanks
            SkipBlanks(strValue, ref intIndex);

            //	Get keyword
            Char chrCurrent = '\0';
            // Stays null until a non-blank character is read, so null later means an empty
            // keyword, as in "{ }" or "{,5}".
            StringBuilder objStringBuilder = null;

            //	Setup expression end?
            bool bExpressionEnded = false;

            //	Store end position of keyword
            int intKeywordStart = intIndex;

            // Spaces anywhere in the name are dropped rather than ending it, so "{ First Name }"
            // looks up "FirstName".
            while (intIndex < intValueLength)
            {

                //	Check for format or width tags
                chrCurrent = strValue[intIndex];

                //	Check for different end tags
                if (chrCurrent == AlignmentTag ||
                    chrCurrent == FormatTag ||
                    chrCurrent == KeywordEndTag)
                {
                    // The terminator is not consumed, so chrCurrent still holds it for the
                    // alignment and format checks below.
                    bExpressionEnded = true;
                }

                //	Break?
                if (bExpressionEnded) break;

                //	Move forward
                ++intIndex;

                //	Append
                if (chrCurrent != ' ')
                {

                    if (objStringBuilder == null)
                    {
                        objStringBuilder = new StringBuilder();
                        // Set once, after the first non-blank character has been consumed; this
                        // position is reported as StartIndex in error arguments.
                        intKeywordStart = intIndex;
                    }
                    objStringBuilder.Append(chrCurrent);
                }
            }

            //	Check for end tag
            if (!bExpressionEnded)
            {
                // The template ended inside the name, as in "{Name".
                if (bThrowException)
                {
                    throw new FormatException("Keyword end tag not found!");
                }
                else
                {
                    return false;
                }
            }

            //	Check for alignment
            bool bLeftAlign = false;
            int intFieldWidth = 0;

            // Consumes the ','. GetFieldAlignment leaves the index on the first character after
            // the digits.
            if (chrCurrent == AlignmentTag)
            {
                //	Get alignment
                ++intIndex;
                if (!GetFieldAlignment(strValue, bThrowException, ref intIndex, out bLeftAlign, out intFieldWidth))
                    return false;
            }

            //	Skip spaces again
            SkipBlanks(strValue, ref intIndex);
            // Blanks are allowed after the width, but the template must not end there, as in "{A,5
            // ".
            if (intIndex >= intValueLength)
            {
                if (bThrowException)
                    throw new FormatException("Keyword end tag not found!");
                else
                    return false;
            }
            chrCurrent = strValue[intIndex];

            //	Check for format
            StringBuilder objFormatBuilder = null;

            // Consumes the ':'. GetFieldFormat leaves the index on the closing '}', so the end-tag
            // check below then succeeds.
            if (chrCurrent == FormatTag)
            {

                //	Get parameter format
                ++intIndex;
                if (!GetFieldFormat(strValue, bThrowException, ref intIndex, ref objFormatBuilder))
                    return false;
            }

            //	Check for end tag
            if (strValue[intIndex] != KeywordEndTag)
            {

                // Reached when something other than ':' or '}' follows the width, as in "{A,5x}"
                // or leftover digits from an overlong width.
                if (bThrowException)
                {
                    throw new FormatException("Weird, has not reached the end of a keyword!");
                }
                else
                {
                    return false;
                }
            }

            //	Increment pointer
            ++intIndex;

            //	Output
            object objOutValue = null;
            Type objOutValueType = null;

            // An empty name is reported without calling the resolver.
            if (objStringBuilder == null)
            {

                //	Keyword is empty!
                if (bThrowException)
                {
                    throw new FormatException("The keyword is missing!");
                }
                else
                {
                    //	Setup args
                    StringFormatterErrorEventArgs objArgs = new StringFormatterErrorEventArgs(EStringFormatterErrorType.MissingKeyword)
                    {
                        StartIndex = intKeywordStart,
                        EndIndex = intIndex,
                    };

                    // The error formatter is optional. Whatever ErrorDisplayText it sets replaces
                    // the placeholder, and an unset value gives empty text; either way the result
                    // still gets width padding below.
                    if (objErrorFormatter != null) objErrorFormatter.OnFormatError(objArgs);
                    objOutValue = objArgs.ErrorDisplayText ?? String.Empty;
                    objOutValueType = typeof(string);
                }
            }
            else
            {

                // The name is passed exactly as collected, with spaces removed; case handling is
                // left to the resolver.
                string strKeywordName = objStringBuilder.ToString();

                //	Try resolving
                if (!objKeywordResolver.TryResolve(strKeywordName, out objOutValue, out objOutValueType))
                {
                    if (bThrowException)
                    {
                        // In throwing mode an unresolved keyword aborts the whole format call.
                        throw new FormatException(String.Format("Unable to get the value of the keyword '{0}'!", strKeywordName));
                    }
                    else
                    {

                        //	Setup args
                        StringFormatterErrorEventArgs objArgs = new StringFormatterErrorEventArgs(EStringFormatterErrorType.UnknownKeyword)
                        {
                            Keyword = strKeywordName,
                            StartIndex = intKeywordStart,
                            EndIndex = intIndex,
                        };

                        // Same substitution as for an empty keyword, but the arguments also carry
                        // the name that failed.
                        if (objErrorFormatter != null) objErrorFormatter.OnFormatError(objArgs);
                        objOutValue = objArgs.ErrorDisplayText ?? String.Empty;
                        objOutValueType = typeof(string);
                    }
                }
            }


            // strKeywordFormat stays null unless text followed ':'; "{D:}" also leaves it null,
            // because the format builder is never created.
            string strKeywordFormat = null;
            string strKeywordValue = null;

            //	Format?
            if (objCustomFormatter != null)
            {

                //	Custom format?
                if (objFormatBuilder != null)
                {
                    // The custom formatter gets the format text, or null, together with the raw
                    // value. A non-null result is used as is, and a null result falls through to
                    // the IFormattable path.
                    strKeywordFormat = objFormatBuilder.ToString();
                }

                //	Call formatter
                strKeywordValue = objCustomFormatter.Format(strKeywordFormat, objOutValue, objFormatProvider);
            }

            //	Check for formattable type
            if (strKeywordValue == null)
            {
                //	Formattable object?
                IFormattable objFormattableObject = objOutValue as IFormattable;

                // IFormattable values receive the format and provider; for example, a double 3.5
                // with "{X:F2}" and the invariant culture gives "3.50".
                if (objFormattableObject != null)
                {

                    // The format string is built only if the custom-formatter branch did not
                    // already build it.
                    if (strKeywordFormat == null && objFormatBuilder != null)
                        strKeywordFormat = objFormatBuilder.ToString();

                    //	Convert..
                    strKeywordValue = objFormattableObject.ToString(strKeywordFormat, objFormatProvider);

                }
                else if (objOutValue != null)
                {

                    //	Normal object
                    strKeywordValue = objOutValue.ToString();
                }
            }

            //	Output as string
            if (strKeywordValue == null) strKeywordValue = String.Empty;

            //	Width alignment
            int intFillWidth = intFieldWidth - strKeywordValue.Length;

            //	Apply to output
            if (!bLeftAlign && intFillWidth > 0) objTarget.Append(SpaceTag, intFillWidth);
            // Fill equals the width minus the text length. For the text "42", "{N,5}" gives three
            // spaces before it and "{N,-5}" three spaces after it. Text longer than the width is
            // neither cut nor padded, and with no ',' the width is 0.
            objTarget.Append(strKeywordValue);
            if (bLeftAlign && intFillWidth > 0) objTarget.Append(SpaceTag, intFillWidth);

            //	Done
            return true;
        }

        /// <summary>
        /// Advances over ' ' only and stops at the end, so intIndex may come back equal to the
        /// length.
        /// </summary>
        private static void SkipBlanks(string strValue, ref int intIndex)
        {
            //	Skip spaces
            int intValueLength = strValue.Length;

            while (intIndex < intValueLength && strValue[intIndex] == SpaceTag)
            {
                ++intIndex;
            }
        }

        /// <summary>
        /// On entry intIndex is just after the ','; on success it is on the first non-digit after
        /// the number. Outputs are zeroed first so every false return leaves defined values.
        /// </summary>
        private static bool GetFieldAlignment(String strValue, bool bThrowException, ref int intIndex, out bool bOutIsLeftAligned, out int intOutFieldLength)
        {
            bOutIsLeftAligned = false;
            intOutFieldLength = 0;

            //	Skip spaces
            SkipBlanks(strValue, ref intIndex);

            //	Check for end of expression
            int intValueLength = strValue.Length;

            // A ',' followed only by blanks up to the end of the template.
            if (intIndex == intValueLength)
            {
                if (bThrowException)
                {
                    throw new FormatException("Has reached the end!");
                }
                else
                {
                    return false;
                }
            }

            //	Check for left align
            char chrCurrent = strValue[intIndex];

            // The '-' must directly precede the digits: "{A,- 5}" fails the numeric check below.
            if (chrCurrent == '-')
            {

                bOutIsLeftAligned = true;

                //	Next character
                ++intIndex;

                if (intIndex == intValueLength)
                {

                    if (bThrowException)
                    {
                        throw new FormatException("Has reached the end!");
                    }
                    else
                    {
                        return false;
                    }
                }

                chrCurrent = strValue[intIndex];
            }

            //	Read number
            if (chrCurrent < '0' || chrCurrent > '9')
            {
                if (bThrowException)
                {
                    throw new FormatException("Invalid field alignment. Non-numeric value found!");
                }
                else
                {
                    return false;
                }
            }

            //	Read int
            do
            {
                // Accumulates decimal digits: "12" becomes 1 and then 12.
                intOutFieldLength = intOutFieldLength * 10 + (chrCurrent - '0');
                ++intIndex;

                // The number cannot end the template, because a ':' or '}' must still follow it.
                if (intIndex == intValueLength)
                {
                    //	Number was short
                    //	Check for end of format
                    if (bThrowException)
                    {
                        throw new FormatException("Has reached the end!");
                    }
                    else
                    {
                        return false;
                    }
                }

                // Reading stops at the first non-digit, or once the value reaches 1000000. For
                // "1234567", seven digits give 1234567 and the loop stops; an eighth digit would
                // be left unread and fail the end-tag check, so the width never overflows.
                chrCurrent = strValue[intIndex];

            } while (chrCurrent >= '0' && chrCurrent <= '9' && intOutFieldLength < 1000000);

            //	Done
            return true;
        }

        /// <summary>
        /// On entry intIndex is just after the ':'. Characters are collected up to the first single
        /// '}', and objFormat is created only when at least one character is collected.
        /// </summary>
        private static bool GetFieldFormat(String strValue, bool bThrowException, ref int intIndex, ref StringBuilder objFormat)
        {
            //	Get expression end tag
            int intValueLength = strValue.Length;

            while (true)
            {

                //	Make sure pointer doesn't go beyond string length
                if (intIndex == intValueLength)
                {
                    if (bThrowException)
                    {
                        throw new FormatException("Has reached the end!");
                    }
                    else
                    {
                        return false;
                    }
                }

                //	Evaluate next character
                char chrValue = strValue[intIndex];
                ++intIndex;

                // Inside a format, "{{" adds one '{', and a lone '{' is rejected.
                if (chrValue == KeywordStartTag)
                {
                    //	Opening brace is illegal
                    if (intIndex < intValueLength && strValue[intIndex] == KeywordStartTag)
                    {
                        ++intIndex;
                    }
                    else
                    {
                        if (bThrowException)
                        {
                            throw new FormatException("Format can not contain a opening tag!");
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (chrValue == KeywordEndTag)
                {
                    //	Valid end tag?
                    if (intIndex >= intValueLength || strValue[intIndex] != KeywordEndTag) break;
                    // "}}" adds one '}' to the format. A single '}' ends the loop with intIndex
                    // just past it.
                    ++intIndex;
                }

                //	Create builder?
                if (objFormat == null) objFormat = new StringBuilder();

                //	Append
                objFormat.Append(chrValue);
            }

            // Steps back onto the closing '}' so the caller's end-tag check sees it and then moves
            // past it.
            intIndex = intIndex - 1;

            //	Done
            return true;
        }

    }

    #endregion

    #region KeywordResolverUtility

    public static class KeywordResolverUtility
    {
        /// <summary>
        /// Resolves the keyword and casts its value to T. A value of another type makes the cast
        /// throw, and the resolved type is discarded.
        /// </summary>
        public static bool TryResolve<T>(this IKeywordResolver objResolver, String strKeywordName, out T objOutValue)
        {

            //	Try resolving keyword
            Type objOutValueType;

            if (objResolver.TryResolve(strKeywordName, out object objValue, out objOutValueType))
            {
                objOutValue = (T)objValue;
                return true;
            }

            //	Default
            objOutValue = default;
            return false;
        }

        /// <summary>
        /// Lets a resolver be used as the receiver, with the arguments passed on unchanged.
        /// </summary>
        public static String FormatWith(this IKeywordResolver objResolver, String strExpression, IStringFormatterErrorFormatter objErrorFormatter, bool bThrowException = true, IFormatProvider objFormatProvider = null)
            => StringFormatterUtility.FormatWith(strExpression, objResolver, objErrorFormatter, bThrowException, objFormatProvider);

        /// <summary>
        /// Runs a lambda whose parameter names are keywords: each parameter is looked up through
        /// GetKey and its resolved value is passed in parameter order. An unknown name throws
        /// ApplicationException, and exceptions from the lambda arrive wrapped by DynamicInvoke.
        /// </summary>
        public static object Evaluate(this IKeywordResolver objResolver, LambdaExpression objExpression)
        {
            // The expression is compiled again on every call.
            Delegate objDelegate = objExpression.Compile();
            object[] arrArguments = new object[objExpression.Parameters.Count];

            for (int x = 0; x < objExpression.Parameters.Count; ++x)
            {

                ParameterExpression objParameterExpression = objExpression.Parameters[x];
                string strKeyword = FormatKeyword.GetKey(objParameterExpression.Name);

                if (!objResolver.TryResolve(strKeyword, out object objOutValue, out Type objOutValueType))
                {
                    throw new ApplicationException(string.Format("Unknown keyword '{0}'!", objParameterExpression.Name));
                }

                arrArguments[x] = objOutValue;
            }

            return objDelegate.DynamicInvoke(arrArguments);
        }

    }

    #endregion

    #region FormatKeyword

    /// <summary>
    /// The value is fixed at construction; the declared Type is stored as given and not checked
    /// against it.
    /// </summary>
    public class FormatConstantKeyword : FormatKeyword
    {

        object m_objValue;

        public FormatConstantKeyword(String strName, Type objType, object objValue)
            : base(strName, objType)
        {
            m_objValue = objValue;
        }

        public override object Value { get { return m_objValue; } }

    }


    /// <summary>
    /// Derived classes compute values in GetValueCore, and Options decide whether that runs once or
    /// on every read.
    /// </summary>
    public abstract class FormatDynamicKeyword : FormatKeyword
    {

        object m_objCachedValue;
        /// <summary>
        /// A separate flag marks the value as computed, so a null result is cached too.
        /// </summary>
        bool m_bIsValue;

        protected abstract object GetValueCore();

        protected FormatDynamicKeyword(string strName, Type objKeywordType, EFormatKeywordOptions intOptions)
            : base(strName, objKeywordType)
        {

            Options = intOptions;
        }

        protected EFormatKeywordOptions Options { get; private set; }

        public sealed override object Value
        {
            get
            {

                // Without CacheValue every read recomputes; with it, only the first read does.
                if (!m_bIsValue || (Options & EFormatKeywordOptions.CacheValue) == 0)
                {
                    m_objCachedValue = GetValueCore();
                    m_bIsValue = true;
                }

                return m_objCachedValue;
            }
        }

    }


    /// <summary>
    /// Key is derived from Name once at construction, and lookups compare against it.
    /// </summary>
    public abstract class FormatKeyword
    {

        /// <summary>
        /// Leaves Name, Key and Type null; a keyword with a null Key cannot be added to the
        /// resolver's dictionary.
        /// </summary>
        protected FormatKeyword()
        {
        }

        protected FormatKeyword(String strName, Type objKeywordType)
        {
            Name = strName;
            Type = objKeywordType;
            Key = GetKey(Name);
        }

        public String Name { get; private set; }

        public String Key { get; private set; }

        /// <summary>
        /// Registration and lookup both pass names through here, so "Name" and "NAME" map to the
        /// same lower-case key.
        /// </summary>
        public static String GetKey(String strKeywordName)
        {
            return StringUtility.Trim(strKeywordName).ToLowerInvariant();
        }

        public Type Type { get; private set; }

        public abstract object Value { get; }

        /// <summary>
        /// Reads Value, which may trigger a computation, and converts it with the provider; a null
        /// value gives null rather than empty text.
        /// </summary>
        public virtual string ToString(IFormatProvider objFormatProvider)
        {

            //	Get value
            object objValue = Value;

            return objValue == null ? null : Convert.ToString(objValue, objFormatProvider);
        }

    }


    /// <summary>
    /// Keeps keywords in a dictionary keyed by FormatKeyword.Key and serves their current Value
    /// through TryResolve.
    /// </summary>
    public class FormatKeywordResolver : IKeywordResolver
    {
        /// <summary>
        /// A parameterless callback, registered through Add&lt;T&gt; with the value type T.
        /// </summary>
        public delegate T CallbackHandler<T>();


        /// <summary>
        /// For these lambda shapes only the parameter names matter: each becomes a keyword, and its
        /// value is the whole lambda's result.
        /// </summary>
        public delegate object ExpressionDefaultHandler(object objKeyword);
        public delegate T ExpressionHandler1<T>(T objKeyword1);
        public delegate T ExpressionHandler2<T>(T objKeyword1, T objKeyword2);
        public delegate T ExpressionHandler3<T>(T objKeyword1, T objKeyword2, T objKeyword3);
        public delegate T ExpressionHandler4<T>(T objKeyword1, T objKeyword2, T objKeyword3, T objKeyword4);


        Dictionary<String, FormatKeyword> m_objLookup;

        public FormatKeywordResolver()
        {
        }

        /// <summary>
        /// The dictionary is created on first use.
        /// </summary>
        protected Dictionary<String, FormatKeyword> Lookup => m_objLookup ?? (m_objLookup = new Dictionary<string, FormatKeyword>());


        public virtual IEnumerable<FormatKeyword> GetKeywords() => Lookup.Values;


        public void Add(FormatKeyword objKeyword)
        {

            string strKey = objKeyword.Key;
            // Dictionary.Add throws on a duplicate key; since keys are lower-cased, "Name" and
            // "name" collide.
            Lookup.Add(strKey, objKeyword);
        }

        public void Add(String strName, String strValue)
        {
            Add(new FormatConstantKeyword(strName, typeof(string), strValue));
        }

        public void Add(String strName, Int32 intValue)
        {
            Add(new FormatConstantKeyword(strName, typeof(int), intValue));
        }

        public void Add(String strName, Int64 lngValue)
        {
            Add(new FormatConstantKeyword(strName, typeof(long), lngValue));
        }

        /// <summary>
        /// default(EFormatKeywordOptions) sets no option flags.
        /// </summary>
        public void Add<T>(String strName, CallbackHandler<T> objCallback)
        {
            Add<T>(default, strName, objCallback);
        }

        public void Add<T>(EFormatKeywordOptions intOptions, String strName, CallbackHandler<T> objCallback)
        {
            Add(new FormatCallbackKeyword(strName, typeof(T), intOptions, objCallback));
        }


        /// <summary>
        /// The ExpressionHandler1 to ExpressionHandler4 overloads differ only in parameter count,
        /// and all forward to AddExpression.
        /// </summary>
        public void Add<T>(Expression<ExpressionHandler1<T>> objExpression)
            => Add<T>(default, objExpression);

        public void Add<T>(EFormatKeywordOptions intOptions, Expression<ExpressionHandler1<T>> objExpression)
            => AddExpression(intOptions, objExpression);


        public void Add<T>(Expression<ExpressionHandler2<T>> objExpression)
            => Add<T>(default, objExpression);

        public void Add<T>(EFormatKeywordOptions intOptions, Expression<ExpressionHandler2<T>> objExpression)
            => AddExpression(intOptions, objExpression);


        public void Add<T>(Expression<ExpressionHandler3<T>> objExpression)
            => Add<T>(default, objExpression);

        public void Add<T>(EFormatKeywordOptions intOptions, Expression<ExpressionHandler3<T>> objExpression)
            => AddExpression(intOptions, objExpression);


        public void Add<T>(EFormatKeywordOptions intOptions, Expression<ExpressionHandler4<T>> objExpression)
            => AddExpression(intOptions, objExpression);

        public void Add<T>(Expression<ExpressionHandler4<T>> objExpression)
            => Add<T>(default, objExpression);


        /// <summary>
        /// Turns every parameter of one lambda into its own keyword.
        /// </summary>
        public void AddExpression(EFormatKeywordOptions intOptions, LambdaExpression objExpression)
        {

            Delegate objDelegate = objExpression.Compile();
            object[] arrValues = new object[objExpression.Parameters.Count];

            // Set arguments to default values
            for (int x = 0; x < objExpression.Parameters.Count; ++x)
            {

                // Each parameter gets a value from ReflectionUtility.GetDefaultValueFromType for
                // its type. This same array is shared by all keywords of the lambda and is passed
                // on every evaluation.
                object objValue = ReflectionUtility.GetDefaultValueFromType(objExpression.Parameters[x].Type);
                arrValues[x] = objValue;
            }

            //	Ensure that we can call with default values
            objDelegate.DynamicInvoke(arrValues);

            //	Setup handler arguments
            for (int x = 0; x < objExpression.Parameters.Count; ++x)
            {
                ParameterExpression objParameterExpression = objExpression.Parameters[x];
                // The trial invoke just above runs first, so a lambda that throws on these
                // arguments throws before any keyword is added. Every keyword shares the delegate
                // and argument array, so (a, b) => 5 makes both {a} and {b} give 5. A duplicate
                // name stops the loop after the earlier parameters were added.
                Add(new FormatExpressionKeyword(objParameterExpression.Name, objParameterExpression.Type, intOptions, arrValues, objDelegate));
            }

        }


        public void AddProperties(object objItem) => AddProperties(default, objItem);

        /// <summary>
        /// A FormatKeyword item is added as is, and the options are ignored. Otherwise every
        /// TypeDescriptor property of the item becomes a keyword that reads from the item itself;
        /// without CacheValue the value is read on each resolve.
        /// </summary>
        public void AddProperties(EFormatKeywordOptions intOptions, object objItem)
        {

            //	Check for keyword
            if (objItem is FormatKeyword)
            {
                Add(objItem as FormatKeyword);
                return;
            }

            //	Setup properties
            PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objItem);

            for (int x = 0; x < objProperties.Count; ++x)
            {

                //	Get next property
                PropertyDescriptor objPropertyDescriptor = objProperties[x];

                //	Add
                Add(new FormatPropertyKeyword(objPropertyDescriptor.Name, objPropertyDescriptor.PropertyType, intOptions, objItem, objPropertyDescriptor));
            }

        }


        public void Add(String strName, Type objKeywordType, object objValue)
        {
            Add(new FormatConstantKeyword(strName, objKeywordType, objValue));
        }

        public void AddRange<T>(IEnumerable<T> objKeywords)
            where T : FormatKeyword
        {
            foreach (T objResolver in objKeywords)
                Add(objResolver);
        }

        public void AddRange(params Expression<ExpressionDefaultHandler>[] arrExpressions)
            => AddRange(default, arrExpressions);

        /// <summary>
        /// Registers each lambda in turn. If one throws, those already registered remain.
        /// </summary>
        public void AddRange(EFormatKeywordOptions intOptions, params Expression<ExpressionDefaultHandler>[] arrExpressions)
        {
            for (int x = 0; x < arrExpressions.Length; ++x)
            {
                var objExpression = arrExpressions[x];
                this.AddExpression(intOptions, objExpression);
            }
        }

        public void AddRange<T>(params Expression<ExpressionHandler1<T>>[] arrExpressions)
            => AddRange<T>(default, arrExpressions);

        public void AddRange<T>(EFormatKeywordOptions intOptions, params Expression<ExpressionHandler1<T>>[] arrExpressions)
        {
            for (int x = 0; x < arrExpressions.Length; ++x)
            {
                var objExpression = arrExpressions[x];
                this.AddExpression(intOptions, objExpression);
            }
        }

        /// <summary>
        /// These overloads add one constant keyword per pair, typed string, int or long.
        /// </summary>
        public void AddRange(IEnumerable<KeyValuePair<String, String>> objKeywords)
        {
            foreach (var objResolver in objKeywords)
                Add(objResolver.Key, objResolver.Value);
        }

        public void AddRange(IEnumerable<KeyValuePair<String, Int32>> objKeywords)
        {
            foreach (var objResolver in objKeywords)
                Add(objResolver.Key, objResolver.Value);
        }

        public void AddRange(IEnumerable<KeyValuePair<String, Int64>> objKeywords)
        {
            foreach (var objResolver in objKeywords)
                Add(objResolver.Key, objResolver.Value);
        }


        /// <summary>
        /// Virtual, so derived resolvers can change lookup; the name is normalized with GetKey
        /// first.
        /// </summary>
        public virtual Boolean TryResolve(String strKeywordName, out FormatKeyword objKeyword)
        {
            objKeyword = null;

            string strKey = FormatKeyword.GetKey(strKeywordName);

            //	Locate
            return Lookup.TryGetValue(strKey, out objKeyword);
        }

        /// <summary>
        /// Reading Value may run callbacks, lambdas or property getters, and their exceptions
        /// propagate. The type returned is the declared keyword Type, not the runtime type of the
        /// value.
        /// </summary>
        public bool TryResolve(String strKeywordName, out object objOutValue, out Type objOutValueType)
        {
            objOutValue = null;
            objOutValueType = null;

            //	Locate keyword
            FormatKeyword objKeyword = null;

            if (!TryResolve(strKeywordName, out objKeyword))
            {
                return false;
            }

            //	Update args
            objOutValue = objKeyword.Value;
            objOutValueType = objKeyword.Type;

            //	Done
            return true;
        }

    }


    public abstract class FormatMemberBaseKeyword : FormatDynamicKeyword
    {

        protected FormatMemberBaseKeyword(String strName, Type objKeywordType, EFormatKeywordOptions intOptions, object objInstance)
            : base(strName, objKeywordType, intOptions)
        {
            Instance = objInstance;
        }

        /// <summary>
        /// The object whose member or property is read on each computation.
        /// </summary>
        public object Instance { get; private set; }
    }


    public class FormatMemberKeyword : FormatMemberBaseKeyword
    {

        public FormatMemberKeyword(String strName, Type objKeywordType, EFormatKeywordOptions intOptions, object objInstance, MemberInfo objMember)
            : base(strName, objKeywordType, intOptions, objInstance)
        {
            Member = objMember;
        }

        public MemberInfo Member { get; private set; }

        /// <summary>
        /// Fields and properties are supported; any other MemberInfo throws when the value is read,
        /// not at construction.
        /// </summary>
        protected override object GetValueCore()
        {

            FieldInfo objField = Member as FieldInfo;

            if (objField != null)
            {
                return objField.GetValue(Instance);
            }

            PropertyInfo objPropertyInfo = Member as PropertyInfo;

            if (objPropertyInfo != null)
            {
                return objPropertyInfo.GetValue(Instance, null);
            }

            throw new ApplicationException(String.Format("Unknown member type: '{0}'.", Member.GetType().FullName));
        }

    }


    public class FormatPropertyKeyword : FormatMemberBaseKeyword
    {

        public FormatPropertyKeyword(String strName, Type objKeywordType, EFormatKeywordOptions intOptions, object objInstance, PropertyDescriptor objProperty)
            : base(strName, objKeywordType, intOptions, objInstance)
        {
            Property = objProperty;
        }

        public PropertyDescriptor Property { get; private set; }

        /// <summary>
        /// Reads through the PropertyDescriptor, so TypeDescriptor-supplied properties work as well
        /// as ordinary ones.
        /// </summary>
        protected override object GetValueCore()
        {
            return Property.GetValue(Instance);
        }

    }


    public class FormatExpressionKeyword : FormatDynamicKeyword
    {
        /// <summary>
        /// This array is shared with the sibling keywords created from the same lambda.
        /// </summary>
        object[] m_arrArguments;
        Delegate m_objExpression;

        public FormatExpressionKeyword(String strName, Type objKeywordType, EFormatKeywordOptions intOptions, object[] arrArguments, Delegate objExpression)
            : base(strName, objKeywordType, intOptions)
        {

            m_arrArguments = arrArguments;
            m_objExpression = objExpression;
        }

        protected override object GetValueCore()
        {
            // Every evaluation runs the whole lambda with the stored arguments.
            return m_objExpression.DynamicInvoke(m_arrArguments);
        }

    }

    #endregion

}


namespace Privivan.Text
{

    public static class StringBuilderUtility
    {
        /// <summary>
        /// Writes exactly intMaxLength characters. Empty or null text gives all fill characters,
        /// and longer text is cut to its first intMaxLength characters whatever the alignment.
        /// </summary>
        public static void AppendAligned(this StringBuilder objStringBuilder, String strText, int intMaxLength, StringAlignment intAlignment, char strRepeatChar = ' ')
        {
            if (String.IsNullOrEmpty(strText))
            {
                objStringBuilder.Append(strRepeatChar, intMaxLength);
                return;
            }

            if (strText.Length > intMaxLength)
            {
                objStringBuilder.Append(strText, 0, intMaxLength);
                return;
            }

            switch (intAlignment)
            {
                case StringAlignment.Near:
                    objStringBuilder.Append(strText);
                    objStringBuilder.Append(strRepeatChar, intMaxLength - strText.Length);
                    break;

                case StringAlignment.Center:
                    // Half of the spare space, rounded down, goes on the left: for "abc" in width
                    // 8 the spare is 5, so 2 characters go left and 3 go right.
                    int intLeftFiller = (intMaxLength - strText.Length) >> 1;
                    objStringBuilder.Append(strRepeatChar, intLeftFiller);
                    objStringBuilder.Append(strText);
                    objStringBuilder.Append(strRepeatChar, intMaxLength - (intLeftFiller + strText.Length));
                    break;

                case StringAlignment.Far:
                    objStringBuilder.Append(strRepeatChar, intMaxLength - strText.Length);
                    objStringBuilder.Append(strText);
                    break;

                default:
                    // Only Near, Center and Far are handled; any other value throws.
                    throw new ArgumentOutOfRangeException("intAlignment");
            }
        }

        public const char Space = ' ';

        /// <summary>
        /// Appends the same blank character that AppendAligned uses by default.
        /// </summary>
        public static void AppendSpace(this StringBuilder objStringBuilder)
        {
            objStringBuilder.Append(Space);
        }

        public static void AppendSpace(this StringBuilder objStringBuilder, int intRepeatCount)
        {
            objStringBuilder.Append(Space, intRepeatCount);
        }
    }

}

namespace Privivan.ComponentModel
{

    public static class PropertyDescriptorUtility
    {
        /// <summary>
        /// A lookup that can ignore case; it returns null when no property matches.
        /// </summary>
        public static PropertyDescriptor FindProperty(this object objItem, string strPropertyName, bool bIgnoreCase = false)
            => TypeDescriptor.GetProperties(objItem).Find(strPropertyName, bIgnoreCase);

        /// <summary>
        /// The indexer performs a case-sensitive lookup and returns null when the property is
        /// missing.
        /// </summary>
        public static PropertyDescriptor GetProperty(this object objItem, string strPropertyName, bool bIgnoreCase = false)
            => TypeDescriptor.GetProperties(objItem)[strPropertyName];

        /// <summary>
        /// Conditional("DEBUG") removes calls, argument evaluation included, from builds that do
        /// not define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ValidatePropertyExists(this object objItem, string strPropertyName, bool bIgnoreCase = false)
        {
            if (objItem.FindProperty(strPropertyName, bIgnoreCase) == null)
                throw new ArgumentException(strPropertyName + " does not exist!", nameof(strPropertyName));
        }

        /// <summary>
        /// A missing property gives a null descriptor, so the call fails with
        /// NullReferenceException.
        /// </summary>
        public static object GetPropertyValue(this object objItem, string strPropertyName)
            => TypeDescriptor.GetProperties(objItem)[strPropertyName].GetValue(objItem);

        /// <summary>
        /// Looked up case-sensitively, like GetPropertyValue, and fails the same way when the
        /// property is missing.
        /// </summary>
        public static void SetPropertyValue<TValue>(this object objItem, string strPropertyName, TValue objValue)
            => TypeDescriptor.GetProperties(objItem)[strPropertyName].SetValue(objItem, objValue);

        [Conditional("DEBUG")]
        public static void ValidatePropertyExists(this PropertyDescriptorCollection objProperties, string strPropertyName, bool bIgnoreCase = false)
        {
            // Same check as above, but on an already obtained collection; it is also removed from
            // non-DEBUG builds.
            if (objProperties.Find(strPropertyName, bIgnoreCase) == null)
                throw new ArgumentException(string.Format("The property '{0}' does not exist!", strPropertyName));
        }


    }

}
