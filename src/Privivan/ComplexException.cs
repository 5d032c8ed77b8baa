/*
 * Wraps several exceptions into one, keeping them in a list created on first use and building from
 * their messages a numbered message with one line per error.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Privivan
{
	public class ComplexException : Exception
	{
		private ExceptionCollection m_objExceptions;
        private string m_strMessage;

		public ComplexException(IEnumerable<Exception> objExceptions)
		{
			if (objExceptions == null)
			{
				throw new ArgumentNullException("objExceptions");
			}

			this.Exceptions.AddRange(objExceptions);
		}

		public ExceptionCollection Exceptions
		{
			get
			{
				if (m_objExceptions == null)
				{
					m_objExceptions = new ExceptionCollection();
				}

				return m_objExceptions;
			}
		}

		/// <summary>
		/// The message for the user.
		/// </summary>
		public override string Message
		{
			get
			{
				if (string.IsNullOrEmpty(m_strMessage))
				{
					if (this.Exceptions.Count > 0)
					{
                        StringBuilder objMessages = new StringBuilder();

						for (Int32 intIdx = 0; intIdx < this.Exceptions.Count; intIdx++)
						{
							Exception objException = this.Exceptions[intIdx];

							objMessages.AppendFormat("[{0}] {1}\r\n", intIdx + 1, objException.Message);
						}

                        // With two inner errors the message becomes "[1] first\r\n[2] second\r\n".
                        // It is cached in m_strMessage, so exceptions added to Exceptions after
                        // the first read do not change it.
                        m_strMessage = objMessages.ToString();
					}
					else
					{
						// With no inner exceptions the base message is returned and nothing is
						// cached, so a later read after adding exceptions still builds the list.
						return base.Message;
					}
				}

                return m_strMessage;
			}
		}
	}
}
