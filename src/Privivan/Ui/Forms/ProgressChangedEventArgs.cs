using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Arguments for a event.
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
		#region Construction

		/// <summary>
		/// Holds the state object itself, so Minimum, Maximum, Value and Description read its
		/// current values, not a snapshot.
		/// </summary>
		public ProgressChangedEventArgs(IProgressState objProgressState, EProgressStateChangedOptions intChanged)
		{
			this.Changed = intChanged;
			this.ProgressState = objProgressState;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the changed flags.
		/// </summary>
		public EProgressStateChangedOptions Changed { get; private set; }
		/// <summary>
		/// Gets the progress state object.
		/// </summary>
		public IProgressState ProgressState { get; private set; }
		/// <summary>
		/// Gets the minimum value of the progress state.
		/// </summary>
		public int Minimum { get { return ProgressState.Minimum; } }
		/// <summary>
		/// Gets the maximum value of the progress state.
		/// </summary>
		public int Maximum { get { return ProgressState.Maximum; } }
		/// <summary>
		/// Gets the value of the progress state.
		/// </summary>
		public int Value { get { return ProgressState.Value; } }
		/// <summary>
		/// Gets the description of the progress state.
		/// </summary>
		public string Description { get { return ProgressState.Description; } }

		#endregion
	}
}
