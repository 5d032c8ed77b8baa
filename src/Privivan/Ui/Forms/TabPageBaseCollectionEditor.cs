/*
 * Design-time collection editor for a tab control's pages. New items are created as the control's
 * own page type. When edits are committed, every page with a writable, browsable bool
 * UseVisualStyleBackColor property gets it set to true, and the control's layout stays suspended
 * until the base editor has applied the list.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System;


namespace Privivan.Ui.Forms
{
	internal class TabPageBaseCollectionEditor : CollectionEditor
	{
		public TabPageBaseCollectionEditor() : base(typeof(TabPageBaseCollection))
		{
		}
		
		protected override Type CreateCollectionItemType()
		{
			// The cast throws if the edited instance is not a TabControlBase.
			return ((TabControlBase) Context.Instance).TabPageType;
		}
		
		protected override object SetItems(object editValue, object[] value)
		{
			TabControlBase objControl = Context.Instance as TabControlBase;
			
			if ( objControl != null )
			{
				objControl.SuspendLayout();
			}
			
			try
			{
				foreach ( object objValue in value )
				{
					TabPageBase objItem = objValue as TabPageBase;
					if ( objItem != null )
					{
						PropertyDescriptor objCandidate = TypeDescriptor.GetProperties(objItem)["UseVisualStyleBackColor"];
						
						if ( objCandidate != null && objCandidate.PropertyType == typeof(bool) && !objCandidate.IsReadOnly && objCandidate.IsBrowsable )
						{
							objCandidate.SetValue(objItem, true);
						}
					}
				}
				
				return base.SetItems(editValue, value);
			}
			finally
			{
				// Runs even when base.SetItems throws, so every suspend is matched by a resume.
				if ( objControl != null )
				{
					objControl.ResumeLayout();
				}
			}
		}
	}
}
