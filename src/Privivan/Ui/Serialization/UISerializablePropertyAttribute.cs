using System;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Tells the XML serialization of UI objects (<see cref="XmlUIObjectDocument"/>) whether and how a
	/// property is written and read back.
	/// <para>
	/// A property without the attribute gets <see cref="Default"/>, which is
	/// <see cref="EUISerializationVisibility.Visible"/>, as does the attribute without arguments: like
	/// the designer's serialization, every property is written unless it is marked otherwise, holds
	/// its default value or its ShouldSerialize method says no.
	/// </para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class UISerializablePropertyAttribute : Attribute
	{
		#region Fields

		/// <summary>
		/// The attribute that the property descriptors return for a property without the attribute.
		/// </summary>
		public static readonly UISerializablePropertyAttribute Default = new UISerializablePropertyAttribute();

		private readonly EUISerializationVisibility m_intVisibility;
		private readonly EUISerializationAssignment m_intAssignment = EUISerializationAssignment.ByReference;

		#endregion

		#region Construction

		/// <summary>
		/// Marks the property to be written and set again on reading.
		/// </summary>
		public UISerializablePropertyAttribute()
			: this(EUISerializationVisibility.Visible)
		{
		}

		public UISerializablePropertyAttribute(EUISerializationVisibility intVisibility)
		{
			m_intVisibility = intVisibility;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets how the property is serialized: Hidden is left out, Visible is written and set again,
		/// Content writes the properties of the value into the value the property already holds,
		/// Id is written as the id of the object and never set again.
		/// </summary>
		public EUISerializationVisibility Visibility
		{
			get { return m_intVisibility; }
		}

		/// <summary>
		/// Gets how an object stored in the property is read back: by reference (an object
		/// of the same repository in the same process is taken again) or by value (always a new one).
		/// </summary>
		public EUISerializationAssignment Assignment
		{
			get { return m_intAssignment; }
		}

		#endregion

		#region Attribute

		public override bool Equals(object objOther)
		{
			UISerializablePropertyAttribute objAttribute = objOther as UISerializablePropertyAttribute;

			return objAttribute != null && objAttribute.m_intVisibility == m_intVisibility && objAttribute.m_intAssignment == m_intAssignment;
		}

		public override int GetHashCode()
		{
			return ((int)m_intVisibility << 8) | (int)m_intAssignment;
		}

		public override bool IsDefaultAttribute()
		{
			return this.Equals(Default);
		}

		#endregion
	}
}
