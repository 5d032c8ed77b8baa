namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The system icon a control shows (see System.Drawing.SystemIcons), or a custom one.
    /// </summary>
    public enum ESystemIconType
    {
        /// <summary>No icon.</summary>
        None = 0,
        /// <summary>An icon of the control's own.</summary>
        Custom = 1,
        /// <summary>SystemIcons.Application.</summary>
        Application = 2,
        /// <summary>SystemIcons.Asterisk.</summary>
        Asterisk = 3,
        /// <summary>SystemIcons.Error.</summary>
        Error = 4,
        /// <summary>SystemIcons.Exclamation.</summary>
        Exclamation = 5,
        /// <summary>SystemIcons.Hand.</summary>
        Hand = 6,
        /// <summary>SystemIcons.Information.</summary>
        Information = 7,
        /// <summary>SystemIcons.Question.</summary>
        Question = 8,
        /// <summary>SystemIcons.Shield.</summary>
        Shield = 9,
        /// <summary>SystemIcons.Warning.</summary>
        Warning = 10,
        /// <summary>The information icon, as Information.</summary>
        InformationIcon = Information
    }
}
