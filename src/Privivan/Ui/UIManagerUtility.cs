/*
 * Resolves the UIManager from a service provider and changes a property value by executing a
 * property-change command built with the old value, the new value and a change description from
 * the undo engine.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Privivan.ComponentModel;
using Privivan.Globalization;

namespace Privivan.Ui
{
	public static class UIManagerUtility
    {
        public static UIManager GetRequiredUIManager(this IServiceProvider objServiceProvider)
        {
            return ServiceProviderUtility.GetRequiredService<UIManager>(objServiceProvider);
        }

        /// <summary>
        /// The provider supplies the UIManager and can differ from the item. The current value is
        /// read first and cast to TValue, so the property must hold a TValue or, for reference
        /// types, null. The description is built before the command runs, from the item and
        /// property as they stand.
        /// </summary>
        public static void SetPropertyValue<TValue>(IServiceProvider objServiceProvider, object objItem, string strPropertyName, TValue objValue)
        {
            PropertyDescriptor objProperty = objItem.GetProperty(strPropertyName, false);
            object objOldValue = objProperty.GetValue(objItem);
            UIManager objUIManager = objServiceProvider.GetRequiredUIManager();
            string strDescription = objUIManager.UndoController.UndoEngine.GetChangeItemDescription(objItem, objProperty, objUIManager.CultureManager);
            ObjectPropertyNameChangedCommand<object, TValue> objCommand = new ObjectPropertyNameChangedCommand<object, TValue>(objUIManager, objItem, strPropertyName, (TValue)objOldValue, objValue, strDescription);
			objCommand.Execute();
        }

        /// <summary>
        /// The item acts as its own service provider, so it must be able to supply the UIManager.
        /// </summary>
        public static void SetPropertyValue<TValue>(IServiceProvider objItem,string strPropertyName, TValue objValue)
        {
			SetPropertyValue(objItem, objItem, strPropertyName, objValue);
        }
	}
}
