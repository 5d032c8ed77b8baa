/*
 * Type editor that, like NoEditor, reports the None edit style, so no editing UI is offered for
 * the property.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Privivan.ComponentModel.Design
{
	public sealed class NotImplementedEditor : UITypeEditor
	{
		public NotImplementedEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext)
		{
			return UITypeEditorEditStyle.None;
		}
	}
}
