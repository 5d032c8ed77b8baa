using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// 
	/// </summary>
	/// <typeparam name="TWrapper"></typeparam>
	public class EntityWrapperCollectionView<TWrapper> : UIObject.ChildWrapperCollectionViewImpl<TWrapper>,
		IEntityCollectionView where TWrapper : class, IEntityWrapper, new()
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="objSourceView"></param>
		/// <param name="intMode"></param>
		public EntityWrapperCollectionView(IEntityCollectionView objSourceView, UIObject.EChildCollectionViewMode intMode)
			: base(objSourceView, intMode)
		{
		}

		/// <summary>
		/// The IEntityCollectionView instance wrapped by this wrapper.
		/// </summary>
		private IEntityCollectionView EntityCollectionView
		{
			get
			{
				// The constructor only accepts an IEntityCollectionView, so this cast holds.
				return (IEntityCollectionView) SourceView;
			}
		}

		/// <summary>
		/// The EntityTable.
		/// </summary>
		public EntityTable EntityTable
		{
			get
			{
				// Delegated each time, so it always reflects the source view's current table.
				return EntityCollectionView.EntityTable;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override object GetChildWrapperDescriptorState()
		{
			// This table becomes the descriptor's State, which EntityWrapperDescriptor.EntitTable
			// casts back to EntityTable.
			return this.EntityTable;
		}

		/// <summary>
		/// Clones the underlying description.
		/// </summary>
		/// <param name="intMode"></param>
		/// <returns></returns>
		protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
		{
			// The source view is cloned with the same mode, so the wrapper and its source never
			// share one view instance.
			return new EntityWrapperCollectionView<TWrapper>((IEntityCollectionView)SourceView.Clone(intMode), intMode);
		}
	}
}
