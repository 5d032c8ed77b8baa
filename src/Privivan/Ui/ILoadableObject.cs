/*
 * Lets an object be asked to load itself asynchronously through an invoke provider with options;
 * TreeViewNode implements it.
 */
using Privivan.Runtime;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    public interface ILoadableObject
    {
        void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions);
    }
}
