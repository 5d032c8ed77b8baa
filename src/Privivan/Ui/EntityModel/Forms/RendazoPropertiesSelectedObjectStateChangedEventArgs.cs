/*
 * Passes a selected object to handlers and derives a loaded flag from it.
 */
namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoPropertiesSelectedObjectStateChangedEventArgs
        : RendazoPropertiesSelectedObjectChangedEventArgs
    {
        public RendazoPropertiesSelectedObjectStateChangedEventArgs(
            UIObject objSelectedObject)
            : base(objSelectedObject)
        {
        }
        /// <summary>
        /// A null selection reads as not loaded.
        /// </summary>
        public bool IsLoaded { get { return SelectedObject != null; } }
    }
}
