namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The size a help box shows its icon in.
    /// </summary>
    public enum EHelpBoxIconSize
    {
        /// <summary>The icon's own size.</summary>
        Normal = 0,
        /// <summary>Half the icon's size.</summary>
        Small = 1,
        /// <summary>Three quarters of the icon's size.</summary>
        Medium = 2
    }
}
