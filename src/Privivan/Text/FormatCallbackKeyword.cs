/*
 * A dynamic format keyword whose value is produced each time GetValueCore runs, by invoking the
 * stored delegate with no arguments.
 */
using System;

namespace Privivan.Text
{
	public class FormatCallbackKeyword : FormatDynamicKeyword
	{
		private readonly Delegate	m_objCallback;

		public FormatCallbackKeyword(string strName, Type objKeywordType, 
			EFormatKeywordOptions intOptions, 
			Delegate objCallback) :
			base(strName, objKeywordType, intOptions)
		{
			m_objCallback = objCallback;
		}

		protected override object GetValueCore()
		{
			return m_objCallback.DynamicInvoke();
		}
	}
}
