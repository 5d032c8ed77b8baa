#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using Privivan.ComponentModel;
using Privivan.Globalization;
using Privivan.Undo;

#endregion

namespace Privivan.Ui
{
	public static class UIObjectUtility
	{
		public static void SetPropertyValue<TValue>(this object objItem, IServiceProvider objServiceProvider, string strPropertyName, TValue objValue)
		{
			// The final argument is false; what the lookup does when the name is not found is up
			// to PropertyDescriptorUtility.
			PropertyDescriptor objPropertyDescriptor = PropertyDescriptorUtility.GetProperty(objItem, strPropertyName, false);
	
			// Only track changes if allowed by the property and object.
			if(AllowTrackChangesAttribute.SupportsTrackChanges(objItem, objPropertyDescriptor))
			{
				// Get the object change service.
				IObjectChangeService objObjectChangeService = objServiceProvider.GetRequiredObjectChangeService();

				// We can only do changes if there is an object change service available!
				if(objObjectChangeService != null)
				{
					// Fetch the old value.
					object oldValue = objPropertyDescriptor.GetValue(objItem);
		
					// Call the firing events.
					objObjectChangeService.FireObjectChanging(new ObjectChangingEventArgs(objItem, objPropertyDescriptor, EUndoRedoMode.None));

					// Change the value.
					objPropertyDescriptor.SetValue(objItem, objValue);
	
					// Call the firing events.
					objObjectChangeService.FireObjectChanged(new ObjectChangedEventArgs(objItem, objPropertyDescriptor, oldValue, objValue, EUndoRedoMode.None));
				}
			}
		
			// We cannot track changes.
			else objPropertyDescriptor.SetValue(objItem, objValue);	
		}

		#region Extension Method: FirePropertyChanges...

		public static void FirePropertyChangingAll(this UIObject objUIObject, string strPropertyName, EUndoRedoMode intMode)
		{
			// The cast assumes the property is provided by UIObjectPropertyDescriptor. An unknown
			// name gives null and throws on the next line.
			var objProperty = (UIObject.UIObjectPropertyDescriptor)TypeDescriptor.GetProperties(objUIObject)[strPropertyName];

			objProperty.FirePropertyChangingAll(objUIObject, intMode);
		}

		public static void FirePropertyChangedAll(this UIObject objUIObject, string strPropertyName, EUndoRedoMode intMode)
		{
			// Passes the current value as both old and new, so the change carries no difference in
			// value.
			object objValue = PropertyDescriptorUtility.GetPropertyValue(objUIObject, strPropertyName);
			
			objUIObject.FirePropertyChangedAll(strPropertyName, objValue, objValue, intMode);
		}

		public static void FirePropertyChangedAll(this UIObject objUIObject, string strPropertyName, object objOldValue, object objNewValue, EUndoRedoMode intMode)
		{
			var objProperty = (UIObject.UIObjectPropertyDescriptor)TypeDescriptor.GetProperties(objUIObject)[strPropertyName];

			objProperty.FirePropertyChangedAll(objUIObject, objOldValue, objNewValue, intMode);
		}

		#endregion
		#region Module: Casting

		/// <summary>
		/// Attempts to cast the given value to the desired type.
		/// Resolves UIMultiEditManager if necessary.
		/// </summary>
		/// <typeparam name="T">The desired type to cast to.</typeparam>
		/// <param name="objValue">The value to cast.</param>
		/// <returns>The cast object on success, otherwise null.</returns>
		public static T DynamicCast<T>(object objValue) where T : class, IUIObject
		{
			if(objValue != null)
			{
				var objTypedValue = objValue as T;

				if(objTypedValue != null)
					return objTypedValue;

				// When the value is a multi-edit manager, the object it wraps is returned if it is
				// of the requested type.
				var objMultiEditManager = objValue as UIMultiEditManager;

				if(objMultiEditManager != null)
					return objMultiEditManager.Component as T;
			}

			return null;
		}
		#endregion

		#region Option: GetDisplayName...

		public static bool TryGetDisplayName(object objItem, bool bIsPlural, ICultureManager objCultureManager, out string strOutDisplayName)
		{
			strOutDisplayName = null;

			// Give custom implementation a chance to provide us a display name.
			var objNameProvider = objItem as IUIObjectNameProvider;

			if(objNameProvider != null)
			{
				// When a plural name is asked for but the provider has none, the singular name
				// from the provider comes before any attribute.
				if(bIsPlural && objNameProvider.TryGetPluralDisplayName(objCultureManager, out strOutDisplayName))
					return true;

				if(objNameProvider.TryGetDisplayName(objCultureManager, out strOutDisplayName))
					return true;
			}

			// Otherwise try to get a DisplayName from the attributes.
			if(UIObjectNameAttribute.TryGetString(objItem, bIsPlural, objCultureManager.CurrentCulture, out strOutDisplayName))
				return true;

			return false;
		}

		public static string GetDisplayName(object objItem, bool bIsPlural, ICultureManager objCultureManager)
		{
			string strName;
	
			if(TryGetDisplayName(objItem, bIsPlural, objCultureManager, out strName))
				return strName;
			
			// Falls back to ToString, so a name always comes back for any item that is not null.
			return objItem.ToString();
		}

		#endregion

		/// <summary>
		/// The call and its checks are removed from non-DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		public static void ValidateSite(this IUIObject objItem)
		{
			IUISite objSite = objItem.Site;

			if(objSite == null)
				throw new ApplicationException("The item is missing Site!");

			if(objSite.UIObject != objItem)
				throw new ApplicationException("The Site is refering to the wrong item!");
		}
	}
}
