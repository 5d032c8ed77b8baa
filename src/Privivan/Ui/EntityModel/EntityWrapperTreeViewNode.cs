/*
 * Tree node for entities: it casts the wrapped item to Entity and reaches the entity service and
 * UI manager through that entity, so both follow whatever item the node currently wraps.
 */
using Privivan.Collections.Special;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Summary description for EntityWrapperTreeViewNode.
	/// </summary>
	public abstract class EntityWrapperTreeViewNode : WrapperTreeViewNode, IEntityWrapper
	{
		#region Methods and Properties

		/// <summary>
		/// 
		/// </summary>
		protected EntityWrapperTreeViewNode()
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public Entity Entity
		{
			get
			{
				// The cast throws if the wrapped item is not an Entity.
				return (Entity) UIObject.ChildWrapper.GetItem(this);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		protected IEntityService EntityService
		{
			get
			{
				return Entity.EntityTable.EntityService;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		protected UIManager UIManager
		{
			get
			{
				return UIManagerUtility.GetRequiredUIManager(this.Entity);
			}
		}

		#endregion
	}
}
