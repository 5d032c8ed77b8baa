using System;
using System.ComponentModel;


namespace Privivan.Undo
{
	#region Enums

	public enum EAddRemoveUndoOperation : byte
	{
		None,
		Add,
		Remove
	}

	/// <summary>
	/// There is one value per event of IObjectChangeService, plus Rename, which that service has no
	/// event for. None is the zero default.
	/// </summary>
	[Serializable]
	public enum EObjectChangeEvent : byte
	{
		None,
		Adding,
		Added,
		EndEdit,
		Changing,
		Changed,
		Removing,
		Removed,
		Moving,
		Moved,
		CommandExecuting,
		CommandExecuted,
		Rename
	}

	/// <summary>
	/// Describes whether an undo state query applies to an object or to a member.
	/// </summary>
	[Serializable]
	public enum EQueryObjectUndoStateOptions : byte
	{
		Object,
		Member
	}

	/// <summary>
	/// Describes state of the UndoController
	/// </summary>
	[Serializable]
	public enum EUndoControllerChanges : byte
	{
		/// <summary>
		/// Unlike EUndoSavedState, this has a None value distinct from both Saved and Unsaved.
		/// </summary>
		None,
		Saved,
		Unsaved
	}

	[Serializable]
	[DefaultValue(EUndoControllerContextLockMode.None)]
	public enum EUndoControllerContextLockMode : byte
	{
		None = 0,
		All
	}

	/// <summary>
	/// Describes a state of object after unredoable event was reported to the UndoEngine
	/// </summary>
	[Serializable]
	public enum EUndoEventState : byte
	{
		/// <summary>
		/// The object or member was recreated by the undo
		/// </summary>
		Undo,
		/// <summary>
		/// The object or member was recreated by the redo
		/// </summary>
		Redo
	}

	[Serializable]
	public enum EUndoRedoMode : byte
	{
		/// <summary>
		/// None is the zero value, so default(EUndoRedoMode) is neither Undo nor Redo.
		/// </summary>
		None,
		Undo,
		Redo
	}

	[Serializable]
	public enum EUndoSavedState : byte
	{
		/// <summary>
		/// Unsaved is zero, so a default value reads as Unsaved.
		/// </summary>
		Unsaved,
		Saved
	}

	#endregion

	#region Delegates

	public delegate void UndoProgressEventHandler(object sender, UndoProgressEventArgs e);

	public delegate void UndoUnitEventHandler(object sender, UndoUnitEventArgs e);

	#endregion

	#region Interfaces

	public interface ISerializationStore : IDisposable
	{
		void Release();

		bool IsReleased { get; }
	}

	public interface IUndoProgressConsumer
	{
		#region Methods

		/// <summary>
		/// Occurs when Undo begins a new progress.
		/// </summary>
		void OnBeginUndoProgress(UndoProgressEventArgs e);

		/// <summary>
		/// Occurs when Undo end a progress.
		/// </summary>
		void OnEndUndoProgress(UndoProgressEventArgs e);

		/// <summary>
		/// Occurs when Undo makes a certain progress.
		/// </summary>
		void OnUndoProgress(UndoProgressEventArgs e);

		#endregion
	}
	#endregion
}
