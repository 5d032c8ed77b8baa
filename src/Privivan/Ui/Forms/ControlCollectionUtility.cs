using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Helpers over control collections.
	/// </summary>
	public static class ControlCollectionUtility
	{
		/// <summary>
		/// Enumerates every control of type <typeparamref name="T"/> in
		/// <paramref name="colControls"/> and, depth first, in the children of each control.
		/// </summary>
		public static IEnumerable<T> GetAll<T>(Control.ControlCollection colControls) where T : Control
		{
			if (colControls == null)
			{
				yield break;
			}
			// A copy is walked, so a handler that adds or removes controls does not break the walk.
			Control[] arrControls = new Control[colControls.Count];
			colControls.CopyTo(arrControls, 0);
			foreach (Control objControl in arrControls)
			{
				T objMatch = objControl as T;
				if (objMatch != null)
				{
					yield return objMatch;
				}
				foreach (T objChild in GetAll<T>(objControl.Controls))
				{
					yield return objChild;
				}
			}
		}
	}
}
