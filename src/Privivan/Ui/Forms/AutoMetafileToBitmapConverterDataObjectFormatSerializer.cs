/*
 * Offers a bitmap in place of a stored metafile, mirroring the bitmap-to-metafile converter. When
 * a bitmap is requested, it finds the store's metafile entry, gets the metafile from that entry's
 * serializer and renders it into a new bitmap. Pixel format and back color come from the caller's
 * args, so a PNG request, for example, yields a 32-bit premultiplied image on a transparent
 * background.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    // Converts a metafile to a bitmap
    public sealed class AutoMetafileToBitmapConverterDataObjectFormatSerializer : BitmapDataObjectFormatSerializer
    {
        public static readonly AutoMetafileToBitmapConverterDataObjectFormatSerializer Default = new AutoMetafileToBitmapConverterDataObjectFormatSerializer();

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Claiming support for every COM write lets the bitmap formats be listed even when
            // only a metafile is stored.
            if (intMode == EDataObjectFormatSerializerMode.WriteComData)
            {
                return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetBitmapFromData(BitmapDataObjectFormatArgs e)
        {
            if (e.Store is LocalDataStore objStore && objStore.TryGetEntryBySerializer<MetafileDataObjectFormatSerializer>(ECustomDataObjectScope.Remote, System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT, 0, out LocalDataStoreEntry objEntry))
            {
                MetafileDataObjectFormatSerializer objSerializer = (MetafileDataObjectFormatSerializer) objEntry.Serializer;
                using (MetafileDataObjectFormatArgs objTryGetMetafileArgs = new MetafileDataObjectFormatArgs(e.DataObject, e.Store, objEntry.Format, objEntry.Data))
                {
                    if (objSerializer.TryGetMetafileFromData(objTryGetMetafileArgs))
                    {
                        Metafile objMetafile = objTryGetMetafileArgs.Metafile;
                        // The metafile is locked while it is drawn, because a GDI+ image must not
                        // be used from two threads at once.
                        lock (objMetafile)
                        {
                            // The bitmap takes the metafile's own Size and is rendered with
                            // antialiased shapes and text and bicubic scaling.
                            e.Bitmap = MetafileUtility.ToBitmap(objMetafile, objMetafile.Size, e.BackColor, e.PixelFormat, SmoothingMode.AntiAlias, InterpolationMode.HighQualityBicubic, TextRenderingHint.AntiAlias);
                            e.ShouldDispose = true;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
