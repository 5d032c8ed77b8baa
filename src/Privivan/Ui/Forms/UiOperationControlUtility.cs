/*
 * Finds which control should handle each requested clipboard or delete operation, by following the
 * ActiveControl chain down from a parent. The innermost active control is tried first. A control
 * that can do an operation records itself in a UiOperationInfo and clears that flag. Operations
 * that are still unclaimed then fall back to the enclosing containers as the recursion unwinds.
 */
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    public static class UiOperationControlUtility
    {
        /// <summary>
        /// Returns an info object whether or not every operation was claimed; unclaimed operations
        /// keep null targets, so their Can... properties report false.
        /// </summary>
        public static UiOperationInfo GetActiveControl(Control objParent, EUiOperation intMode)
        {
            UiOperationInfo objInfo = new UiOperationInfo();
            TryGetActiveControlInternal(objParent, intMode, objInfo);
            return objInfo;
        }

        private static bool TryGetActiveControlInternal(Control objItem, EUiOperation intMode, UiOperationInfo objInfo)
        {
            return TryGetActiveControlInternal(objItem, ref intMode, objInfo);
        }

        /// <summary>
        /// The mode is passed by ref, so flags cleared by inner controls stay cleared for the outer
        /// levels. A true result means nothing is left to claim and ends the search early.
        /// </summary>
        private static bool TryGetActiveControlInternal(Control objItem, ref EUiOperation intMode, UiOperationInfo objInfo)
        {
            object objControl = objItem;

            if(objControl is IContainerControl)
            {
                IContainerControl objContainer = (IContainerControl)objControl;
                if(objContainer.ActiveControl != null)
                {
                    // The child is recursed into before this container is checked, so focused
                    // inner controls win over their parents.
                    if(TryGetActiveControlInternal(objContainer.ActiveControl, ref intMode, objInfo))
                    {
                        return true;
                    }
                }
            }
            else if(objControl is TextBoxBase)
            {
                // Text boxes are wrapped in UiOperationTextBox so they can be handled like any
                // other operation control.
                objControl = new UiOperationTextBox((TextBoxBase)objItem);
            }
            IUiOperationControl objOperationControl = objControl as IUiOperationControl;
            if(objOperationControl != null)
            {
                if((intMode & EUiOperation.Copy) == EUiOperation.Copy)
                {
                    if(objOperationControl.CanCopy)
                    {
                        objInfo.SetCopyTarget(objOperationControl);
                        // Once a flag is cleared, no outer container can overwrite the target just
                        // set for that operation.
                        intMode &= ~EUiOperation.Copy;
                    }
                }
                if((intMode & EUiOperation.CopySpecial) == EUiOperation.CopySpecial)
                {
                    if(objOperationControl.CanCopySpecial)
                    {
                        objInfo.SetCopySpecialTarget(objOperationControl);
                        intMode &= ~EUiOperation.CopySpecial;
                    }
                }

                if((intMode & EUiOperation.Cut) == EUiOperation.Cut)
                {
                    if(objOperationControl.CanCut)
                    {
                        objInfo.SetCutTarget(objOperationControl);
                        intMode &= ~EUiOperation.Cut;
                    }
                }

                if((intMode & EUiOperation.Paste) == EUiOperation.Paste)
                {
                    if(objOperationControl.CanPaste)
                    {
                        objInfo.SetPasteTarget(objOperationControl); 
                        intMode &= ~EUiOperation.Paste;
                    }
                }
                if((intMode & EUiOperation.PasteSpecial) == EUiOperation.PasteSpecial)
                {
                    if(objOperationControl.CanPasteSpecial)
                    {
                        objInfo.SetPasteSpecialTarget(objOperationControl); 
                        intMode &= ~EUiOperation.PasteSpecial;
                    }
                }
                if((intMode & EUiOperation.Delete) == EUiOperation.Delete)
                {
                    // When the DeleteSpecial flag is requested too, a target is accepted if it can
                    // delete even while in use. In either case only the Delete flag is cleared.
                    if((intMode & EUiOperation.DeleteSpecial) == EUiOperation.DeleteSpecial)
                    {
                        if(objOperationControl.CanDeleteSpecial(ECanDeleteSpecialOptions.AllowInUse))
                        {
                            objInfo.SetDeleteTarget(objOperationControl); 
                            intMode &= ~EUiOperation.Delete;
                        }
                    }
                    else if(objOperationControl.CanDelete)
                    {
                        objInfo.SetDeleteTarget(objOperationControl); 
                        intMode &= ~EUiOperation.Delete;
                    }
                }
            }
            return (intMode == EUiOperation.None);
        }
    }
}
