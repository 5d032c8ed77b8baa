using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the tree grid view collapsed node event.</summary>
	public delegate void TreeGridViewCollapsedNodeEventHandler(Object sender, TreeGridViewCollapsedNodeEventArgs e);
}
