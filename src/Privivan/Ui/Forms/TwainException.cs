/*
 * Exception whose Message is built on demand. It starts with a header line, then the return code,
 * then the condition code only when the return code is Failure, and ends with the text given to
 * the constructor. The message-only constructor leaves both codes at their enum defaults.
 */
using System;

using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
    public class TwainException : Exception
    {
        private TW_ReturnCode m_intErrorCode;
        private TW_ConditionCode m_intConditionCode;

        public TwainException(string strMessage)
            : base(strMessage)
        {
            // Nothing to do.
        }

        internal TwainException(string strMessage,
            TW_ReturnCode intErrorCode,
            TW_ConditionCode intConditionCode)
            : base(strMessage)
        {
            m_intErrorCode = intErrorCode;
            m_intConditionCode = intConditionCode;
        }

        public override string Message
        {
            get
            {
                return this.GetMessage();
            }
        }

        private string GetMessage()
        {
            // The enum values are concatenated using their ToString form, so a defined member
            // appears by name and an undefined one as its number.
            string strMessage = "TWAIN Error\nReturn Code: '" +
                m_intErrorCode + "'\n";

            if (m_intErrorCode == TW_ReturnCode.Failure)
            {
                strMessage += "Condition Code: '" +
                    m_intConditionCode + "'\n";
            }

            // base.Message is the constructor's text, since this override does not call itself.
            strMessage += base.Message;

            return strMessage;
        }
    }
}
