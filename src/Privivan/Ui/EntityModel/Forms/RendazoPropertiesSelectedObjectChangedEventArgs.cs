/*
 * Wraps one UIObject, which may be null, in event args; the object is set in the constructor and
 * read-only after that.
 */
using Privivan.Ui;
using System;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoPropertiesSelectedObjectChangedEventArgs : EventArgs
    {
        public RendazoPropertiesSelectedObjectChangedEventArgs(UIObject objSelectedObject)
            : base()
        {
            this.SelectedObject = objSelectedObject;
        }

        public UIObject SelectedObject
        {
            get;
            private set;
        }
    }
}
