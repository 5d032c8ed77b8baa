using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the tree grid view collapsing node event.</summary>
	public delegate void TreeGridViewCollapsingNodeEventHandler(Object sender, TreeGridViewCollapsingNodeEventArgs e);
}
