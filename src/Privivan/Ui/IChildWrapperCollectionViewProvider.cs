/*
 * Creates an IChildWrapper for a given item and receives a notification after a wrapper has been
 * created.
 */
using static Privivan.Ui.UIObject;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    public interface IChildWrapperCollectionViewProvider
    {
        IChildWrapper CreateWrapperInstance(object objItem);
        void OnWrapperCreated(ChildWrapperEventArgs e);
    }
}
