using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the tree grid view expanding node event.</summary>
	public delegate void TreeGridViewExpandingNodeEventHandler(Object sender, TreeGridViewExpandingNodeEventArgs e);
}
