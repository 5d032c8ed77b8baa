/*
 * Shared abstract base for menu style classes, built on the program's disposable object.
 */
namespace Privivan.Ui.Forms
{
    public abstract class ActiveMenuStyle : Privivan.DisposableObject
    {
        protected ActiveMenuStyle()
        {
        }

        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }
    }
}
