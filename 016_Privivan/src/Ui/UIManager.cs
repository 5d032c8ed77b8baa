using Privivan.Exceptions;
using Privivan.Undo;
using Privivan.Ui.Exceptions;
using Privivan.Undo.Exceptions;
using Privivan.Undo.Verifying;
using Privivan.Modifying;
using Privivan.Ui.Modifying;
using Privivan.Ui.Rendering;
using Privivan.Undo.Serialization;

using Cache = Privivan.Resource.Cache;
using UndoException = Privivan.Undo.Exceptions.UndoException;

namespace Privivan.Ui
{
   public delegate IUIService UIServiceCallback();

    public delegate void UITransactionOpenEventHandler(object sender, UITransactionEventArgs e);

    /// <summary>
    /// Close handlers get UITransactionCloseEventArgs, a separate type from the
    /// UITransactionEventArgs passed on open.
    /// </summary>
    public delegate void UITransactionCloseEventHandler(object sender, UITransactionCloseEventArgs e);
}
