using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Helper methods for the <c>IProgressState</c> interface.
	/// </summary>
	public static class ProgressStateUtility
	{
		/// <summary>
		/// Updates all specified properties and raises an update event.
		/// </summary>
		public static void RaiseProgressUpdate(this IProgressState objProgressState, int intMinimum, int intMaximum, int intValue, string strDescription)
		{
			// All four properties are written before Update, so a listener sees one consistent set
			// of values.
			objProgressState.Minimum = intMinimum;
			objProgressState.Maximum = intMaximum;
			objProgressState.Value = intValue;
			objProgressState.Description = strDescription;
			objProgressState.Update();
		}

		/// <summary>
		/// Update the specified components with the state's values.
		/// </summary>
		/// <param name="intChanged">
		/// Flags defining what changed.
		/// </param>
		/// <param name="objProgressBar">
		/// Maximum and value of this component will be updated.
		/// </param>
		public static void ApplyTo(this IProgressState objProgressState, EProgressStateChangedOptions intChanged, ProgressBar objProgressBar)
		{
			// Only the parts flagged in intChanged are applied, each only when different, to avoid
			// needless repaints.
			objProgressBar.SuspendLayout();
			try
			{
				// Minimum is applied before Maximum and Value, so a widened range is in place
				// before Value is set.
				if ((intChanged & EProgressStateChangedOptions.Minimum) == EProgressStateChangedOptions.Minimum)
				{
					if (objProgressBar.Minimum != objProgressState.Minimum)
					{
						objProgressBar.Minimum = objProgressState.Minimum;
					}
				}
				if ((intChanged & EProgressStateChangedOptions.Maximum) == EProgressStateChangedOptions.Maximum)
				{
					if (objProgressBar.Maximum != objProgressState.Maximum)
					{
						objProgressBar.Maximum = objProgressState.Maximum;
					}
				}
				if ((intChanged & EProgressStateChangedOptions.Value) == EProgressStateChangedOptions.Value)
				{
					if (objProgressBar.Value != objProgressState.Value)
					{
						objProgressBar.Value = objProgressState.Value;
					}
				}
			}
			finally
			{
				objProgressBar.ResumeLayout(true);
			}
		}

		/// <summary>
		/// Update the specified components with the state's values.
		/// </summary>
		/// <param name="intChanged">
		/// Flags defining what changed.
		/// </param>
		/// <param name="objProgressBar">
		/// Maximum and value of this component will be updated.
		/// </param>
		public static void ApplyTo(this IProgressState objProgressState, EProgressStateChangedOptions intChanged, ToolStripProgressBar objProgressBar)
		{
			ApplyTo(objProgressState, intChanged, objProgressBar.ProgressBar);
		}

		/// <summary>
		/// Update the specified components with the state's values.
		/// </summary>
		/// <param name="intChanged">
		/// Flags defining what changed.
		/// </param>
		/// <param name="objLabel">
		/// Text of this component will be updated.
		/// </param>
		public static void ApplyTo(this IProgressState objProgressState, EProgressStateChangedOptions intChanged, ToolStripItem objLabel)
		{
			// The label text follows Value changes, because Description goes with each progress
			// step.
			if ((intChanged & EProgressStateChangedOptions.Value) == EProgressStateChangedOptions.Value)
			{
				if (objLabel.Text != objProgressState.Description)
				{
					objLabel.Text = objProgressState.Description;
				}
			}
		}
	}
}
