using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the tree grid view expanded node event.</summary>
	public delegate void TreeGridViewExpandedNodeEventHandler(Object sender, TreeGridViewExpandedNodeEventArgs e);
}
