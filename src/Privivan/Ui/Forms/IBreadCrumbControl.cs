namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A flow item control that shows a bread crumb path.
    /// </summary>
    public interface IBreadCrumbControl : IFlowItemControl
    {
    }
}
