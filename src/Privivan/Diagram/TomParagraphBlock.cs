/*
 * Block that holds a paragraph's inline content. Its child collection is created as a
 * TomInlineCollection, and Inlines returns that same collection typed.
 */
using Privivan.Text;
using Privivan.Ui;
using System.ComponentModel;

namespace Privivan.Diagram
{
	public class TomParagraphBlock : TomBlock
	{
		public TomParagraphBlock()
		{
		}

		public sealed override bool SupportsChildren
		{
			get { return true; }
		}

		/// <summary>
		/// Children is sealed and kept out of property grids, editor browsing and designer
		/// serialization; Inlines gives the same collection typed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public sealed override UIElementChildCollection Children
		{
			get { return base.Children; }
		}

		protected override UIElementChildCollection CreateChildrenInstance()
		{
			return new TomInlineCollection(this);
		}

		public TomInlineCollection Inlines
		{
			get { return (TomInlineCollection)base.Children; }
		}

		protected override void Dispose(bool bIsDisposing)
		{
			base.Dispose(bIsDisposing);
		}
	}
}
