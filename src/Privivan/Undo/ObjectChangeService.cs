/*
 * Declares undo engine recording flags in Privivan.Undo and, in Privivan.Ui, the (sender, args)
 * event delegates behind the events of IObjectChangeService and IUIObject.
 */
using System;
using System.Windows.Forms;


namespace Privivan.Undo
{
	#region Enums

	/// <summary>
	/// Byte-backed flags whose values combine, so Transaction | Outer is 0x3.
	/// </summary>
	[Flags]
	public enum EUndoEngineRecordingOptions : byte
	{
		None = 0,
		Transaction = 0x1,
		Outer = 0x2,
		/// <summary>
		/// ComponentEvent is 0x6, so setting it also sets Outer, and a test for Outer is true for
		/// it too.
		/// </summary>
		ComponentEvent = 0x4 | Outer
	}
	#endregion
}

namespace Privivan.Ui
{
	#region Delegates

	/// <summary>
	/// The unprefixed change pair types the ObjectChanging and ObjectChanged events of
	/// IObjectChangeService.
	/// </summary>
	public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);

	public delegate void ObjectChangingEventHandler(object sender, ObjectChangingEventArgs e);

	public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

	public delegate void UICommandEventHandler(object sender, UICommandEventArgs e);

	public delegate void UICommandExecutedEventHandler(object sender, UICommandExecutedEventArgs e);

	public delegate void UICommandExecutingEventHandler(object sender, UICommandExecutingEventArgs e);

	public delegate void UIObjectAddedEventHandler(object sender, UIObjectAddedEventArgs e);

	public delegate void UIObjectAddingEventHandler(object sender, UIObjectAddingEventArgs e);

	/// <summary>
	/// The UI-prefixed change pair types the UIPropertyChanging and UIPropertyChanged events of
	/// IUIObject.
	/// </summary>
	public delegate void UIObjectChangedEventHandler(object sender, UIObjectChangedEventArgs e);

	public delegate void UIObjectChangingEventHandler(object sender, UIObjectChangingEventArgs e);

	public delegate void UIObjectEndEditEventHandler(object sender, UIObjectEndEditEventArgs e);

	public delegate void UIObjectEventHandler(object sender, UIObjectEventArgs e);

	public delegate void UIObjectMovedEventHandler(object sender, UIObjectMovedEventArgs e);

	public delegate void UIObjectMovingEventHandler(object sender, UIObjectMovingEventArgs e);

	public delegate void UIObjectRemovedEventHandler(object sender, UIObjectRemovedEventArgs e);

	public delegate void UIObjectRemovingEventHandler(object sender, UIObjectRemovingEventArgs e);

	public delegate void UIObjectRenameEventHandler(object sender, UIObjectRenameEventArgs e);

	#endregion
}
