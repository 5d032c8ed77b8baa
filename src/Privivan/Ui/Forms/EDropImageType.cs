namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The icon the shell shows in a drop description (DROPIMAGETYPE).
    /// </summary>
    public enum EDropImageType
    {
        /// <summary>No drop description: the shell shows its default cursor image.</summary>
        Invalid = -1,
        /// <summary>A red "no" circle: the drop is not possible.</summary>
        None = 0,
        /// <summary>A plus sign: the data is copied.</summary>
        Copy = 1,
        /// <summary>A move arrow: the data is moved.</summary>
        Move = 2,
        /// <summary>A link arrow: a link to the data is created.</summary>
        Link = 4,
        /// <summary>A tag icon: a label is applied.</summary>
        Label = 6,
        /// <summary>A yellow warning icon.</summary>
        Warning = 7,
        /// <summary>No image at all.</summary>
        NoImage = 8
    }
}
