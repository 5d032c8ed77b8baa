/*
 * Extension methods for ToolStripItem. They walk the OwnerItem chain to the outermost item and its
 * owning ToolStrip, test design mode along that chain, and fetch the owner's renderer. Calls to
 * the methods marked Conditional("DEBUG") are left out of builds without the DEBUG symbol.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Privivan;

namespace Privivan.Ui.Forms;

public static class ToolStripUtility
{
    public static ToolStrip GetTopLevelToolStrip(this ToolStripItem objItem)
    {
        // Example: for an Open item in the drop-down of a File item on a menu strip,
        // Open.OwnerItem is File and File.OwnerItem is null, so the result is File.Owner, the menu
        // strip. The result is null if the outermost item has no owner.
        ToolStripItem objOwnerItem = objItem.OwnerItem;
        while (objOwnerItem != null)
        {
            objItem = objOwnerItem;
            objOwnerItem = objItem.OwnerItem;
        }
        return objItem.Owner;
    }

    public static T GetTopLevelToolStrip<T>(this ToolStripItem objItem) where T : ToolStrip
    {
        // A strip of another type makes the cast throw InvalidCastException, while a null strip
        // returns null.
        return (T)GetTopLevelToolStrip(objItem);
    }

    public static bool IsDesignMode(this ToolStripItem objItem)
    {
        // An item with no site is not being designed, so the result is false.
        ISite objSite = objItem.Site;
        if (objSite != null)
        {
            if (objSite.DesignMode)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsParentDesignMode(this ToolStripItem objItem)
    {
        // Checks the item itself, then each owner item up the chain, then the top-level strip
        // through ControlUtility.IsDesignMode.
        if (IsDesignMode(objItem))
        {
            return true;
        }
        ToolStripItem objOwnerItem = objItem.OwnerItem;
        while (objOwnerItem != null)
        {
            if (IsDesignMode(objOwnerItem))
            {
                return true;
            }
            objItem = objOwnerItem;
            objOwnerItem = objItem.OwnerItem;
        }
        ToolStrip objOwner = objItem.Owner;
        if (objOwner != null)
        {
            if (ControlUtility.IsDesignMode(objOwner))
            {
                return true;
            }
        }
        return false;
    }

    public static bool TryGetRenderer(this ToolStripItem objItem, out ToolStripRenderer objOutRenderer)
    {
        ToolStrip objOwner = objItem.Owner;
        if (objOwner != null)
        {
            // Returns true only when there is an owner and its renderer is not null. Otherwise the
            // out value is null.
            objOutRenderer = objOwner.Renderer;
            if (objOutRenderer != null)
            {
                return true;
            }
        }
        objOutRenderer = null;
        return false;
    }

    [Conditional("DEBUG")]
    public static void ValidateNotDisposed(this ToolStripItem objItem)
    {
        if (objItem.IsDisposed)
        {
            // Uses the item's name, or its type name when the name is null, as the object name in
            // the exception.
            throw new ObjectDisposedException(objItem.Name ?? objItem.GetType().Name, "The item is disposed!");
        }
    }

    [Conditional("DEBUG")]
    public static void ValidateNoListeners(this ToolStripItem objItem, MulticastDelegate objDelegate)
    {
        if (IsParentDesignMode(objItem))
        {
            return;
        }
    }

    [Conditional("DEBUG")]
    public static void ValidateEventListeners(this ToolStripItem objItem, MulticastDelegate objDelegate)
    {
        if (IsParentDesignMode(objItem))
        {
            return;
        }
    }
}
