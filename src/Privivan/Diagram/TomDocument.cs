/*
 * Root node of the text object model. Its child collection is created as a TomBlockCollection,
 * which is why Blocks can cast Children to that type.
 */
using Privivan.Ui;
using System.ComponentModel;

namespace Privivan.Diagram
{
	public class TomDocument : TomObject
	{
		private string m_strTitle = null;
		private string m_strSubject = null;
		private string m_strAuthor = null;
		private TomBlockCollection m_objItems = null;

		public TomDocument()
		{
		}

		public sealed override bool SupportsChildren
		{
			get { return true; }
		}

		/// <summary>
		/// Children is sealed and hidden from property grids, editor browsing and designer
		/// serialization; Blocks exposes the same collection typed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public sealed override UIElementChildCollection Children
		{
			get { return base.Children; }
		}

		protected override UIElementChildCollection CreateChildrenInstance()
		{
			return new TomBlockCollection(this);
		}

		public TomBlockCollection Blocks
		{
			get { return (TomBlockCollection)base.Children; }
		}

		protected override void Dispose(bool bIsDisposing)
		{
			base.Dispose(bIsDisposing);
		}
	}
}
