/*
 * Event argument types: one reports undo or redo progress as a value within a minimum-maximum
 * range, the other carries the undo unit an engine event refers to.
 */
using System;
namespace Privivan.Undo
{
	public class UndoProgressEventArgs: EventArgs
	{
		#region Constructors
		/// <summary>
		/// Values are stored as given, with no check that Value lies between Minimum and Maximum.
		/// </summary>
		public UndoProgressEventArgs(EUndoRedoMode intMode, int intMinimum, int intMaximum, int intValue)
		{
			this.Mode = intMode;
			this.Minimum = intMinimum;
			this.Maximum = intMaximum;
			this.Value = intValue;
		}
		#endregion
		
		#region Properties
		public EUndoRedoMode Mode{get; private set;}
		public int Minimum{get; private set;}
		public int Maximum{get; private set;}
		public int Value{get; private set;}
		#endregion
	}
	public class UndoUnitEventArgs: EventArgs
	{
		#region Constructors
		public UndoUnitEventArgs(UndoUnit objUndoUnit)
		{
			this.UndoUnit = objUndoUnit;
		}
		#endregion
		
		#region Properties
		public UndoUnit UndoUnit{get; private set;}
		#endregion
	}
}
