/*
 * Event data naming a parent element, the child element that changed under it, and the kind of
 * parent-child change, all fixed by the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Privivan.Ui;

#nullable enable

namespace Privivan.Diagram
{
	public class CanvasElementChildChangeEventArgs : EventArgs
	{
		public CanvasElementChildChangeEventArgs(IUIElement objItem, IUIElement objChild, ECanvasElementParentChildChangeType intChangeType)
		{
			Item = objItem;
			Child = objChild;
			ChangeType = intChangeType;
		}

		public IUIElement Item { get; private set; }

		public IUIElement Child { get; private set; }

		public ECanvasElementParentChildChangeType ChangeType { get; private set; }
	}
}
