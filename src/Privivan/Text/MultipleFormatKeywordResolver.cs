/*
 * Combines several keyword resolvers behind one. Its own Lookup is checked first, then each
 * wrapped resolver in constructor order, and the first match wins. GetKeywords lists keywords in
 * that same order, so a name defined by several resolvers appears more than once.
 */
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Text
{
	public class MultipleFormatKeywordResolver : FormatKeywordResolver
	{
		private FormatKeywordResolver[] m_arrResolvers;

		public MultipleFormatKeywordResolver(
			params FormatKeywordResolver[] arrResolvers)
		{
			m_arrResolvers = ArrayUtility.Clone(arrResolvers);
		}

		public override IEnumerable<FormatKeyword> GetKeywords()
		{
			foreach (FormatKeyword objFormatKeyword in Lookup.Values)
			{
				yield return objFormatKeyword;
			}
			for (int i = 0; i < m_arrResolvers.Length; i++)
			{
				var objResolver = m_arrResolvers[i];
				foreach (FormatKeyword objFormatKeyword in
					objResolver.GetKeywords())
				{
					yield return objFormatKeyword;
				}
			}
		}

		public override bool TryResolve(string strKeywordName, 
			out FormatKeyword objKeyword)
		{
			objKeyword = null;
			if (base.TryResolve(strKeywordName, out objKeyword))
			{
				return true;
			}
			for (int i = 0; i < m_arrResolvers.Length; i++)
			{
				if (m_arrResolvers[i].TryResolve(
					strKeywordName, out objKeyword))
				{
					return true;
				}
			}
			return false;
		}
	}
}
