using System;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Tells the XML serialization of UI objects how the items of a list are read back. A list
	/// without it gets its items by value (<see cref="XmlListObject.DeserializeListItems"/>).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
	public sealed class UISerializableListAttribute : Attribute
	{
		private readonly EUISerializationAssignment m_intItemAssignment;

		public UISerializableListAttribute(EUISerializationAssignment intItemAssignment)
		{
			m_intItemAssignment = intItemAssignment;
		}

		/// <summary>
		/// Gets how the items of the list are read back.
		/// </summary>
		public EUISerializationAssignment ItemAssignment
		{
			get { return m_intItemAssignment; }
		}
	}
}
