using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Privivan.Reflection;
using Privivan.Ui;
namespace Privivan.Globalization.Design;
/// <summary>
///     Rappresenta un editor per effettuare l'edit di una GlobalizedString.
/// </summary>
[Obfuscation(Feature = "renaming", Exclude = true)]
[Serializable]
public class GlobalizedStringEditor : UITypeEditor
{
    public GlobalizedStringEditor() 
    {
    }
    public override bool GetPaintValueSupported(ITypeDescriptorContext objContext)
    {
        // Painting is never supported; a null context throws rather than returning false.
        return objContext is null ? throw new ArgumentNullException(nameof(objContext)) : false;
    }
    /// <summary>
    ///     Verifica se il contesto passato in ingresso contiene una istanza
    ///     riferita a multipli valori.
    /// </summary>
    /// <param name="objContext">Contesto da validare.</param>
    /// <returns>
    ///     <b>true</b> se il contesto contiene più di un'istanza,
    ///     <b>false</b> altrimenti.
    /// </returns>
    protected bool IsMultiEdit(ITypeDescriptorContext objContext)
    {
        if (objContext is null)
        {
            throw new ArgumentNullException(nameof(objContext));
        }

        if (objContext.Instance is null)
        {
            throw new ArgumentNullException(nameof(objContext), "Instance is null!");
        }

        // Only a multi-edit manager holding more than one component counts as multi-edit; any
        // other instance yields false.
        return objContext.Instance is UIMultiEditManager objEditor && (objEditor.Components.Count > 1);
    }
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext)
    {
        if (objContext is null)
        {
            throw new ArgumentNullException(nameof(objContext));
        }

        if (objContext.Instance is null)
        {
            throw new ArgumentNullException(nameof(objContext), "Instance is null!");
        }

        // With several objects selected the edit style is None, so the dialog cannot be opened.
        return IsMultiEdit(objContext) ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
    }
    public override object EditValue(ITypeDescriptorContext objContext, IServiceProvider objServiceProvider, object value)
    {
        var objEditorService = ServiceProviderUtility.GetService<IWindowsFormsEditorService>(objServiceProvider);
        if (objEditorService is null)
        {
            // Without an editor service the value is returned unchanged.
            return value;
        }

        var objGlobalizedString = value as GlobalizedString;
        // The dialog edits a clone, or a new string when there is none, so a cancelled dialog
        // leaves the original untouched.
        var objGlobString = objGlobalizedString is null ? new GlobalizedString() : objGlobalizedString.Clone();
        var objUIManager = UIManagerUtility.GetRequiredUIManager(TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext));
        using (var objDlg = new GlobalizedStringEditorDialog(objGlobString, objUIManager.CultureManager))
        {
            // The clone is returned only on OK; otherwise the original instance comes back.
            return objEditorService.ShowDialog(objDlg) != DialogResult.OK ? objGlobalizedString : (object)objGlobString;
        }
    }
}
