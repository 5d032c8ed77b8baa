/*
 * Paints a small clock preview for Time values. Each distinct time and size is rendered once into
 * a bitmap by TimeRenderer.PaintClock and stored in a static dictionary that all instances share
 * under a lock; later paints copy the cached bitmap to the target graphics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using Privivan.ComponentModel.Design;
using Privivan.Drawing;
namespace Privivan.Globalization.Design;
/// <summary>
///     Rappresenta un editor per i valori del tipo <see cref="Time" />.
/// </summary>
[Obfuscation(Feature = "renaming", Exclude = true)]
[Serializable]
public sealed class TimeEditor : StandardValuesEditor
{
    /// <summary>
    /// Memorizza l'immagine cache per il valore da disegnare.
    /// </summary>
    private static Dictionary<string, Bitmap> s_objTimeImages = null;

    /// <summary>
    /// Memorizza l'oggetto sync per per l'aggiornamento delle immagini cache per i valori.
    /// </summary>
    [SuppressMessage("Performance", "CA1802:Utilizzare costanti letterali dove appropriato", Justification = "Sync object")]
    private static readonly object s_objTimeImagesLock = new object();

    [SuppressMessage("Globalization", "CA1303:Non passare valori letterali come parametri localizzati")]
    public TimeEditor() 
    {
    }
    public override bool IsDropDownResizable => false;
    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
        // Painting is reported as supported for any context, including null.
        return true;
    }
    public override void PaintValue(PaintValueEventArgs e)
    {
        var g = e.Graphics;
        var objValue = e.Value;
        if (objValue == null)
        {
            return;
        }

        // A non-null value of any type other than Time throws InvalidCastException here.
        var objTime = (Time)objValue;
        // Insets the bounds by one pixel on the left and top and shrinks them by three: bounds
        // 20x16 at (0,0) give 17x13 at (1,1).
        var rcClient = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2 - 1, e.Bounds.Height - 2 - 1);
        Bitmap objBitmap = null;
        // The same time at another size needs its own bitmap, so the key holds both; at 17x13 it
        // ends with "_w17h13".
        var strKey = objTime.ToString(CultureManagerUtility.DefaultCulture) + "_w" + rcClient.Width.ToString(CultureManagerUtility.DefaultCulture) + "h" + rcClient.Height.ToString(CultureManagerUtility.DefaultCulture);

        // Lazy creation, lookup and insertion share one lock so two threads cannot add the same
        // key.
        lock (s_objTimeImagesLock)
        {
            if (s_objTimeImages == null)
            {
                s_objTimeImages = new Dictionary<string, Bitmap>();
            }

            if (!s_objTimeImages.TryGetValue(strKey, out objBitmap))
            {
                objBitmap = new Bitmap(rcClient.Size.Width, rcClient.Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (var objBitmapGraphics = Graphics.FromImage(objBitmap))
                {
                    TimeRenderer.PaintClock(objBitmapGraphics, objTime, new Rectangle(Point.Empty, rcClient.Size), true);
                }

                s_objTimeImages.Add(strKey, objBitmap);
            }
        }

        // The cached bitmap is shared by every paint of that key, so drawing from it is serialized
        // per bitmap.
        lock (objBitmap)
        {
            g.DrawImageUnscaled(objBitmap, rcClient.Location);
        }
    }
}
