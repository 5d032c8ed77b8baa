/*
 * Control collection for a TabPageBase whose Add simply forwards to the standard implementation.
 */
using System.Windows.Forms;


namespace Privivan.Ui.Forms
{
	public class TabPageBaseControlCollection : Control.ControlCollection
	{
		public TabPageBaseControlCollection(TabPageBase owner) : base(owner)
		{
		}

		public override void Add(Control value)
		{
			base.Add (value);
		}
	}
}
