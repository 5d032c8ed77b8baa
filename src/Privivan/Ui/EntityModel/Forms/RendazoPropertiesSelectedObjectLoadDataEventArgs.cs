using System;
using Privivan.Runtime;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoPropertiesSelectedObjectLoadDataEventArgs
        : RendazoPropertiesSelectedObjectBindDataEventArgs
    {
        public RendazoPropertiesSelectedObjectLoadDataEventArgs(
            IAsyncLoadContext objContext, RendazoAsyncLoadResult objLoadResult,
            IAsyncInvokeProvider objInvokes, UIObject objSelectedObject)
            : base(objContext, objLoadResult, objSelectedObject)
        {
            Invokes = objInvokes;
        }
        public IAsyncInvokeProvider Invokes { get; private set; }
        public delegate UIObject.IChildCollectionView InvokeGetViewCallback();
        public delegate void InvokeSetViewCallback(
            UIObject.IChildCollectionView objView);
        public AsyncInvokeVoid BeginLoadView(
            InvokeGetViewCallback objMethod,
            InvokeSetViewCallback objCompletedCallback)
        {
            return Invokes.BeginInvoke(delegate()
                {
                    UIObject.IChildCollectionView objView = null;
                    bool bExceptionOccured = false;
                    try
                    {
                        objView = objMethod();
                        // Hands the view on only if this load is still the current one, so a
                        // superseded load never replaces a newer view; a superseded view is disposed.
                        if (LoadContext.IsValidVersion)
                            objCompletedCallback(objView);
                        else if (objView != null)
                        {
                            IDisposable objStaleView = objView;
                            objView = null;
                            objStaleView.Dispose();
                        }
                    }
                    catch
                    {
                        bExceptionOccured = true;
                        // Rethrows so the failure still reaches the async invoke machinery after
                        // cleanup.
                        throw;
                    }
                    finally
                    {
                        // Here a view is disposed only when a failure follows its creation, such as
                        // the completion callback throwing; a view handed on is never disposed.
                        if (bExceptionOccured && objView != null)
                        {
                            objView.Dispose();
                            objView = null;
                        }
                    }
                },
                delegate()
                {
                    // Ends the invoke, ignoring an aborted load.
                    AsyncInvokeContext.Current
                        .EndInvokeIgnoreAbort();
                });
        }
    }
}
