namespace Privivan.Ui
{
    /// <summary>
    /// Defines a service that creates new instance of the site object for UI object
    /// </summary>
    public interface IUISiteManager : IUIService
    {
        /// <summary>
        /// Creates new instance of the site for the UIobject
        /// </summary>
        /// <param name="objUIObject">The UI object that required the site</param>
        IUISite CreateUISiteInstance(IUIObject objUIObject);
    }
}
