using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A reference to an entity table or property by its id; two references with equal ids are equal.
	/// </summary>
	[Serializable]
	public sealed class ReferenceById : Reference
	{
		private readonly object m_objId;

		public ReferenceById(object objId)
		{
			m_objId = objId;
		}

		public object Id
		{
			get { return m_objId; }
		}

		public override bool Equals(object objOther)
		{
			ReferenceById objReference = objOther as ReferenceById;

			return (objReference != null) && Object.Equals(m_objId, objReference.m_objId);
		}

		public override int GetHashCode()
		{
			return (m_objId != null) ? m_objId.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return "Id: " + Convert.ToString(m_objId, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
