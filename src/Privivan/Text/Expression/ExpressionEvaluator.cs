/*
 * Evaluates a text expression against list items. A recursive-descent Parser turns the text into a
 * tree of Node objects on the first evaluation, and the tree is cached for all later items. Each
 * node evaluates itself by calling back into the evaluator for property, parameter and reference
 * lookups, type conversion, comparison, pattern matching and arithmetic. Parameters and property
 * references are looked up by name at every evaluation, so their values may change between calls.
 * Parse errors surface as FormatException on the first evaluation, not in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Privivan.Text.Expression
{
    /// <summary>
    /// Evaluates a filter or value expression against the items of a list. The expression is parsed
    /// once, on the first evaluation; parameters and property references may be added until then
    /// and are read at each evaluation.
    /// <para>
    /// Syntax (keywords in any case): literals <c>12</c>, <c>1.5</c> (a point always separates the
    /// decimals), <c>'text'</c> (a quote inside is doubled), <c>TRUE</c>, <c>FALSE</c>, <c>NULL</c>;
    /// a property of the item by name, <c>Name</c> or <c>[Name with spaces]</c>; a parameter
    /// <c>@Name</c>; a property reference <c>$Name</c>; operators, loosest first: <c>OR</c>,
    /// <c>AND</c>, <c>NOT</c>, comparisons (<c>= &lt;&gt; != &lt; &lt;= &gt; &gt;=</c>,
    /// <c>LIKE</c> with <c>*</c> or <c>%</c> as wildcard, <c>IS [NOT] NULL</c>), <c>+ -</c>
    /// (<c>+</c> joins text), <c>* / %</c>, unary <c>-</c>; parentheses group.
    /// </para>
    /// <para>
    /// Text compares without case, in the evaluator's culture; a value compared with a value of
    /// another type is first converted to that type; a comparison with NULL is false except
    /// <c>IS NULL</c>, <c>= NULL</c> (both null) and <c>&lt;&gt;</c>. An empty expression keeps every
    /// item.
    /// </para>
    /// </summary>
    public class ExpressionEvaluator : DisposableObject
    {
        #region Fields

        private readonly CultureInfo m_objCulture;
        private IList m_objList;
        private readonly string m_strExpression;
        /// <summary>
        /// Null means Evaluate returns values without conversion.
        /// </summary>
        private readonly Type m_objResultType;
        private List<ExpressionParameter> m_lstParameters = new List<ExpressionParameter>();
        private List<ExpressionPropertyReference> m_lstPropertyReferences = new List<ExpressionPropertyReference>();
        /// <summary>
        /// The cached parse tree; it stays null until the first evaluation and is cleared by
        /// Dispose.
        /// </summary>
        private Node m_objRoot;

        #endregion Fields
        #region Constructor

        public ExpressionEvaluator(CultureInfo objCulture, IList objList, string strExpression, Type objResultType)
        {
            m_objCulture = objCulture ?? CultureInfo.CurrentCulture;
            m_objList = objList;
            m_strExpression = strExpression ?? string.Empty;
            m_objResultType = objResultType;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// The list whose items are evaluated.
        /// </summary>
        public IList List
        {
            get { return m_objList; }
        }

        public string Expression
        {
            get { return m_strExpression; }
        }

        public List<ExpressionParameter> Parameters
        {
            get { return m_lstParameters; }
        }

        public List<ExpressionPropertyReference> PropertyReferences
        {
            get { return m_lstPropertyReferences; }
        }

        public bool IsEmpty
        {
            // An expression of only whitespace counts as empty as well.
            get { return m_strExpression.Trim().Length == 0; }
        }

        #endregion Properties
        #region Evaluate

        /// <summary>
        /// The value of the expression for the item, converted to the result type; null for an
        /// empty expression.
        /// </summary>
        public object Evaluate(object objItem)
        {
            ValidateNotDisposed();

            if (IsEmpty)
                return null;

            object objValue = GetRoot().Evaluate(this, objItem);

            // Null is never converted, and a value already of the result type is returned as it
            // is.
            if (objValue == null || m_objResultType == null || m_objResultType.IsInstanceOfType(objValue))
                return objValue;

            // For example, with result type int, "1.5 + 1" yields decimal 2.5, which
            // Convert.ChangeType rounds to even, giving 2.
            return ConvertTo(objValue, m_objResultType);
        }

        /// <summary>
        /// True when the expression holds for the item: an empty expression holds for every item
        /// and a NULL result for none.
        /// </summary>
        public bool EvaluateBool(object objItem)
        {
            ValidateNotDisposed();

            if (IsEmpty)
                return true;

            object objValue = GetRoot().Evaluate(this, objItem);

            if (objValue == null)
                return false;

            // A non-boolean result is converted, so a number 1 gives true and the text 'true'
            // gives true through the boolean type converter.
            return (bool)ConvertTo(objValue, typeof(bool));
        }

        private Node GetRoot()
        {
            // If parsing throws, the root stays null, so every later call parses again and throws
            // again.
            if (m_objRoot == null)
                m_objRoot = new Parser(m_strExpression).Parse();

            return m_objRoot;
        }

        #endregion Evaluate
        #region Properties of the Items

        /// <summary>
        /// Resolves the id of a property reference to a property of the list's items. The default
        /// looks the id up by name among the item properties of a typed list.
        /// </summary>
        protected virtual PropertyDescriptor OnPropertyReferenceResolve(IList objList, object objPropertyReferenceId)
        {
            ITypedList objTypedList = objList as ITypedList;

            if (objTypedList != null)
                return objTypedList.GetItemProperties(null).Find(Convert.ToString(objPropertyReferenceId, CultureInfo.InvariantCulture), true);

            return null;
        }

        private object GetPropertyValue(object objItem, string strName)
        {
            PropertyDescriptor objProperty = null;
            ITypedList objTypedList = m_objList as ITypedList;

            // The typed list's item properties are tried first and the item's own properties
            // second, both matched without case; lookup is repeated for every item.
            if (objTypedList != null)
                objProperty = objTypedList.GetItemProperties(null).Find(strName, true);

            if (objProperty == null && objItem != null)
                objProperty = TypeDescriptor.GetProperties(objItem).Find(strName, true);

            // A null item in a list that is not typed always ends here.
            if (objProperty == null)
                throw new ArgumentException("The expression '" + m_strExpression + "' uses an unknown property '" + strName + "'!");

            return objProperty.GetValue(objItem);
        }

        private object GetParameterValue(string strName)
        {
            foreach (ExpressionParameter objParameter in m_lstParameters)
            {
                // When several parameters share a name, the first one in the list wins.
                if (string.Equals(objParameter.Name, strName, StringComparison.OrdinalIgnoreCase))
                    return objParameter.Value;
            }

            throw new ArgumentException("The expression '" + m_strExpression + "' uses an unknown parameter '@" + strName + "'!");
        }

        private object GetReferenceValue(object objItem, string strName)
        {
            foreach (ExpressionPropertyReference objReference in m_lstPropertyReferences)
            {
                if (string.Equals(objReference.Name, strName, StringComparison.OrdinalIgnoreCase))
                {
                    // The reference is resolved again on every evaluation, so an override sees
                    // each call.
                    PropertyDescriptor objProperty = OnPropertyReferenceResolve(m_objList, objReference.Id);

                    if (objProperty == null)
                        throw new ArgumentException("The property reference '$" + strName + "' does not resolve to a property!");

                    return objProperty.GetValue(objItem);
                }
            }

            throw new ArgumentException("The expression '" + m_strExpression + "' uses an unknown property reference '$" + strName + "'!");
        }

        #endregion Properties of the Items
        #region Values

        private object ConvertTo(object objValue, Type objType)
        {
            if (objType.IsInstanceOfType(objValue))
                return objValue;

            if (objType.IsEnum)
            {
                // Enum names are parsed without case; numbers become the enum member with that
                // value.
                if (objValue is string)
                    return Enum.Parse(objType, (string)objValue, true);

                return Enum.ToObject(objType, objValue);
            }

            TypeConverter objConverter = TypeDescriptor.GetConverter(objType);

            // Text is parsed in the evaluator's culture, so in a German culture the text 1,5
            // becomes decimal 1.5.
            if (objValue is string && objConverter.CanConvertFrom(typeof(string)))
                return objConverter.ConvertFrom(null, m_objCulture, objValue);

            // Convert.ChangeType throws InvalidCastException or FormatException when no conversion
            // exists.
            return Convert.ChangeType(objValue, objType, m_objCulture);
        }

        private static bool IsNumber(object objValue)
        {
            // Convert.GetTypeCode reports the underlying integral code for an enum and
            // TypeCode.Empty for null, so both fall out as non-numbers.
            switch (Convert.GetTypeCode(objValue))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !(objValue is Enum);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares two values that are not null: numbers by value, text without case, and other
        /// values after converting the second one to the type of the first.
        /// </summary>
        private int Compare(object objValue1, object objValue2)
        {
            if (IsNumber(objValue1) && IsNumber(objValue2))
            {
                // Either side being double or float makes the comparison use double; otherwise
                // decimal keeps all integral types exact, so int 2 equals decimal 2.0.
                if (objValue1 is double || objValue1 is float || objValue2 is double || objValue2 is float)
                    return Convert.ToDouble(objValue1, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(objValue2, CultureInfo.InvariantCulture));

                return Convert.ToDecimal(objValue1, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(objValue2, CultureInfo.InvariantCulture));
            }

            if (objValue1 is string && objValue2 is string)
                return string.Compare((string)objValue1, (string)objValue2, m_objCulture, CompareOptions.IgnoreCase);

            // Swapping and negating lets the non-text side's type drive the conversion: for '5' <
            // 10 this calls Compare(10, "5"), converts "5" to int 5, gets 1 and negates it to -1.
            if (objValue1 is string)
                return -Compare(objValue2, objValue1);

            object objConverted = ConvertTo(objValue2, objValue1.GetType());
            IComparable objComparable = objValue1 as IComparable;

            // A value that cannot be ordered may still be tested for equality; any other result
            // throws.
            if (objComparable == null)
                return Equals(objValue1, objConverted) ? 0 : throw new ArgumentException("The values '" + objValue1 + "' and '" + objValue2 + "' can not be ordered!");

            return objComparable.CompareTo(objConverted);
        }

        private bool IsLike(object objValue, object objPattern)
        {
            string strValue = Convert.ToString(objValue, m_objCulture);
            string strPattern = Convert.ToString(objPattern, m_objCulture);
            // The pattern becomes an anchored regular expression in which every character but the
            // wildcards is escaped, so 'A*b' becomes ^A.*b$ and a point or a question mark matches
            // only itself.
            StringBuilder objRegex = new StringBuilder("^");

            foreach (char chr in strPattern)
            {
                if (chr == '*' || chr == '%')
                    objRegex.Append(".*");
                else
                    objRegex.Append(Regex.Escape(chr.ToString()));
            }

            objRegex.Append('$');

            // Singleline lets a wildcard span line breaks.
            return Regex.IsMatch(strValue, objRegex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private object Calculate(string strOperator, object objValue1, object objValue2)
        {
            // Null on either side makes the whole arithmetic result null.
            if (objValue1 == null || objValue2 == null)
                return null;

            // Text on either side turns + into joining, so 'A' + 1 gives "A1".
            if (strOperator == "+" && (objValue1 is string || objValue2 is string))
                return Convert.ToString(objValue1, m_objCulture) + Convert.ToString(objValue2, m_objCulture);

            if (!IsNumber(objValue1) || !IsNumber(objValue2))
                throw new ArgumentException("The operator '" + strOperator + "' needs numbers!");

            // Double arithmetic is used only when a side is double or float; otherwise decimal is
            // used, so 7 / 2 gives 3.5, not 3.
            if (objValue1 is double || objValue1 is float || objValue2 is double || objValue2 is float)
            {
                double dbl1 = Convert.ToDouble(objValue1, CultureInfo.InvariantCulture);
                double dbl2 = Convert.ToDouble(objValue2, CultureInfo.InvariantCulture);

                switch (strOperator)
                {
                    case "+": return dbl1 + dbl2;
                    case "-": return dbl1 - dbl2;
                    case "*": return dbl1 * dbl2;
                    case "/": return dbl1 / dbl2;
                    // The only operator left here is %, since the parser hands this method only +
                    // - * / and %.
                    default: return dbl1 % dbl2;
                }
            }

            decimal dec1 = Convert.ToDecimal(objValue1, CultureInfo.InvariantCulture);
            decimal dec2 = Convert.ToDecimal(objValue2, CultureInfo.InvariantCulture);

            switch (strOperator)
            {
                case "+": return dec1 + dec2;
                case "-": return dec1 - dec2;
                case "*": return dec1 * dec2;
                // Decimal division by zero throws DivideByZeroException, while the double branch
                // returns infinity or NaN.
                case "/": return dec1 / dec2;
                default: return dec1 % dec2;
            }
        }

        #endregion Values
        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // Dropping these references lets the list and the tree be collected; afterwards
                // Parameters and PropertyReferences return null.
                if (bIsDisposing)
                {
                    m_objList = null;
                    m_objRoot = null;
                    m_lstParameters = null;
                    m_lstPropertyReferences = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
        #region Nodes

        /// <summary>
        /// Nodes hold no per-item state, so one tree serves every item.
        /// </summary>
        private abstract class Node
        {
            public abstract object Evaluate(ExpressionEvaluator objEvaluator, object objItem);
        }

        private sealed class ValueNode : Node
        {
            private readonly object m_objValue;

            public ValueNode(object objValue)
            {
                m_objValue = objValue;
            }

            public override object Evaluate(ExpressionEvaluator objEvaluator, object objItem)
            {
                return m_objValue;
            }
        }

        private sealed class NameNode : Node
        {
            private readonly char m_chrKind;
            private readonly string m_strName;

            /// <summary>
            /// chrKind: ' ' for a property, '@' for a parameter, '$' for a property reference.
            /// </summary>
            public NameNode(char chrKind, string strName)
            {
                m_chrKind = chrKind;
                m_strName = strName;
            }

            public override object Evaluate(ExpressionEvaluator objEvaluator, object objItem)
            {
                // The kind character chosen by the parser picks the lookup; a blank or any other
                // kind means a property of the item.
                switch (m_chrKind)
                {
                    case '@': return objEvaluator.GetParameterValue(m_strName);
                    case '$': return objEvaluator.GetReferenceValue(objItem, m_strName);
                    default: return objEvaluator.GetPropertyValue(objItem, m_strName);
                }
            }
        }

        private sealed class UnaryNode : Node
        {
            private readonly string m_strOperator;
            private readonly Node m_objOperand;

            public UnaryNode(string strOperator, Node objOperand)
            {
                m_strOperator = strOperator;
                m_objOperand = objOperand;
            }

            public override object Evaluate(ExpressionEvaluator objEvaluator, object objItem)
            {
                object objValue = m_objOperand.Evaluate(objEvaluator, objItem);

                // A null operand makes the result null, so NOT NULL stays null, which EvaluateBool
                // treats as false.
                if (objValue == null)
                    return null;

                if (m_strOperator == "NOT")
                    return !(bool)objEvaluator.ConvertTo(objValue, typeof(bool));

                // Negation is computed as 0 - value, so -5 gives decimal -5 unless the operand is
                // a double or a float.
                return objEvaluator.Calculate("-", 0m, objValue);
            }
        }

        private sealed class BinaryNode : Node
        {
            private readonly string m_strOperator;
            private readonly Node m_objLeft;
            private readonly Node m_objRight;

            public BinaryNode(string strOperator, Node objLeft, Node objRight)
            {
                m_strOperator = strOperator;
                m_objLeft = objLeft;
                m_objRight = objRight;
            }

            public override object Evaluate(ExpressionEvaluator objEvaluator, object objItem)
            {
                switch (m_strOperator)
                {
                    // AND and OR stop early, so the right side is not evaluated when the left side
                    // decides; null counts as false, so these always yield a bool, never null.
                    case "AND":
                        return IsTrue(objEvaluator, m_objLeft.Evaluate(objEvaluator, objItem)) && IsTrue(objEvaluator, m_objRight.Evaluate(objEvaluator, objItem));
                    case "OR":
                        return IsTrue(objEvaluator, m_objLeft.Evaluate(objEvaluator, objItem)) || IsTrue(objEvaluator, m_objRight.Evaluate(objEvaluator, objItem));
                }

                object objValue1 = m_objLeft.Evaluate(objEvaluator, objItem);
                object objValue2 = m_objRight.Evaluate(objEvaluator, objItem);

                switch (m_strOperator)
                {
                    case "=":
                        // Equality with NULL is true only when both sides are null; <> below is
                        // its exact opposite.
                        if (objValue1 == null || objValue2 == null)
                            return objValue1 == null && objValue2 == null;
                        return objEvaluator.Compare(objValue1, objValue2) == 0;
                    case "<>":
                        if (objValue1 == null || objValue2 == null)
                            return !(objValue1 == null && objValue2 == null);
                        return objEvaluator.Compare(objValue1, objValue2) != 0;
                    case "<":
                        // An ordering comparison or LIKE with a null side is false rather than
                        // null.
                        return objValue1 != null && objValue2 != null && objEvaluator.Compare(objValue1, objValue2) < 0;
                    case "<=":
                        return objValue1 != null && objValue2 != null && objEvaluator.Compare(objValue1, objValue2) <= 0;
                    case ">":
                        return objValue1 != null && objValue2 != null && objEvaluator.Compare(objValue1, objValue2) > 0;
                    case ">=":
                        return objValue1 != null && objValue2 != null && objEvaluator.Compare(objValue1, objValue2) >= 0;
                    case "LIKE":
                        return objValue1 != null && objValue2 != null && objEvaluator.IsLike(objValue1, objValue2);
                    default:
                        return objEvaluator.Calculate(m_strOperator, objValue1, objValue2);
                }
            }

            private static bool IsTrue(ExpressionEvaluator objEvaluator, object objValue)
            {
                return objValue != null && (bool)objEvaluator.ConvertTo(objValue, typeof(bool));
            }
        }

        private sealed class IsNullNode : Node
        {
            private readonly Node m_objOperand;
            private readonly bool m_bNegate;

            public IsNullNode(Node objOperand, bool bNegate)
            {
                m_objOperand = objOperand;
                m_bNegate = bNegate;
            }

            public override object Evaluate(ExpressionEvaluator objEvaluator, object objItem)
            {
                // The inequality flips the test when IS NOT NULL was written.
                return (m_objOperand.Evaluate(objEvaluator, objItem) == null) != m_bNegate;
            }
        }

        #endregion Nodes
        #region Parser

        /// <summary>
        /// Each Parse method handles one precedence level and calls the next tighter one. The
        /// position only moves forward except for one backtrack after NOT.
        /// </summary>
        private sealed class Parser
        {
            private readonly string m_strText;
            private int m_intPosition;

            public Parser(string strText)
            {
                m_strText = strText;
            }

            public Node Parse()
            {
                Node objNode = ParseOr();

                SkipBlanks();

                // The whole text must be used, so "A B" fails with an unexpected 'B'.
                if (m_intPosition < m_strText.Length)
                    throw Error("Unexpected '" + m_strText.Substring(m_intPosition) + "'");

                return objNode;
            }

            private Node ParseOr()
            {
                Node objNode = ParseAnd();

                // The loop builds left-nested nodes: a OR b OR c becomes (a OR b) OR c.
                while (TryKeyword("OR"))
                    objNode = new BinaryNode("OR", objNode, ParseAnd());

                return objNode;
            }

            private Node ParseAnd()
            {
                Node objNode = ParseNot();

                while (TryKeyword("AND"))
                    objNode = new BinaryNode("AND", objNode, ParseNot());

                return objNode;
            }

            private Node ParseNot()
            {
                // NOT recurses into itself, so NOT NOT x is allowed, and it binds looser than
                // comparisons: NOT A = 1 means NOT (A = 1).
                if (TryKeyword("NOT"))
                    return new UnaryNode("NOT", ParseNot());

                return ParseComparison();
            }

            private Node ParseComparison()
            {
                // Only one comparison is read, so 1 < 2 < 3 leaves "< 3" over and Parse rejects
                // it.
                Node objNode = ParseAdditive();

                if (TryKeyword("IS"))
                {
                    bool bNegate = TryKeyword("NOT");

                    if (!TryKeyword("NULL"))
                        throw Error("NULL expected after IS");

                    return new IsNullNode(objNode, bNegate);
                }

                int intStart = m_intPosition;

                if (TryKeyword("NOT"))
                {
                    if (TryKeyword("LIKE"))
                        return new UnaryNode("NOT", new BinaryNode("LIKE", objNode, ParseAdditive()));

                    // A NOT that does not start NOT LIKE is put back and left to the caller, where
                    // it makes the parse fail.
                    m_intPosition = intStart;
                    return objNode;
                }

                if (TryKeyword("LIKE"))
                    return new BinaryNode("LIKE", objNode, ParseAdditive());

                // Two-character operators come first so that <= is not read as < followed by =; !=
                // is stored as <>.
                foreach (string strOperator in new[] { "<>", "!=", "<=", ">=", "=", "<", ">" })
                {
                    if (TrySymbol(strOperator))
                        return new BinaryNode(strOperator == "!=" ? "<>" : strOperator, objNode, ParseAdditive());
                }

                return objNode;
            }

            private Node ParseAdditive()
            {
                Node objNode = ParseMultiplicative();

                // The loop keeps operators left-associative: 10 - 2 - 3 is (10 - 2) - 3, giving 5.
                while (true)
                {
                    if (TrySymbol("+"))
                        objNode = new BinaryNode("+", objNode, ParseMultiplicative());
                    else if (TrySymbol("-"))
                        objNode = new BinaryNode("-", objNode, ParseMultiplicative());
                    else
                        return objNode;
                }
            }

            private Node ParseMultiplicative()
            {
                Node objNode = ParseUnary();

                while (true)
                {
                    if (TrySymbol("*"))
                        objNode = new BinaryNode("*", objNode, ParseUnary());
                    else if (TrySymbol("/"))
                        objNode = new BinaryNode("/", objNode, ParseUnary());
                    else if (TrySymbol("%"))
                        objNode = new BinaryNode("%", objNode, ParseUnary());
                    else
                        return objNode;
                }
            }

            private Node ParseUnary()
            {
                // Number literals are never negative themselves, so -5 is a minus node over 5, and
                // --5 is allowed.
                if (TrySymbol("-"))
                    return new UnaryNode("-", ParseUnary());

                return ParsePrimary();
            }

            private Node ParsePrimary()
            {
                SkipBlanks();

                if (m_intPosition >= m_strText.Length)
                    throw Error("Unexpected end");

                char chr = m_strText[m_intPosition];

                if (chr == '(')
                {
                    m_intPosition++;
                    Node objNode = ParseOr();

                    if (!TrySymbol(")"))
                        throw Error("')' expected");

                    return objNode;
                }

                if (chr == '\'')
                    return new ValueNode(ReadString());

                // A leading point counts as a number only when a digit follows, so .5 is read as
                // 0.5.
                if (char.IsDigit(chr) || (chr == '.' && m_intPosition + 1 < m_strText.Length && char.IsDigit(m_strText[m_intPosition + 1])))
                    return new ValueNode(ReadNumber());

                if (chr == '@' || chr == '$')
                {
                    // The prefix is skipped, and the name after it may be bracketed, as in @[My
                    // Param].
                    m_intPosition++;
                    return new NameNode(chr, ReadName());
                }

                if (chr == '[' || char.IsLetter(chr) || chr == '_')
                {
                    int intStart = m_intPosition;
                    string strName = ReadName();

                    // A bracketed name is never a keyword, so [NULL] is a property named NULL.
                    if (m_strText[intStart] != '[')
                    {
                        switch (strName.ToUpperInvariant())
                        {
                            case "TRUE": return new ValueNode(true);
                            case "FALSE": return new ValueNode(false);
                            case "NULL": return new ValueNode(null);
                        }
                    }

                    return new NameNode(' ', strName);
                }

                throw Error("Unexpected '" + chr + "'");
            }

            private string ReadString()
            {
                StringBuilder objText = new StringBuilder();

                m_intPosition++;

                while (m_intPosition < m_strText.Length)
                {
                    char chr = m_strText[m_intPosition++];

                    if (chr == '\'')
                    {
                        // A doubled quote stands for one quote, so 'It''s' reads as It's.
                        if (m_intPosition < m_strText.Length && m_strText[m_intPosition] == '\'')
                        {
                            objText.Append('\'');
                            m_intPosition++;
                        }
                        else
                            return objText.ToString();
                    }
                    else
                        objText.Append(chr);
                }

                throw Error("Text not closed");
            }

            private object ReadNumber()
            {
                int intStart = m_intPosition;

                while (m_intPosition < m_strText.Length && (char.IsDigit(m_strText[m_intPosition]) || m_strText[m_intPosition] == '.'))
                    m_intPosition++;

                string strNumber = m_strText.Substring(intStart, m_intPosition - intStart);

                // Text without a point becomes an int when it fits; larger values such as
                // 3000000000 fall through to decimal.
                if (strNumber.IndexOf('.') < 0)
                {
                    int intValue;

                    if (int.TryParse(strNumber, NumberStyles.None, CultureInfo.InvariantCulture, out intValue))
                        return intValue;
                }

                // Text with several points, such as 1.2.3, makes decimal.Parse throw
                // FormatException.
                return decimal.Parse(strNumber, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            }

            private string ReadName()
            {
                if (m_intPosition < m_strText.Length && m_strText[m_intPosition] == '[')
                {
                    // A bracketed name runs to the first closing bracket and is kept as written,
                    // spaces included.
                    int intEnd = m_strText.IndexOf(']', m_intPosition);

                    if (intEnd < 0)
                        throw Error("']' expected");

                    string strBracketed = m_strText.Substring(m_intPosition + 1, intEnd - m_intPosition - 1);
                    m_intPosition = intEnd + 1;
                    return strBracketed;
                }

                int intStart = m_intPosition;

                while (m_intPosition < m_strText.Length && (char.IsLetterOrDigit(m_strText[m_intPosition]) || m_strText[m_intPosition] == '_'))
                    m_intPosition++;

                if (m_intPosition == intStart)
                    throw Error("Name expected");

                return m_strText.Substring(intStart, m_intPosition - intStart);
            }

            private void SkipBlanks()
            {
                while (m_intPosition < m_strText.Length && char.IsWhiteSpace(m_strText[m_intPosition]))
                    m_intPosition++;
            }

            private bool TrySymbol(string strSymbol)
            {
                SkipBlanks();

                // Symbols are not checked for word boundaries, which is why the callers try longer
                // symbols first.
                if (string.CompareOrdinal(m_strText, m_intPosition, strSymbol, 0, strSymbol.Length) == 0)
                {
                    m_intPosition += strSymbol.Length;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// A keyword matches only as a whole word, in any case.
            /// </summary>
            private bool TryKeyword(string strKeyword)
            {
                SkipBlanks();

                int intEnd = m_intPosition + strKeyword.Length;

                // The boundary test keeps ORDER from being read as OR and Android from being read
                // as AND.
                if (intEnd <= m_strText.Length
                    && string.Compare(m_strText, m_intPosition, strKeyword, 0, strKeyword.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (intEnd == m_strText.Length || !(char.IsLetterOrDigit(m_strText[intEnd]) || m_strText[intEnd] == '_')))
                {
                    m_intPosition = intEnd;
                    return true;
                }

                return false;
            }

            private Exception Error(string strMessage)
            {
                // The position reported is where parsing stopped when the error was raised.
                return new FormatException(strMessage + " at position " + m_intPosition + " of the expression '" + m_strText + "'!");
            }
        }

        #endregion Parser
    }
}
