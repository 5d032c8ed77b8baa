using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A reference to an entity table or property by its name; names are matched ignoring case, as
	/// the model's collections match them.
	/// </summary>
	[Serializable]
	public sealed class ReferenceByName : Reference
	{
		private readonly string m_strName;

		public ReferenceByName(string strName)
		{
			m_strName = strName;
		}

		public string Name
		{
			get { return m_strName; }
		}

		public override bool Equals(object objOther)
		{
			ReferenceByName objReference = objOther as ReferenceByName;

			return (objReference != null) && String.Equals(m_strName, objReference.m_strName, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return (m_strName != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(m_strName) : 0;
		}

		public override string ToString()
		{
			return "Name: " + m_strName;
		}
	}
}
