/*
 * Makes the face of a split button mirror its default drop-down item: the item's text passed
 * through TextFormat, its image and its tooltip. The default item follows the drop-down. The first
 * item added becomes the default, removing the default promotes the first remaining item or clears
 * it, and clicking an item makes it the default. EndInit picks the first item when initialization
 * left none, and every change of default item refreshes the face.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms;

// ** ToolStripSplitButtonEx

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
public class ToolStripSplitButtonEx : ToolStripSplitButton, ISupportInitialize
{
    /// <summary>
    /// "{0}" shows the item's text unchanged. With TextFormat "Open {0}" and an item named "File",
    /// the button reads "Open File".
    /// </summary>
    public const string DefaultTextFormat = "{0}";
    private string m_strTextFormat = DefaultTextFormat;

    public ToolStripSplitButtonEx()
    {
        // Subscribed here for the button's lifetime and removed in Dispose.
        DropDown.ItemAdded += DropDown_ItemAdded;
        DropDown.ItemRemoved += DropDown_ItemRemoved;
    }

    private void DropDown_ItemRemoved(object sender, ToolStripItemEventArgs e)
    {
        // Runs after the removal, so Items[0] is the first remaining item, and an empty list
        // clears the face.
        if ((object)e.Item == (object)DefaultItem)
        {
            if (DropDown.Items.Count > 0)
            {
                DefaultItem = DropDown.Items[0];
            }
            else
            {
                DefaultItem = null;
            }
        }
    }

    private void DropDown_ItemAdded(object sender, ToolStripItemEventArgs e)
    {
        // A count of 1 after an add means the list was empty, so the only item becomes the
        // default.
        if (DropDown.Items.Count == 1)
        {
            DefaultItem = e.Item;
        }
    }

    [DisplayName("Text Format")]
    [Localizable(true)]
    [DefaultValue(DefaultTextFormat)]
    public string TextFormat
    {
        get { return m_strTextFormat; }
        set
        {
            if (value != m_strTextFormat)
            {
                m_strTextFormat = value;
                UpdateDefaultItemInternal();
            }
        }
    }

    [Browsable(false)]
    [DefaultValue(null)]
    public new ToolStripItem DefaultItem
    {
        get { return base.DefaultItem; }
        set
        {
            // This is a reference comparison, so assigning the same item skips the face refresh.
            if ((object)DefaultItem != (object)value)
            {
                base.DefaultItem = value;
                UpdateDefaultItemInternal();
            }
        }
    }

    /// <summary>
    /// Sealed and only calling base, so derived classes cannot override it.
    /// </summary>
    protected sealed override void OnDefaultItemChanged(EventArgs e)
    {
        base.OnDefaultItemChanged(e);
    }

    private void UpdateDefaultItemInternal()
    {
        ToolStripItem objDefaultItem = DefaultItem;
        if (objDefaultItem != null)
        {
            Text = string.Format(TextFormat, objDefaultItem.Text);
            Image = objDefaultItem.Image;
            ToolTipText = objDefaultItem.ToolTipText;
        }
        else
        {
            // With no default item, the text, image and tooltip are all cleared.
            Text = null;
            Image = null;
            ToolTipText = null;
        }
    }

    protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
    {
        base.OnDropDownItemClicked(e);
        DefaultItem = e.ClickedItem;
        // The setter refreshes only when the item changes. This explicit refresh also covers
        // clicking the item that is already the default.
        UpdateDefaultItemInternal();
    }

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                if (DropDown != null)
                {
                    DropDown.ItemAdded -= DropDown_ItemAdded;
                    DropDown.ItemRemoved -= DropDown_ItemRemoved;
                }
                // The format string is released only after the handlers are detached, and base
                // disposal follows.
                m_strTextFormat = null;
            }
        }
        base.Dispose(bIsDisposing);
    }

    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit()
    {
        // Designer code adds the drop-down items during initialization. If none became the default
        // through ItemAdded, the first one is picked here.
        if (DefaultItem == null && DropDownItems.Count > 0)
        {
            DefaultItem = DropDownItems[0];
        }
    }
}
