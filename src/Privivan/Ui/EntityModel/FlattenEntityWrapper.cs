using System;
using System.ComponentModel;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Summary description for FlattenEntityWrapper.
	/// </summary>
	[UIObject.ChildWrapperDescriptorAttribute(typeof(FlattenEntityWrapperDescriptor))]
	public abstract class FlattenEntityWrapper : EntityWrapper
	{
		/// <summary>
		/// FlattenPropertyName is cached in m_strFlattenPropertyName once read. m_objItemChild
		/// holds the linked child, and the flag separates "not yet read" from "read as null".
		/// </summary>
		private string m_strFlattenPropertyName;
		private Entity m_objItemChild;
		private bool m_bIsItemChildInitialized;
		private Entity m_objSubscribedEntity;

		/// <summary>
		/// Default construtor.
		/// </summary>
		protected FlattenEntityWrapper()
		{
		}

		/// <summary>
		/// Overrides method.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnItemChanged(EventArgs e)
		{
			// Detaches from the previous entity and its cached child before subscribing to the
			// new entity, so only one handler is attached at a time.
			base.OnItemChanged(e);

			//reset the cached item-child of the previous entity
			if (m_objItemChild != null)
			{
				RemoveItemChildListeners(m_objItemChild);
				m_objItemChild = null;
			}
			m_bIsItemChildInitialized = false;

			//detach from the previous entity
			if (m_objSubscribedEntity != null)
			{
				m_objSubscribedEntity.UIPropertyChanged -= Entity_UIPropertyChanged;
			}

			//attach a UI changed event to this Entity
			m_objSubscribedEntity = this.Entity;
			this.Entity.UIPropertyChanged += Entity_UIPropertyChanged;
		}

		private void Entity_UIPropertyChanged(object sender, UIObjectChangedEventArgs e)
		{
			// Only changes to the flattened property matter, and its name is compared
			// case-insensitively.
			if (string.Equals(e.Property.Name, FlattenPropertyName, StringComparison.OrdinalIgnoreCase))
			{
				//remove previous item-child listerner
				if (m_bIsItemChildInitialized)
				{
					// The old child is detached before the new one is attached, so the wrapper
					// never hears from a child it no longer shows.
					Entity objItemChild = m_objItemChild;
					if (objItemChild != null)
					{
						RemoveItemChildListeners(objItemChild);
					}
				}

				//attach new item-child listerner
				Entity objNewItemChild = (Entity) e.NewValue;
				// A null new value leaves no child subscribed.
				if (objNewItemChild != null)
				{
					AddItemChildListeners(objNewItemChild);
				}

				//remember new item-child
				m_bIsItemChildInitialized = true;
				// The new child is stored so Dispose and the next change can detach from it.
				m_objItemChild = objNewItemChild;
			}
		}

		private void AddItemChildListeners(Entity objItemChild)
		{
			objItemChild.UIPropertyChanged += ItemChild_UIPropertyChanged;
		}

		private void RemoveItemChildListeners(Entity objItemChild)
		{
			objItemChild.UIPropertyChanged -= ItemChild_UIPropertyChanged;
		}

		private void ItemChild_UIPropertyChanged(object sender, UIObjectChangedEventArgs e)
		{
			// Changes to the child's properties are raised as the wrapper's own, so bound screens
			// refresh flattened fields.
			OnPropertyChanged(new UIObject.ChildWrapperPropertyChangedEventArgs(e.Property, e.UndoState));
		}

		/// <summary>
		/// 
		/// </summary>
		protected string FlattenPropertyName
		{
			// Read from the attribute once and cached. A type without FlattenPropertyAttribute
			// throws.
			get { return m_strFlattenPropertyName ?? (m_strFlattenPropertyName = FlattenPropertyAttribute.GetPropertyName(GetType())); }
		}

		/// <summary>
		/// 
		/// </summary>
		protected Entity ItemChild
		{
			get
			{
				// The entity must have a property with this name; the value is read through that
				// property's descriptor.
				PropertyDescriptor objItemProperty = this.Entity.Properties[FlattenPropertyName].GetPropertyDescriptor();
				return GetItemChildInternal(objItemProperty);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="objItemProperty"></param>
		/// <returns></returns>
		internal Entity GetItemChildInternal(PropertyDescriptor objItemProperty)
		{
			// Lazy evaluation
			if (!m_bIsItemChildInitialized)
			{
				// The flag is set before the value is read, so a null child is cached as well and
				// not read again.
				m_bIsItemChildInitialized = true;
				object objItem = GetItem(this);
				m_objItemChild = (Entity) objItemProperty.GetValue(objItem);
				if (m_objItemChild != null)
				{
					AddItemChildListeners(m_objItemChild);
				}
			}

			return m_objItemChild;
		}

		/// <summary>
		/// Releases unmanaged and optionally managed code.
		/// </summary>
		/// <param name="bIsDisposing"></param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					//detach event

					Entity objItemChild = m_objItemChild;
					// Only the current child was ever subscribed, so it is the only one that needs
					// detaching.
					if (objItemChild != null)
					{
						RemoveItemChildListeners(objItemChild);
						m_objItemChild = null;
					}

					//detach from the wrapped entity so it no longer references this wrapper
					Entity objEntity = this.Entity;
					// Detaching here needs the wrapped item to still be reachable, so this runs
					// before base.Dispose.
					if (objEntity != null)
					{
						objEntity.UIPropertyChanged -= Entity_UIPropertyChanged;
					}

					//release children
					m_strFlattenPropertyName = null;
				}
			}

			//always call base method
			base.Dispose(bIsDisposing);
		}
	}
}
