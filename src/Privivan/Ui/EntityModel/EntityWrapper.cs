using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.Schema;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A wrapper for working with underlying entity objects.
	/// </summary>
	[UIObject.ChildWrapperDescriptorAttribute(typeof(EntityWrapperDescriptor))]
	public class EntityWrapper : UIObject.ChildWrapper, IEntityWrapper
	{
		#region Methods and Properties

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EntityWrapper()
		{
		}

		/// <summary>
		/// Gets the underlying item as an Entity. Use GetItem to get the underlying item under the
		/// generic <c>Object</c> type.
		/// </summary>
		[Browsable(false)]
		public Entity Entity
		{
			get
			{
				// GetItem returns the wrapped object, and a non-Entity item throws
				// InvalidCastException.
				return (Entity) GetItem(this);
			}
		}

		/// <summary>
		/// Gets the underyling entity of objItem. The value returned will be null if the
		/// objItem instance is not an Entity.
		/// </summary>
		/// <param name="objItem"></param>
		/// <returns></returns>
		public static Entity GetEntity(object objItem)
		{
			UIObject.IChildWrapper objWrapper = objItem as UIObject.IChildWrapper;
			// Only real wrappers are unwrapped. Anything else passes through, and the as cast
			// turns non-entities into null.
			if (objWrapper != null && objWrapper.IsWrapper)
			{
				objItem = (Entity) GetItem(objWrapper);
				// A wrapper with no item is an error, unlike a non-entity input, which returns
				// null.
				if (objItem == null) { throw new ApplicationException("The item reference of the wrapper is null!"); }
			}
			return objItem as Entity;
		}

		#endregion
	}
}
