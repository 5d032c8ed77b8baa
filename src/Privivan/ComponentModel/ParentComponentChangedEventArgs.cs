/*
 * Carries the previous and new parent of a parent change. The old one is null when a parent is
 * first set.
 */
using System;
using System.ComponentModel;

namespace Privivan.ComponentModel
{
	public class ParentComponentChangedEventArgs : EventArgs
	{
		public ParentComponentChangedEventArgs(IComponent objOld, IComponent objNew)
		{
			this.OldParent = objOld;
			this.NewParent = objNew;
		}

		public IComponent OldParent { get; private set; }

		public IComponent NewParent { get; private set; }
	}
}
