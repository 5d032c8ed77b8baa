/*
 * Shows the supported cultures of an assigned culture manager as a fixed drop-down list and keeps
 * the selection and the manager's current culture in step in both directions. Assigning
 * CultureManager rebuilds the items, wrapping each supported culture. It then selects the current
 * culture, falling back to the neutral culture and then to the first item, and subscribes to the
 * manager's events. A change of supported cultures rebuilds the list, and a change of current
 * culture reselects. A user pick is applied to the manager by executing an
 * ObjectPropertyChangedCommand. Disposal clears the items and unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Privivan.Globalization;
using Privivan.Ui;

namespace Privivan.Ui.Forms;

// ** ToolStripCultureComboBox

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
public class ToolStripCultureComboBox : ToolStripComboBox
{
    /// <summary>
    /// The manager whose SupportedCultures fill the list and whose CurrentCulture is read and
    /// written by the selection.
    /// </summary>
    private IUICultureManager m_objCultureManager;

    public ToolStripCultureComboBox()
    {
        // DropDownList lets the user pick only one of the listed cultures and type no free text.
        base.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new ComboBoxStyle DropDownStyle
    {
        // The getter always reports DropDownList and the setter ignores its value, so the style
        // set in the constructor cannot be changed through this class.
        get { return ComboBoxStyle.DropDownList; }
        set { }
    }

    private void AddCultureManagerListeners(ICultureManager value)
    {
        m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
        m_objCultureManager.SupportedCulturesChanged += CultureManager_SupportedCulturesChanged;
    }

    private void RemoveCultureManagerListeners(ICultureManager value)
    {
        m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
        m_objCultureManager.SupportedCulturesChanged -= CultureManager_SupportedCulturesChanged;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IUICultureManager CultureManager
    {
        get { return m_objCultureManager; }
        set
        {
            // This is a reference comparison. Assigning the same manager again does nothing, so
            // there is no rebuild and no second subscription.
            if ((object)m_objCultureManager != (object)value)
            {
                if (m_objCultureManager != null)
                {
                    // The remove helper works on the field rather than its argument, so it has to
                    // run before the field is replaced.
                    RemoveCultureManagerListeners(m_objCultureManager);
                    m_objCultureManager = null;
                }
                m_objCultureManager = value;
                // The rebuild runs before subscribing. With a null manager it just clears the
                // items.
                BuildControlInternal();
                if (m_objCultureManager != null)
                {
                    AddCultureManagerListeners(m_objCultureManager);
                }
            }
        }
    }

    private void CultureManager_SupportedCulturesChanged(object sender, EventArgs e)
    {
        BuildControlInternal();
    }

    private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
    {
        // Only the selection is moved here. Matching is by LCID in SetCurrentCulture, and nothing
        // is selected if the new culture is not in the list.
        SetCurrentCulture(CultureManager.CurrentCulture);
    }

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                Items.Clear();
                if (m_objCultureManager != null)
                {
                    RemoveCultureManagerListeners(m_objCultureManager);
                    m_objCultureManager = null;
                }
            }
        }
        base.Dispose(bIsDisposing);
    }

    private void BuildControlInternal()
    {
        // Layout of the hosted ComboBox is suspended while items are replaced. The finally block
        // resumes it even if reading the supported cultures throws.
        this.ComboBox.SuspendLayout();
        try
        {
            Items.Clear();
            ICultureManager objCultureManager = CultureManager;
            if (objCultureManager != null)
            {
                for (int i = 0; i < objCultureManager.SupportedCultures.Count; i++)
                {
                    CultureInfo objCulture = objCultureManager.SupportedCultures[i];
                    Items.Add(new CultureInfoWrapper(objCulture));
                }
                SelectCurrentCulture();
            }
        }
        finally
        {
            this.ComboBox.ResumeLayout();
        }
    }

    /// <summary>
    /// Fallback order: the current culture, then the neutral culture, then the first item. With no
    /// items, nothing is selected.
    /// </summary>
    private void SelectCurrentCulture()
    {
        if (m_objCultureManager != null)
        {
            if (SetCurrentCulture(m_objCultureManager.CurrentCulture))
            {
                return;
            }
            if (SetCurrentCulture(m_objCultureManager.NeutralCulture))
            {
                return;
            }
            if (Items.Count > 0)
            {
                SelectedItem = Items[0];
            }
        }
    }

    private bool SetCurrentCulture(CultureInfo objCultureInfo)
    {
        // The cast holds because BuildControlInternal adds only CultureInfoWrapper items.
        for (int i = 0; i < Items.Count; i++)
        {
            CultureInfoWrapper objCultureWrapper = (CultureInfoWrapper)Items[i];
            // Matching is by LCID, not by reference, so a separate CultureInfo instance for the
            // same culture still selects its item. If no item matches, the method returns false
            // and the caller tries its next choice.
            if (objCultureWrapper.Culture.LCID == objCultureInfo.LCID)
            {
                SelectedItem = objCultureWrapper;
                return true;
            }
        }
        return false;
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        CultureInfoWrapper objCurrentWrapper = (CultureInfoWrapper)SelectedItem;
        CultureInfo objCurrentCulture = m_objCultureManager.CurrentCulture;
        CultureInfo objSelectedCulture = objCurrentWrapper.Culture;
        // A command runs only when the selected culture is a different object from the manager's
        // current one. Its callback assigns the manager's CurrentCulture, and its description uses
        // both native names, for example "Change language from 'English' to 'Deutsch'".
        if ((object)objCurrentCulture != (object)objSelectedCulture)
        {
            new ObjectPropertyChangedCommand<ToolStripCultureComboBox, CultureInfo>(m_objCultureManager, this,
                (_, objCulture) => { m_objCultureManager.CurrentCulture = objCulture; }, objCurrentCulture, objSelectedCulture,
                string.Format("Change language from '{0}' to '{1}'", objCurrentCulture.NativeName, objSelectedCulture.NativeName)).Execute();
        }
        // Base runs after the command has executed, so SelectedIndexChanged handlers already see
        // the manager's new culture.
        base.OnSelectedIndexChanged(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
    }
}
