namespace Privivan.Diagram
{
    /// <summary>
    /// Provides functionality to show a page on a device.
    /// </summary>
    public abstract class CanvasPrintDocument : Drawing.Printing.ContentPrintDocument
    {
        protected CanvasPrintDocument()
        { }

        /// <summary>
        /// Disposal holds no state of its own here and only passes through to the base class.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
            }
            base.Dispose(bIsDisposing);
        }
    }
}
