/*
 * Extends IList with an EditableListChanged event and a method that raises it on demand.
 */
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Ui
{
    #region Public delegates

    public delegate void UIEditableListChangedEventHandler(object sender, UIEditableListChangedEventArgs e);

    #endregion

    #region Public interfaces

    public interface IUIEditableList : IList
    {
        event UIEditableListChangedEventHandler EditableListChanged;

        /// <summary>
        /// Public, so code outside the list can raise the event too.
        /// </summary>
        void RaiseEditableListChanged(UIEditableListChangedEventArgs e);
    }

    #endregion
}
