/*
 * Offers a metafile in place of a stored bitmap. When a metafile is requested, it finds the local
 * store's entry handled by the bitmap serializer and asks that serializer for a 32-bit
 * premultiplied bitmap on a transparent background. It then turns that bitmap into a new metafile
 * with bicubic interpolation.
 */
using System.Drawing.Drawing2D;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    // Converts a bitmap to a metafile
    public sealed class AutoBitmapToMetafileConverterDataObjectFormatSerializer : MetafileDataObjectFormatSerializer
    {
        public static readonly AutoBitmapToMetafileConverterDataObjectFormatSerializer Default = new AutoBitmapToMetafileConverterDataObjectFormatSerializer();

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // Reporting support for any data while writing to COM lets the metafile format be
            // offered even when only a bitmap is stored, because the conversion is done later in
            // TryGetMetafileFromData.
            if (intMode == EDataObjectFormatSerializerMode.WriteComData)
            {
                return true;
            }
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetMetafileFromData(MetafileDataObjectFormatArgs e)
        {
            // Only the remote content entry at index 0 is looked up. A store that is not a
            // LocalDataStore, or one with no bitmap entry, gives false.
            if (e.Store is LocalDataStore objStore && objStore.TryGetEntryBySerializer<BitmapDataObjectFormatSerializer>(ECustomDataObjectScope.Remote, System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT, 0, out LocalDataStoreEntry objEntry))
            {
                BitmapDataObjectFormatSerializer objSerializer = (BitmapDataObjectFormatSerializer)objEntry.Serializer;
                using (BitmapDataObjectFormatArgs objTryGetBitmapArgs = new BitmapDataObjectFormatArgs(e.DataObject, e.Store, objEntry.Format, objEntry.Data, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, System.Drawing.Color.Transparent))
                {
                    if (objSerializer.TryGetBitmapFromData(objTryGetBitmapArgs))
                    {
                        System.Drawing.Bitmap objBitmap = objTryGetBitmapArgs.Bitmap;
                        e.Metafile = MetafileUtility.FromBitmap(objBitmap, InterpolationMode.HighQualityBicubic);
                        // The metafile is created here, so the args are marked to dispose it.
                        e.ShouldDispose = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
