/*
 * Immutable record of an owner object, its in-use add state and, optionally, the owner property
 * involved.
 */
using Privivan.ComponentModel;

namespace Privivan.Ui
{
	public sealed class UIObjectInUseDescriptor
	{
		#region Public Static Properties
		/// <summary>
		/// Shared zero-length array, so empty results need not allocate.
		/// </summary>
		public static readonly UIObjectInUseDescriptor[] EmptyArray = new UIObjectInUseDescriptor[0];
		#endregion

		#region Constructor
		public UIObjectInUseDescriptor(UIObject objOwner, EUIObjectInUseAddState intState)
		{
			Owner = objOwner;
			State = intState;
		}

		/// <summary>
		/// With the two-argument constructor, OwnerPropertyName stays null.
		/// </summary>
		public UIObjectInUseDescriptor(UIObject objOwner, EUIObjectInUseAddState intState, string strOwnerPropertyName) : this(objOwner, intState)
		{
			OwnerPropertyName = strOwnerPropertyName;
		}
		#endregion

		#region Public Properties
		public UIObject Owner { get; private set; }

		public EUIObjectInUseAddState State { get; private set; }

		public string OwnerPropertyName { get; private set; }
		#endregion
	}
}
