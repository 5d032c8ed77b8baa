using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms;

/// <summary>
/// Provides an extended UserControl that supports dragging to other controls and windows using the
/// .NET/OLE bridge, and enhancing the extra APIs supplied by <see cref="Control"/> with Windows as well.
/// </summary>
public abstract class DragDropControl : DisposableUserControl, IDropTarget
{
    public const bool DefaultAllowDrop = false;

    [NonSerialized]
    EDropState m_intDropState = EDropState.None;
    bool m_bAllowDrop;
    bool m_bIsDropRegistered;

    /// <summary>
    /// Constructor.
    /// </summary>
    protected DragDropControl()
    {
        // The base AllowDrop is kept false so that WinForms never registers its own drop target;
        // registration goes through SetAcceptDropsInternal, which uses CustomDataObjectDropTarget.
        base.AllowDrop = false;
    }

    [DefaultValue(false)]
    public override Boolean AllowDrop
    {
        get => m_bAllowDrop;
        set
        {
            // The stored flag is rolled back if registration fails, so it keeps matching the real
            // state of the window.
            if (value != m_bAllowDrop)
            {
                m_bAllowDrop = value;
                if (IsHandleCreated)
                {
                    try { SetAcceptDropsInternal(value); }
                    catch (Exception e) { m_bAllowDrop = !value; throw ExceptionUtility.PreserveStackTrace(e); }
                }
            }
        }
    }

    /// <summary>
    /// Register for OLE dragdrop support.
    ///
    /// After either setting AllowDrop to true, or OnHandleCreated called while in AllowDrop, you must then Register or this won't work.
    /// </summary>
    void SetAcceptDropsInternal(Boolean bAccept)
    {
        // The registered flag keeps RegisterDragDrop and RevokeDragDrop strictly paired for each
        // handle.
        if (IsHandleCreated && bAccept != m_bIsDropRegistered)
        {
            try
            {
                if (bAccept)
                {
                    NativeMethods.RegisterDragDrop(Handle, new CustomDataObjectDropTarget(this));
                }
                else
                {
                    NativeMethods.RevokeDragDrop(Handle);
                }
                m_bIsDropRegistered = bAccept;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("DragDrop failed!", e);
            }
        }
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        if (IsHandleCreated)
        {
            // A handle can be recreated, so registration is repeated for each new handle.
            SetAcceptDropsInternal(AllowDrop);
        }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        base.OnHandleDestroyed(e);

        // The drop target is revoked when the handle is destroyed, so a new handle can register
        // again.
        SetAcceptDropsInternal(false);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    EDropState DropState => m_intDropState;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean IsDragSource => (DropState & EDropState.DragSource) == EDropState.DragSource;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean IsDropTarget => (DropState & EDropState.DropTarget) == EDropState.DropTarget;

    /*
     * IMPORTANT NOTE:
     * 
     * To support Drag & Drop it is also extremely important to note that if you call "this.DoDragDrop", then
     * it is the responsibility of the caller to set the additional drag source attributes: drag bitmaps, titles,
     * messages and so on.  There are many Drag & Drop APIs available but the only one that guarantees cross
     * app and .NET/OLE compatibility is MSDragSourceHelper.  However, for most of
     * our purposes, it is sufficient to rely solely on the MSDragSourceHelper's DataObject enhancements to
     * the OLE DataObject class and not the DragDrop class.  However, for this class they do share nearly identical
     * functionality.
     */

    /// <remarks>
    /// Condition for dragging to other controls : You have ensured the form is ready to accept drags with AllowDrop = true, have created the form, and have called this to start the drag. This is important for both.
    /// Condition for dragging to other applications: You MUST have ensured OleInitialize has been called, mark your Main with [STAThread], and have used ShowDialog not Show for dragging to other applications (forms are single threaded).
    /// </remarks>
    public DragDropEffects DoDragDrop(IDataObject objDataObject, DragDropEffects intAllowedEffects)
    {
        // The flag is set for the whole modal drag and cleared on every exit, including
        // exceptions.
        m_intDropState |= EDropState.DragSource;
        try
        {
            return base.DoDragDrop(objDataObject, intAllowedEffects);
        }
        finally
        {
            m_intDropState &= ~EDropState.DragSource;
        }
    }

    #region IDropTarget Members

    void IDropTarget.OnDragEnter(DragEventArgs e)
    {
        m_intDropState |= EDropState.DropTarget;
        OnDragEnter(e);
    }

    /// <summary>
    /// The flag is cleared after the handler runs, so IsDropTarget remains true while the drop is
    /// being handled.
    /// </summary>
    void IDropTarget.OnDragDrop(DragEventArgs e)
    {
        OnDragDrop(e);
        m_intDropState &= ~EDropState.DropTarget;
    }

    void IDropTarget.OnDragLeave(EventArgs e)
    {
        m_intDropState &= ~EDropState.DropTarget;
        OnDragLeave(e);
    }

    #endregion

    protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
    {
        base.OnQueryContinueDrag(e);

        // The flag is recalculated on every query, so it is cleared as soon as the drag is
        // cancelled or dropped, before DoDragDrop returns.
        if (e.Action == DragAction.Continue)
        {
            m_intDropState |= EDropState.DragSource;
        }
        else
        {
            m_intDropState &= ~EDropState.DragSource;
        }
    }

    protected override void Dispose(Boolean bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                m_intDropState = EDropState.None;
            }
        }
        base.Dispose(bIsDisposing);
    }
}
