/*
 * Carries a finished selection load to OnSelectedObjectBindData: the load result goes to the base
 * class, and the load context and selected object stay here.
 */
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Ui;
using System.Security;
using Privivan;

namespace Privivan.Ui.EntityModel.Forms
{
    /// <summary>
    /// Both properties are set once in the constructor and have private setters.
    /// </summary>
    public class RendazoPropertiesSelectedObjectBindDataEventArgs : RendazoAsyncLoadResultEventArgs
    {
        public RendazoPropertiesSelectedObjectBindDataEventArgs(IAsyncLoadContext objContext, RendazoAsyncLoadResult objLoadResult, UIObject objSelectedObject)
            : base(objLoadResult)
        {
            this.LoadContext = objContext;
            this.SelectedObject = objSelectedObject;
        }

        public IAsyncLoadContext LoadContext
        {
            get;
            private set;
        }

        public UIObject SelectedObject
        {
            get;
            private set;
        }
    }
}
