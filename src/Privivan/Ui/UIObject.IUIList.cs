namespace Privivan.Ui
{
    public abstract partial class UIObject
    {
        /// <summary>
        /// A list of UI objects that belongs to a UI manager.
        /// </summary>
        public interface IUIList : IUIManagerProvider
        {
        }
    }
}
