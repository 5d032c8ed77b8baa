/*
 * Declares what an editor for a UIObject child collection view supplies: item types, item
 * properties, new-item handling and a per-item removal check.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Privivan.Ui.Design
{
    public interface IUIObjectChildCollectionEditor
    {
        Type[] GetItemTypes(UIObject.IChildCollectionView objView);
        PropertyDescriptorCollection GetItemProperties(UIObject.IChildCollectionView objView);
        void OnAddNewItem(UIObjectChildCollectionEditor.AddNewItemEventArgs e);
        bool CanRemoveItemInstance(UIManager objUIManager, IUIObject objItem);
    }
}
