/*
 * Records a property grid selection as an undo block. Begin creates the block with a snapshot of
 * the selected objects, taken from the IUIPropertyGridService if the service provider offers one
 * or from a given list, and passes it to BeginCore, whose IDisposable ends the block. On disposal
 * the snapshot becomes the grid's current selection, and ExecuteEnd runs. The base class receives
 * two callbacks. BeforeCallback suspends value refresh in the grid, and AfterCallback assigns the
 * captured selection when it differs and resumes refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Privivan.Diagnostics;
using Privivan.Collections;

namespace Privivan.Ui.Forms;

// ** UIUndoPropertyGridSelectedObjects

public sealed class UIUndoPropertyGridSelectedObjects : ObjectUndoBlockBase<Control>
{
    /// <summary>
    /// The description both Begin overloads pass to the base block.
    /// </summary>
    private const string DefaultDescription = "Selection changed";

    private object[] m_arrSelectedObjects;

    private UIUndoPropertyGridSelectedObjects(IServiceProvider objServiceProvider, Control objControl, string strDescription) :
        base(objServiceProvider, objControl, strDescription)
    {
        // The snapshot is null when the service provider offers no property grid service.
        this.m_arrSelectedObjects = (objServiceProvider.TryGetService(out IUIPropertyGridService objPropertyGridService) == true) ? objPropertyGridService.SelectedObjects : null;
    }

    private UIUndoPropertyGridSelectedObjects(IServiceProvider objServiceProvider, Control objControl, string strDescription, IList<object> objOldSelectedObjects) :
        base(objServiceProvider, objControl, strDescription)
    {
        // ToArray copies the given list, so later changes to the caller's list do not alter the
        // snapshot. A null list throws.
        this.m_arrSelectedObjects = objOldSelectedObjects.ToArray();
    }

    public override ObjectChangedCommand<Control>.ObjectChangedCallback BeforeCallback
    {
        get
        {
            IServiceProvider objServiceProvider = ServiceProvider;
            // The service is looked up again each time the callback runs, so a service that is
            // missing at that point is simply skipped.
            return new ObjectChangedCommand<Control>.ObjectChangedCallback((objControl) =>
            {
                if (objServiceProvider.TryGetService(out IUIPropertyGridService objPropertyGridService) == true)
                {
                    objPropertyGridService.SuspendValueRefresh();
                }
            });
        }
    }

    public override ObjectChangedCommand<Control>.ObjectChangedCallback AfterCallback
    {
        get
        {
            IServiceProvider objServiceProvider = ServiceProvider;
            // The array is captured when the property is read. Dispose clearing the field later
            // does not affect a callback that was already built.
            object[] arrNewSelectedObjects = this.m_arrSelectedObjects;
            return new ObjectChangedCommand<Control>.ObjectChangedCallback((objControl) =>
            {
                if (objServiceProvider.TryGetService(out IUIPropertyGridService objPropertyGridService) == true)
                {
                    // Reassignment is skipped when the grid already shows the same items. The
                    // inner suspend and resume wrap the reassignment and the expansion of initial
                    // properties.
                    if (ListUtility.EqualItems(objPropertyGridService.SelectedObjects, arrNewSelectedObjects) == false)
                    {
                        objPropertyGridService.SuspendValueRefresh();
                        try
                        {
                            objPropertyGridService.SelectedObjects = arrNewSelectedObjects;
                            objPropertyGridService.ExpandInitialProperties();
                        }
                        finally
                        {
                            objPropertyGridService.ResumeValueRefresh(true);
                        }
                    }
                    // This resume pairs with the suspend made in BeforeCallback when both
                    // callbacks run.
                    objPropertyGridService.ResumeValueRefresh(true);
                }
            });
        }
    }

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                IUIPropertyGridService objPropertyGridService;
                if (ServiceProvider.TryGetService(out objPropertyGridService) == true)
                {
                    // Replaces the start snapshot with the selection at the end of the block
                    // before ExecuteEnd runs. If the service is missing, the start snapshot is
                    // kept.
                    this.m_arrSelectedObjects = objPropertyGridService.SelectedObjects;
                }
                ExecuteEnd();
                // Cleared only after ExecuteEnd, which reads it through AfterCallback.
                this.m_arrSelectedObjects = null;
            }
        }
        base.Dispose(bIsDisposing);
    }

    public static IDisposable Begin(IServiceProvider objServiceProvider, Control objControl)
    {
        // Snapshots the grid's current selection as the block starts.
        return BeginCore(new UIUndoPropertyGridSelectedObjects(objServiceProvider, objControl, DefaultDescription));
    }

    public static IDisposable Begin(IServiceProvider objServiceProvider, Control objControl, IList<object> objSelectedObjects)
    {
        // Uses the caller's list as the snapshot instead of reading the grid.
        return BeginCore(new UIUndoPropertyGridSelectedObjects(objServiceProvider, objControl, DefaultDescription, objSelectedObjects));
    }
}
