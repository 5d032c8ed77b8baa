/*
 * Type editor whose edit style is None, so a property grid offers no edit button or drop-down.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Privivan.ComponentModel.Design
{
	public sealed class NoEditor : UITypeEditor
	{
		public NoEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext)
		{
			return UITypeEditorEditStyle.None;
		}
	}
}
