using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// The host's default answer to the text services' OLE questions: embedded objects get a new
    /// compound file in memory, insertions, deletions and data are accepted, and the engine keeps
    /// its own clipboard, drag effect and context menu behaviour.
    /// </summary>
    public class OleCallback : NativeMethods.IRichEditOleCallback
    {
        public virtual int GetNewStorage(out NativeMethods.IStorage ret)
        {
            NativeMethods.ILockBytes objLockBytes = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true);

            try
            {
                ret = NativeMethods.StgCreateDocfileOnILockBytes(objLockBytes, NativeMethods.STGM.STGM_CREATE | NativeMethods.STGM.STGM_READWRITE | NativeMethods.STGM.STGM_SHARE_EXCLUSIVE, 0);
            }
            finally
            {
                // The storage holds its own reference on the bytes.
                Marshal.ReleaseComObject(objLockBytes);
            }

            return NativeMethods.S_OK;
        }

        public virtual int GetInPlaceContext(IntPtr lplpFrame, IntPtr lplpDoc, IntPtr lpFrameInfo)
        {
            return NativeMethods.E_NOTIMPL;
        }

        public virtual int ShowContainerUI(bool fShow)
        {
            return NativeMethods.S_OK;
        }

        public virtual int QueryInsertObject(ref Guid lpclsid, IntPtr lpstg, int cp)
        {
            return NativeMethods.S_OK;
        }

        public virtual int DeleteObject(IntPtr lpoleobj)
        {
            return NativeMethods.S_OK;
        }

        public virtual int QueryAcceptData(IDataObject lpdataobj, IntPtr lpcfFormat, int reco, int fReally, IntPtr hMetaPict)
        {
            return NativeMethods.S_OK;
        }

        public virtual int ContextSensitiveHelp(bool fEnterMode)
        {
            return NativeMethods.E_NOTIMPL;
        }

        /// <summary>E_NOTIMPL: the engine puts its own data object on the clipboard.</summary>
        public virtual int GetClipboardData(IntPtr lpchrg, int reco, IntPtr lplpdataobj)
        {
            return NativeMethods.E_NOTIMPL;
        }

        /// <summary>The effect the engine proposes stays as it is.</summary>
        public virtual int GetDragDropEffect(bool fDrag, int grfKeyState, ref int pdwEffect)
        {
            return NativeMethods.S_OK;
        }

        /// <summary>No context menu of the host's own.</summary>
        public virtual int GetContextMenu(short seltype, IntPtr lpoleobj, IntPtr lpchrg, out IntPtr hmenu)
        {
            hmenu = IntPtr.Zero;
            return NativeMethods.E_NOTIMPL;
        }
    }
}
