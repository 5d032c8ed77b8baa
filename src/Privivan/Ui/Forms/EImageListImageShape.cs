namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The shape of a colored image made for an image list.
    /// </summary>
    public enum EImageListImageShape
    {
        /// <summary>The whole image is filled.</summary>
        None = 0,
        /// <summary>An ellipse is filled.</summary>
        Ellipse = 1
    }
}
