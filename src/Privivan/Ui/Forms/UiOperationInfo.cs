/*
 * Holds a separate target control for each of cut, copy, copy special, paste, paste special and
 * delete, and acts as a single IUiOperationControl that forwards each call to its target.
 * UiOperationControlUtility fills the targets; callers then use this object in place of any one
 * control. Each Can... check asks the target again at call time, and calling an operation with no
 * able target throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    public class UiOperationInfo : IUiOperationControl
    {
        /// <summary>
        /// Each field may be null when no control claimed that operation.
        /// </summary>
        private IUiOperationControl m_objCutTarget;
        private IUiOperationControl m_objCopyTarget;
        private IUiOperationControl m_objCopySpecialTarget;
        private IUiOperationControl m_objPasteTarget;
        private IUiOperationControl m_objPasteSpecialTarget;
        private IUiOperationControl m_objDeleteTarget;

        public UiOperationInfo()
        {
        }

        #region CUT
        public void SetCutTarget(IUiOperationControl objTarget)
        {
            m_objCutTarget = objTarget;
        }

        public void Cut()
        {
            // The target's own CanCut is checked again here, because its state can change after
            // the lookup.
            if(!CanCut)
            {
                throw new NotSupportedException("Cut is not supported!");
            }
            m_objCutTarget.Cut(); 
        }

        public bool CanCut
        {
            get
            {
                return (m_objCutTarget != null) && m_objCutTarget.CanCut;
            }
        }
        #endregion

        #region COPY
        public void SetCopyTarget(IUiOperationControl objTarget)
        {
            m_objCopyTarget = objTarget;
        }

        public void Copy(bool bShouldCopy = false)
        {
            if(!CanCopy)
            {
                throw new NotSupportedException("Copy is not supported!");
            }
            m_objCopyTarget.Copy();
        }

        public bool CanCopy
        {
            get
            {
                return (m_objCopyTarget != null) && m_objCopyTarget.CanCopy;
            }
        }
        #endregion

        #region COPY_SPECIAL
        public void SetCopySpecialTarget(IUiOperationControl objTarget)
        {
            m_objCopySpecialTarget = objTarget;
        }

        public void CopySpecial()
        {
            if(!CanCopySpecial)
            {
                throw new NotSupportedException("CopySpecial is not supported!");
            }
            m_objCopySpecialTarget.CopySpecial();
        }

        public bool CanCopySpecial
        {
            get
            {
                return (m_objCopySpecialTarget != null) && m_objCopySpecialTarget.CanCopySpecial;
            }
        }
        #endregion

        #region Paste
        public void SetPasteTarget(IUiOperationControl objTarget)
        {
            m_objPasteTarget = objTarget;
        }

        public void Paste()
        {
            if(!CanPaste)
            {
                throw new NotSupportedException("Paste is not supported!");
            }
            m_objPasteTarget.Paste();
        }

        public bool CanPaste
        {
            get
            {
                return (m_objPasteTarget != null) && m_objPasteTarget.CanPaste;
            }
        }
        #endregion
        
        #region PASTE_SPECIAL
        public void SetPasteSpecialTarget(IUiOperationControl objTarget)
        {
            m_objPasteSpecialTarget = objTarget;
        }

        public void PasteSpecial()
        {
            if(!CanPasteSpecial)
            {
                throw new NotSupportedException("PasteSpecial is not supported!");
            }
            m_objPasteSpecialTarget.PasteSpecial();
        }

        public bool CanPasteSpecial
        {
            get
            {
                return (m_objPasteSpecialTarget != null) && m_objPasteSpecialTarget.CanPasteSpecial;
            }
        }
        #endregion

        #region DELETE

        public void SetDeleteTarget(IUiOperationControl objTarget)
        {
            m_objDeleteTarget = objTarget;
        }

        /// <summary>
        /// The delete target also answers the special-delete and in-use queries.
        /// </summary>
        public bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
        {
            return (m_objDeleteTarget != null) && m_objDeleteTarget.CanDeleteSpecial(intOptions);
        }

        public void Delete()
        {
            if(!CanDelete)
            {
                throw new NotSupportedException("Delete is not supported!");
            }
            m_objDeleteTarget.Delete(); 
        }

        public bool CanDelete
        {
            get
            {
                return (m_objDeleteTarget != null) && m_objDeleteTarget.CanDelete;
            }
        }

        /// <summary>
        /// Reports false when there is no delete target.
        /// </summary>
        public bool IsInUse
        {
            get
            {
                return (m_objDeleteTarget != null) && m_objDeleteTarget.IsInUse;
            }
        }

        public IEnumerable<IUIObjectInUse> GetInUse()
        {
            // Throws unless the delete target reports objects in use; the list returned comes from
            // that target.
            if(!IsInUse)
            {
                throw new NotSupportedException("GetInUse is not supported!");
            }
            return m_objDeleteTarget.GetInUse();
        }
        #endregion
    }
}
