/*
 * Validates a container and then all its children; the non-short-circuit & runs both steps even
 * when the first fails, and the result is true only if both pass.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public static class ContainerControlUtility
    {
        public static Boolean PerformValidation(this ContainerControl objControl)
        {
            return objControl.Validate() & objControl.ValidateChildren(ValidationConstraints.None);
        }
    }
}
