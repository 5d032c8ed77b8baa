/*
 * Extends a globalized string so its value is either plain localized text, an expression marked by
 * a leading '=', or a script. SetValueCore switches between text and expression mode by inspecting
 * each incoming value, GetValueCore reports an expression back with its '=' prefix, and Eval
 * dispatches by mode to the localized value or to the overridable EvaluateExpression and
 * EvaluateScript hooks. The three Id properties and Script only store what is assigned; nothing
 * shown here reads them.
 */
using System;
using Privivan.Text;

namespace Privivan.Globalization
{
    [Serializable]
    public class GlobalizedExpression : GlobalizedString
    {
        private static readonly string SERIALIZE_NAME = typeof (GlobalizedExpression).Name;

        string m_strExpression;
        string m_strScript;
        /// <summary>
        /// New instances start in text mode.
        /// </summary>
        EValueType m_intEvalType = EValueType.Text;
        object m_objExpressionId;
        object m_objScriptId;
        object m_objEvalTypeId;

        public GlobalizedExpression()
        {
        }

        public string Expression {
            get { return m_strExpression; }
            set
            {
                // Assigning the value already held skips normalization.
                if (value != m_strExpression) {
                    m_strExpression = value;
                    // Input starting with '=' is normalized by stripping the leading '=' and
                    // whitespace characters, e.g. "== a+b" becomes "a+b"; input of only '=' and
                    // whitespace becomes null, and other input is stored as given.
                    if (!string.IsNullOrEmpty(m_strExpression) && m_strExpression.TrimStart().StartsWith("=")) {
                        string strTrimmed = StringUtility.Trim(m_strExpression);
                        // A lone "=" clears the expression to null.
                        if (m_strExpression.Length > 1) {
                            int intIndex = 1;
                            while (intIndex < strTrimmed.Length) {
                                char chValue = strTrimmed[intIndex];
                                if (chValue != '=' && !char.IsWhiteSpace(chValue)) {
                                    break;
                                }
                                intIndex++;
                            }

                            if (intIndex < strTrimmed.Length) {
                                m_strExpression = strTrimmed.Substring(intIndex).TrimStart();
                            } else {
                                m_strExpression = null;
                            }
                        } else {
                            m_strExpression = null;
                        }
                    }
                }
            }
        }

        public object ExpressionId {
            get { return m_objExpressionId; }
            set
            {
                m_objExpressionId = value;
            }
        }

        public object ScriptId {
            get { return m_objScriptId; }
            set {
                m_objScriptId = value;
            }
        }

        public object EvalTypeId {
            get { return m_objEvalTypeId; }
            set {
                m_objEvalTypeId = value;
            }
        }

        public string Script {
            get { return m_strScript; }
            set {
                m_strScript = value;
            }
        }

        public EValueType EvalType {
            get { return m_intEvalType; }
            set
            {
                m_intEvalType = value;
            }
        }

        protected override void SetValueCore(ELocale intLocale, EGlobalizedStringSetValueOptions intOptions, string strValue)
        {
            switch (m_intEvalType) {
                case EValueType.Text:
                    // In text mode, a value beginning with '=' switches to expression mode and
                    // goes to the Expression setter instead of the base, e.g. "=a+b" stores the
                    // expression "a+b".
                    if (strValue != null && strValue.TrimStart().StartsWith("=")) {
                        this.EvalType = EValueType.Expression;
                        this.Expression = StringUtility.Trim(strValue);
                    } else {
                        base.SetValueCore(intLocale, intOptions, strValue);
                    }
                    break;
                case EValueType.Expression:
                    // In expression mode, non-blank text without a leading '=' switches back to
                    // text; null, blank or '='-prefixed input stays an expression and replaces it
                    // through the setter.
                    if (strValue != null && !StringUtility.Trim(strValue).Equals("") && !strValue.TrimStart().StartsWith("=")) {
                        this.EvalType = EValueType.Text;
                        base.SetValueCore(intLocale, intOptions, strValue);
                    } else {
                        this.Expression = strValue;
                    }
                    break;
                case EValueType.Script:
                    // Script mode ignores values set through this path.
                    break;
                default:
                    throw new System.ApplicationException("Unknown strValue type!");
            }
        }

        protected override string GetValueCore(ELocale intCurrentLocale, ELocale intNeutralLocale, EGlobalizedStringGetValueOptions intOptions)
        {
            switch (m_intEvalType) {
                case EValueType.Text:
                    return base.GetValueCore(intCurrentLocale, intNeutralLocale, intOptions);
                case EValueType.Expression:
                    if (string.IsNullOrEmpty(m_strExpression)) {
                        // An empty expression still reads with the '=' marker, so it is shown as
                        // an expression rather than as empty text.
                        return @"=""""";
                    } else {
                        // Re-adds the '=' the setter removed, e.g. the expression "a+b" reads as
                        // "=a+b".
                        return "=" + m_strExpression;
                    }
                case EValueType.Script:
                    return @"[Script]";
                default:
                    throw new System.ApplicationException("Unknown value type!");
            }
        }

        /// <summary>
        /// Text mode returns the localized value from the culture manager; the other modes call
        /// hooks whose base versions return fixed placeholder strings.
        /// </summary>
        public object Eval(ICultureManager objCultureManager)
        {
            switch (m_intEvalType) {
                case EValueType.Text:
                    return GetValue(objCultureManager);
                case EValueType.Expression:
                    return EvaluateExpression();
                case EValueType.Script:
                    return EvaluateScript();
                default:
                    throw new System.ApplicationException("Invalid strValue type!");
            }
        }

        /// <summary>
        /// Override to evaluate the stored expression; the base returns a marker string.
        /// </summary>
        protected virtual object EvaluateExpression()
        {
            return "(expression)";
        }

        protected virtual object EvaluateScript()
        {
            return "(script)";
        }
    }
}
