/*
 * Property-grid editor that shows a protocol icon beside a string value and, when its button is
 * clicked, opens that value through the shell instead of editing it. GetEditStyle offers the modal
 * button only when the http protocol is registered. EditValue then launches the URL and always
 * returns the incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Privivan.ComponentModel.Design;
using Privivan.Ui.Forms;

namespace Privivan.Net.Design;
/// <summary>
/// Editor for <see href="System.String"/> properties of HTTP URL type.
/// </summary>
/// <seealso cref="Privivan.ComponentModel.Design.UITypeEditorWithStaticImage" />
public class UrlEditor : UITypeEditorWithStaticImage
{
    public UrlEditor()
    {
    }

    protected override System.Drawing.Image GetImage()
    {
        return HttpProtocolUtility.SafeImage;
    }

    protected override bool ShouldPaintValue(PaintValueEventArgs e)
    {
        // Non-string values become null here, so only a non-blank string gets the icon painted;
        // for example "   " paints nothing.
        var url = e.Value as string;
        if (!string.IsNullOrWhiteSpace(url))
        {
            return true;
        }
        return false;
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        if (HttpProtocolUtility.IsHttpProtocolRegistered)
        {
            return UITypeEditorEditStyle.Modal;
        }
        return UITypeEditorEditStyle.None;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        var url = value as string;
        if (!string.IsNullOrEmpty(url))
        {
            try
            {
                HttpProtocolUtility.OpenUrl(url);
            }
            catch (Exception ex)
            {
                // Launch failures, including the ApplicationException raised by the shell start
                // helper, are shown in a dialog instead of escaping into the property grid.
                WindowsApplicationUtility.ShowExceptionDialog((IWin32Window)null, ex, "Open URL", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        else
        {
            MessageBox.Show(null, "Please specify a valid URL!", "Open URL", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        return value;
    }
}
