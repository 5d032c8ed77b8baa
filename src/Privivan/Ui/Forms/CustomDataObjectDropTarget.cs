/*
 * Bridges OLE drop-target callbacks to a .NET IDropTarget owner. OleDragEnter wraps the COM data
 * object, and OleDragOver reuses that wrapper; OleDragLeave or OleDrop dispose of it. Each event
 * gets the OLE-allowed effects plus the effect the owner chose on the previous event. The owner's
 * new choice is written back to OLE through pdwEffect.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms;

public sealed class CustomDataObjectDropTarget : NativeMethods.IOleDropTarget
{
    readonly IDropTarget m_objOwner;
    ICustomDataObject m_objLastDataObject = null;
    /// <summary>
    /// Passed to DragEventArgs as the starting effect, so the owner sees its previous choice. It is
    /// reset to None after a drop.
    /// </summary>
    DragDropEffects m_intLastEffect = 0;

    public CustomDataObjectDropTarget(IDropTarget objOwner)
    {
        m_objOwner = objOwner;
    }

    #region IOleDropTarget Members

    public Int32 OleDragEnter([In][MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject, [In][MarshalAs(UnmanagedType.U4)] Int32 grfKeyState, [In] NativeMethods.POINT pt, [In][Out] ref NativeMethods.DROPEFFECT pdwEffect)
    {
        m_objLastDataObject = CustomDataObjectUtility.GetCustomDataObject(objComDataObject, ECustomDataObjectSource.OleDragDrop);
        var objArgs = new DragEventArgs(m_objLastDataObject, grfKeyState, pt.x, pt.y, (DragDropEffects)pdwEffect, m_intLastEffect);
        m_objOwner.OnDragEnter(objArgs);
        // OLE reads this ref value to pick the cursor and to tell the source which effect applies.
        pdwEffect = (NativeMethods.DROPEFFECT)objArgs.Effect;
        m_intLastEffect = objArgs.Effect;
        return NativeMethods.S_OK;
    }

    public Int32 OleDragOver([In][MarshalAs(UnmanagedType.U4)] Int32 grfKeyState, [In] NativeMethods.POINT pt, [In][Out] ref NativeMethods.DROPEFFECT pdwEffect)
    {
        // Uses the wrapper stored by OleDragEnter, so it is null if no enter preceded this call.
        var objArgs = new DragEventArgs(m_objLastDataObject, grfKeyState, pt.x, pt.y, (DragDropEffects)pdwEffect, m_intLastEffect);
        m_objOwner.OnDragOver(objArgs);
        pdwEffect = (NativeMethods.DROPEFFECT)objArgs.Effect;
        m_intLastEffect = objArgs.Effect;
        return NativeMethods.S_OK;
    }

    public Int32 OleDragLeave()
    {
        m_objOwner.OnDragLeave(EventArgs.Empty);
        if (m_objLastDataObject != null)
        {
            m_objLastDataObject.Dispose();
            m_objLastDataObject = null;
        }
        return NativeMethods.S_OK;
    }

    public Int32 OleDrop([In][MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject, [In][MarshalAs(UnmanagedType.U4)] Int32 grfKeyState, [In] NativeMethods.POINT pt, [In][Out] ref NativeMethods.DROPEFFECT pdwEffect)
    {
        // The drop gets a fresh wrapper that is disposed once OnDragDrop returns, so handlers must
        // not keep the data object.
        using (var objDataObject = CustomDataObjectUtility.GetCustomDataObject(objComDataObject, ECustomDataObjectSource.OleDragDrop))
        {
            var objArgs = new DragEventArgs(objDataObject, grfKeyState, pt.x, pt.y, (DragDropEffects)pdwEffect, m_intLastEffect);
            m_objOwner.OnDragDrop(objArgs);
            pdwEffect = (NativeMethods.DROPEFFECT)objArgs.Effect;
        }
        m_intLastEffect = DragDropEffects.None;
        if (m_objLastDataObject != null)
        {
            m_objLastDataObject.Dispose();
            m_objLastDataObject = null;
        }
        return NativeMethods.S_OK;
    }

    #endregion
}
