using System;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Specifies the type of connection established
	/// when the user drags from a source point over an
	/// existing shape.
	/// </summary>
	[Serializable]
	public enum EConnectionMode : byte
	{
		/// <summary>
		/// Nothing.
		/// </summary>
		None = 0,

		/// <summary>
		/// User.
		/// </summary>
		User
	}

	/// <summary>
	/// EConnectionPointDirection.
	/// </summary>
	[Flags]
	[Serializable]
	public enum EConnectionPointDirection : byte
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Out.
		/// </summary>
		Out = 1,

		/// <summary>
		/// In.
		/// </summary>
		In = 2,

		/// <summary>
		/// Any.
		/// </summary>
		Any = In | Out
	}
	
	/// <summary>
	/// EConnectionPointType.
	/// </summary>
	[Serializable]
	public enum EConnectionPointType : byte
	{
		/// <summary>
		/// Source.
		/// </summary>
		Source = 0,

		/// <summary>
		/// Sink.
		/// </summary>
		Sink
	}
	
	/// <summary>
	/// EConnectonPointMode.
	/// </summary>
	[Serializable]
	public enum EConnectonPointMode : byte
	{
		/// <summary>
		/// Paint.
		/// </summary>
		Paint = 0,

		/// <summary>
		/// All.
		/// </summary>
		All
	}
}
