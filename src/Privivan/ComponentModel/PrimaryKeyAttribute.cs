/*
 * Attribute marking a property as a primary key or not.
 */
using System;

namespace Privivan.ComponentModel
{
	[Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class PrimaryKeyAttribute : Attribute
	{
		/// <summary>
		/// Shared instance holding false. IsDefaultAttribute compares by reference, so a separately
		/// built PrimaryKeyAttribute(false) does not count as the default.
		/// </summary>
		public static readonly PrimaryKeyAttribute Default = new PrimaryKeyAttribute(false);

		public PrimaryKeyAttribute(bool bIsPrimaryKey)
		{
			this.IsPrimaryKey = bIsPrimaryKey;
		}

		public bool IsPrimaryKey
		{
			get; private set;
		}
		
		public override bool IsDefaultAttribute()
		{
			return object.ReferenceEquals(this, PrimaryKeyAttribute.Default);
		}
	}
}
