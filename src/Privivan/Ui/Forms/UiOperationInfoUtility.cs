/*
 * Carries out a delete on any operation control, and tells the user when the delete cannot happen.
 */
using System.Windows.Forms;
using Privivan.Ui;
using System.Linq;

namespace Privivan.Ui.Forms
{
    public static class UiOperationInfoUtility
    {
        public static bool DeleteSpecial(this IUiOperationControl objInfo, IWin32Window objOwner)
        {
            // If a plain delete is possible it runs, and the method returns true.
            if(objInfo.CanDelete)
            {
                objInfo.Delete();
                return true;
            }
            else if(objInfo.IsInUse)
            {
                // The in-use objects are read into an array before the dialog is built, and the
                // dialog shows them to the user.
                IUIObjectInUse[] arrObjectsInUse = objInfo.GetInUse().ToArray();
                using(ObjectsInUseDialog objObjectsInUseDialog = new ObjectsInUseDialog())
                {
                    objObjectsInUseDialog.ObjectsInUse = arrObjectsInUse;
                    objObjectsInUseDialog.ShowDialog(objOwner);
                }
            }
            else
            {
                MessageBox.Show(objOwner, "The selected items can not be deleted!"
                    , "Delete", MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }
            // Every path except a completed delete returns false.
            return false;
        }
    }
}
