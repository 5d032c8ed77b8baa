/*
 * Maps each supported ESystemIconType to the matching stock icon from SystemIcons.
 * SystemIconControl.Icon reads its icon through this method.
 */
using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public static class SystemIconUtility
    {
        public static Icon GetSystemIcon(ESystemIconType intIconType)
        {
            switch (intIconType)
            {
                case ESystemIconType.None:
                    // None means no icon is drawn, so callers must handle a null result.
                    return null;

                case ESystemIconType.Application:
                    return SystemIcons.Application;

                case ESystemIconType.Asterisk:
                    return SystemIcons.Asterisk;

                case ESystemIconType.Error:
                    return SystemIcons.Error;

                case ESystemIconType.Exclamation:
                    return SystemIcons.Exclamation;

                case ESystemIconType.Hand:
                    return SystemIcons.Hand;

                case ESystemIconType.Information:
                    return SystemIcons.Information;

                case ESystemIconType.Question:
                    return SystemIcons.Question;

                case ESystemIconType.Shield:
                    return SystemIcons.Shield;

                case ESystemIconType.Warning:
                    return SystemIcons.Warning;

                // Any value without a case, including Custom, throws; custom images are not
                // resolved here.
                default:
                    throw new ArgumentException("Invalid icon!", "intIconType");
            }
        }
    }
}
