using System;
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

using Privivan.Text;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// A '&lt;Data&gt;' tag.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Data", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelData : XssExcelObject
    {
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorNullString = "#NULL!";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorDivideByZeroString = "#DIV/0!";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorInvalidValueString = "#VALUE!";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorInvalidReferenceString = "#REF!";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorInvalidNameString = "#NAME?";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorInvalidNumberString = "#NUM!";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorNotANumberString = "#N/A";
        /// <summary>
        /// Used for Excel 2003
        /// </summary>
        public const string ErrorCircularReferenceString = "#CIRC!";

        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelData()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets or sets the type of the raw value.
        /// </summary>
        /// <value>
        /// The type of the raw value.
        /// </value>
        [XmlAttribute(AttributeName = "Type", Form = XmlSchemaForm.Qualified)]
        public EXssExcelValueType RawValueType { get; set; }
        /// <summary>
        /// Gets or sets the value of the raw.
        /// </summary>
        /// <value>
        /// The value of the raw.
        /// </value>
        [XmlText]
        public string RawValue { get; set; }

        /// <summary>
        /// Gets the 'xmlns' attribute.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        [XmlAttribute(AttributeName = "xmlns")]
        public string Namespace { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [XmlIgnore]
        public object Value
        {
            // Reading this property can throw: Number, DateTime and Boolean text that does not
            // parse, every Error cell, and any RawValueType outside the five handled ones all raise
            // exceptions rather than returning a value.
            get
            {
                string strValue = RawValue;

                // The result's runtime type follows RawValueType: Double for Number, DateTime or
                // null for DateTime, Boolean for Boolean, String (possibly null) for String;
                // ValueType reports the same mapping.
                switch (RawValueType)
                {
                    case EXssExcelValueType.Number:
                        {
                            // An empty or whitespace-only Number cell is read as 0 rather than
                            // failing, so a blank cell and a literal zero cannot be told apart
                            // here.
                            if (!string.IsNullOrWhiteSpace(strValue))
                            {
                                strValue = StringUtility.Trim(strValue);

                                Double dblValue = 0;
                                // Invariant culture fixes the decimal separator as '.', so "1.5"
                                // parses as 1.5 on any machine; NumberStyles.Any also accepts
                                // thousands separators, currency symbols and parentheses for
                                // negatives.
                                if (Double.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dblValue))
                                {
                                    return dblValue;
                                }
                                else
                                {
                                    // Text that is not a number is an error, not a silent 0.
                                    throw new ApplicationException(string.Format("Unable to parse the string '{0}' to a number!", strValue));
                                }
                            }
                            else
                            {
                                return 0d;
                            }
                        }

                    case EXssExcelValueType.DateTime:
                        {
                            // Unlike Number, a blank DateTime cell yields null, so callers must
                            // handle a null result for this type.
                            if (!string.IsNullOrWhiteSpace(strValue))
                            {
                                strValue = StringUtility.Trim(strValue);

                                DateTime dtmValue = DateTime.MinValue;
                                // AssumeLocal treats text without an offset, such as
                                // "2001-02-03T00:00:00", as local time, so the result has
                                // DateTimeKind.Local.
                                if (DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dtmValue))
                                {
                                    return dtmValue;
                                }
                                else
                                {
                                    throw new ApplicationException(string.Format("Unable to parse the string '{0}' to a DateTime!", strValue));
                                }
                            }
                            else
                            {
                                // Null is the only non-exception result here that does not match
                                // ValueType.
                                return null;
                            }
                        }

                    case EXssExcelValueType.Boolean:
                        {
                            // The format writes a Boolean as 1 or 0; like Number, a blank cell
                            // reads as false.
                            if (!string.IsNullOrWhiteSpace(strValue))
                            {
                                strValue = StringUtility.Trim(strValue);

                                if (strValue == "1")
                                {
                                    return true;
                                }
                                else if (strValue == "0")
                                {
                                    return false;
                                }
                                else
                                {
                                    throw new ApplicationException(string.Format("Unable to parse the string '{0}' to a Boolean!", strValue));
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }

                    case EXssExcelValueType.String:
                        {
                            // Returned as stored, without trimming; may be null when the element
                            // has no text.
                            return strValue;
                        }

                    case EXssExcelValueType.Error:
                        {
                            // Error cells never yield a value; the mapped exception is thrown so a
                            // read cannot mistake an error for data. Check IsError first to avoid
                            // this.
                            throw CreateExceptionInstance();
                        }

                    default:
                        throw new ApplicationException("Unsupported value type!");
                }
            }
        }
        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        [XmlIgnore]
        public Type ValueType
        {
            // Unlike Value, this never parses RawValue, so it does not throw for bad text; it
            // throws only for an unhandled RawValueType.
            get
            {
                switch (RawValueType)
                {
                    case EXssExcelValueType.Number:
                        {
                            return typeof(Double);
                        }

                    case EXssExcelValueType.DateTime:
                        {
                            return typeof(DateTime);
                        }

                    case EXssExcelValueType.Boolean:
                        {
                            return typeof(Boolean);
                        }

                    case EXssExcelValueType.String:
                        {
                            return typeof(String);
                        }

                    case EXssExcelValueType.Error:
                        {
                            // Matches the exception thrown by Value for Error cells, not a value
                            // that can be returned.
                            return typeof(Exception);
                        }

                    default:
                        throw new ApplicationException("Unsupported value type!");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is error.
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool IsError
        {
            get { return RawValueType == EXssExcelValueType.Error; }
        }

        /// <summary>
        /// Creates the exception instance.
        /// </summary>
        /// <returns>
        /// </returns>
        public Exception CreateExceptionInstance()
        {
            // Only valid on Error cells; calling it on any other type throws instead of returning
            // null.
            if (!IsError)
            {
                throw new ApplicationException("Is not error!");
            }

            string strValue = RawValue;
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // Trimming lets padded text such as " #DIV/0! " still match a known error code.
                strValue = StringUtility.Trim(strValue);

                // The comparison is exact and case-sensitive, so "#div/0!" falls through to the
                // unknown-error exception.
                switch (strValue)
                {
                    case ErrorNullString:
                        // Only #NULL! and #DIV/0! map to specific framework exception types; the
                        // others become an ApplicationException whose message is the error code
                        // itself.
                        return new NullReferenceException();

                    case ErrorDivideByZeroString:
                        return new DivideByZeroException();

                    case ErrorInvalidValueString:
                        return new ApplicationException(ErrorInvalidValueString);

                    case ErrorInvalidReferenceString:
                        return new ApplicationException(ErrorInvalidReferenceString);

                    case ErrorInvalidNameString:
                        return new ApplicationException(ErrorInvalidNameString);

                    case ErrorInvalidNumberString:
                        return new ApplicationException(ErrorInvalidNumberString);

                    case ErrorNotANumberString:
                        return new ApplicationException(ErrorNotANumberString);

                    case ErrorCircularReferenceString:
                        return new ApplicationException(ErrorCircularReferenceString);

                    default:
                        {
                            break;
                        }
                }
            }

            // Reached for blank text and for any code not listed above; the message shows the
            // trimmed text.
            throw new ApplicationException(string.Format("Unknown error type: '{0}'!", strValue));
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="XssExcelData"/> is ticked.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if ticked; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute(AttributeName = "Ticked", Namespace = XssExcelWorkbook.ExcelNamespace)]
        public bool Ticked { get; set; }
    }
}
