/*
 * Byte-sized enumerations for entity initialization, relation update/delete and copy policies,
 * table scan and proxy modes, constraint and property kinds, and permissions; three of them are
 * bit flags meant to be combined with bitwise OR.
 */
using System;

namespace Privivan.Ui.EntityModel
{
	[Serializable, Flags]
	public enum EEntityInitializeOptions : byte
	{
		None = 0,
		/// <summary>
		/// Server has the same value 0 as None, so the two compare equal.
		/// </summary>
		Server = 0,
		/// <summary>
		/// Client is 3, which is Properties (1) OR UserAddedItem (2), so a Client value tests true
		/// for both flags.
		/// </summary>
		Client = 1 << 0 | 1 << 1,
		Properties = 1 << 0,
		UserAddedItem = 1 << 1,
	}

	[Serializable]
	public enum EEntityRelationUpdateDeletePolicy : byte
	{
		None = 0,
		Cascade = 1,
		SetNull = 2,
		SetDefault = 3,
	}

	[Serializable]
	public enum EEntityRelationCopyPolicy : byte
	{
		None = 0,
		Reference = 1,
		New = 2,
	}

	[Serializable]
	public enum EEntityTableScanMode : byte
	{
		Full = 0,
		Index = 1,
	}

	[Serializable]
	public enum EEntityTableProxyMode : byte
	{
		None,
		Proxy,
		Unknown,
	}

	[Serializable]
	public enum EntityConstraintType : byte
	{
		None,
		OneToOne,
		OneToMany,
	}

	[Serializable]
	public enum EEntityPropertyType : byte
	{
		None,
		Normal,
		System,
		PrimaryKey,
		Image,
		File,
		OneToOneRelation,
		OneToManyRelation,
	}

	[Serializable, Flags]
	public enum EEntityPropertyPermission : byte
	{
		None = 0,
		Select = 1 << 0,
		Update = 1 << 1,
		Insert = 1 << 2,
	}

	[Serializable, Flags]
	public enum EEntityPermission : byte
	{
		None = 0,
		Select = 1 << 0,
		Update = 1 << 1,
		Insert = 1 << 2,
		Delete = 1 << 3,
		/// <summary>
		/// All is 15, which is Select 1 | Update 2 | Insert 4 | Delete 8.
		/// </summary>
		All = Select | Update | Insert | Delete,
	}
}
