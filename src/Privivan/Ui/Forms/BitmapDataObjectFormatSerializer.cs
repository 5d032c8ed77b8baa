/*
 * Serializes Bitmap objects for clipboard and drag and drop in six formats: Bitmap as a GDI
 * handle, DIB through native helpers, and PNG, GIF, JPEG and TIFF through GDI+ encoders.
 * TryGetBitmapSettings is the shared table that picks each format's pixel format, background color
 * and encoder, and both InitializeTryGetData and TryWriteDataToStream consult it. Each outgoing
 * path first calls the virtual TryGetBitmapFromData, which converter subclasses override to build
 * a bitmap from other data. The result is then flattened or handed out as a native handle.
 * Incoming GDI handles and DIB streams are converted to 32-bit premultiplied ARGB, while the
 * encoded formats are loaded by ImageUtility.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    public class BitmapDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        /// <summary>
        /// These strings are the clipboard format names matched by IsFormatEqual; JPEG is exchanged
        /// under the name JFIF.
        /// </summary>
        public const string Gif = "GIF";
        public const string Jpeg = "JFIF";
        public const string Png = "PNG";
        public const string Tiff = "Tiff";

        public static readonly BitmapDataObjectFormatSerializer Default = new BitmapDataObjectFormatSerializer();

        /// <summary>
        /// Returned as SupportedFormats. Each entry has its own branch in GetFormatDescriptor and
        /// TryGetBitmapSettings.
        /// </summary>
        public static readonly string[] BitmapFormats = new string[] { DataFormats.Bitmap, DataFormats.Dib, Png, Gif, Jpeg, Tiff };

        /// <summary>
        /// Any format outside BitmapFormats throws instead of returning a descriptor.
        /// </summary>
        public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
        {
            if (IsFormatEqual(strFormat, DataFormats.Bitmap))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (Bitmap)", ResultName = "Bitmap" };
            }
            if (IsFormatEqual(strFormat, DataFormats.Dib))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (Device Independent Bitmap)", ResultName = "DIB picture" };
            }
            if (IsFormatEqual(strFormat, Gif))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (GIF)", ResultName = "GIF picture" };
            }
            if (IsFormatEqual(strFormat, Png))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (PNG)", ResultName = "PNG picture" };
            }
            if (IsFormatEqual(strFormat, Jpeg))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (JPEG)", ResultName = "JPEG picture" };
            }
            if (IsFormatEqual(strFormat, Tiff))
            {
                return new DataObjectFormatDescriptor() { DisplayName = "Picture (TIFF)", ResultName = "TIFF picture" };
            }
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        /// <summary>
        /// DIB has no branch here, so it gets no virtual file extension: the method returns false
        /// and a null extension.
        /// </summary>
        public sealed override bool TryGetAutoVirtualFileExtension(string strFormat, out string strOutFileExtension)
        {
            if (IsFormatEqual(strFormat, DataFormats.Bitmap))
            {
                strOutFileExtension = "bmp";
                return true;
            }
            if (IsFormatEqual(strFormat, Gif))
            {
                strOutFileExtension = "gif";
                return true;
            }
            if (IsFormatEqual(strFormat, Png))
            {
                strOutFileExtension = "png";
                return true;
            }
            if (IsFormatEqual(strFormat, Jpeg))
            {
                strOutFileExtension = "jpg";
                return true;
            }
            if (IsFormatEqual(strFormat, Tiff))
            {
                strOutFileExtension = "tif";
                return true;
            }
            strOutFileExtension = null;
            return false;
        }

        /// <summary>
        /// Bitmap is normally exchanged as a GDI handle, but as an auto-virtual format it is
        /// offered through memory, file and stream media. Other formats fall back to the base
        /// rules.
        /// </summary>
        public override TYMED GetAutoVirtualSupportedMediumTypes(LocalDataStore objStore, string strFormat)
        {
            if (IsFormatEqual(strFormat, DataFormats.Bitmap))
            {
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            }
            return base.GetAutoVirtualSupportedMediumTypes(objStore, strFormat);
        }

        public sealed override string[] SupportedFormats
        {
            get
            {
                return BitmapFormats;
            }
        }

        /// <summary>
        /// Only the data's type is checked, and format and mode are ignored, so any Bitmap is
        /// accepted for all six formats.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            return objData is Bitmap;
        }

        /// <summary>
        /// Bitmap travels only as a GDI handle. Every other format is a byte stream, so memory,
        /// file and stream media are allowed for it.
        /// </summary>
        public sealed override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            if (IsFormatEqual(DataFormats.Bitmap, strFormat))
            {
                return TYMED.TYMED_GDI;
            }
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        public sealed override bool TryReadDataFromStorageMedium(CustomDataObject objDataObject, DataStore objDataStore, in STGMEDIUM objInStorageMedium, string strFormat, int intIndex, out object objOutData)
        {
            objOutData = null;

            // A GDI handle is copied into a 32-bit premultiplied ARGB bitmap, so the temporary
            // image from FromHbitmap can be disposed right away. Other media and formats go to the
            // base implementation.
            if (IsFormatEqual(strFormat, DataFormats.Bitmap) && objInStorageMedium.tymed == TYMED.TYMED_GDI)
            {
                using (Bitmap objBitmap = Image.FromHbitmap(objInStorageMedium.unionmember))
                {
                    objOutData = BitmapFactory.ToBitmap(objBitmap, PixelFormat.Format32bppPArgb, InterpolationMode.HighQualityBicubic);
                    return true;
                }
            }
            return base.TryReadDataFromStorageMedium(objDataObject, objDataStore, in objInStorageMedium, strFormat, intIndex, out objOutData);
        }

        public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            // DIB streams are parsed natively and converted to the same 32-bit premultiplied
            // layout as GDI handles; all other formats are decoded by ImageUtility. A null result
            // makes the method return false.
            if (IsFormatEqual(e.Format, DataFormats.Dib))
            {
                using (Bitmap objBitmap = NativeMethods.CreateBitmapFromDibStream(e.Stream))
                {
                    e.Data = BitmapFactory.ToBitmap(objBitmap, PixelFormat.Format32bppPArgb, InterpolationMode.HighQualityBicubic);
                }
            }
            else
            {
                e.Data = ImageUtility.FromStream(e.Stream);
            }
            return e.Data != null;
        }

        /// <summary>
        /// Replaces the stored data with a bitmap prepared for the requested format, for example a
        /// 24-bit RGB bitmap on white for JPEG. It throws when the format has no settings or no
        /// bitmap can be obtained.
        /// </summary>
        public sealed override void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, ref object objInOutData)
        {
            if (TryGetBitmapSettings(strFormat, out PixelFormat eOutPixelFormat, out Color objOutBackColor, out ImageFormat objOutImageFormat))
            {
                using (BitmapDataObjectFormatArgs objTryGetArgs = new BitmapDataObjectFormatArgs(objDataObject, objStore, strFormat, objInOutData, eOutPixelFormat, objOutBackColor))
                {
                    if (TryGetBitmapFromData(objTryGetArgs))
                    {
                        objInOutData = objTryGetArgs.Bitmap;
                        // The bitmap leaves the using block as the returned data, so the args are
                        // told not to dispose it.
                        objTryGetArgs.ShouldDispose = false;
                        return;
                    }
                    throw new InvalidOperationException("Unable to get the bitmap!");
                }
            }
            throw new InvalidOperationException("Unable to get the bitmap settings!");
        }

        public sealed override bool TryWriteDataToStorageMedium(CustomDataObject objDataObject, DataStore objStore, in FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium, string strFormat, object objData, bool bAllocateNew)
        {
            // Only a Bitmap request on a GDI medium is handled here, and it produces a native
            // HBITMAP rather than a byte stream. It returns false if no bitmap is obtained or the
            // handle comes back zero.
            if (IsFormatEqual(strFormat, DataFormats.Bitmap) && objInFormatEtc.tymed == TYMED.TYMED_GDI)
            {
                using (BitmapDataObjectFormatArgs objTryGetBitmapArgs = new BitmapDataObjectFormatArgs(objDataObject, objStore, strFormat, objData, PixelFormat.Format24bppRgb, Color.White))
                {
                    if (TryGetBitmapFromData(objTryGetBitmapArgs))
                    {
                        Bitmap objBitmap = objTryGetBitmapArgs.Bitmap;
                        // Locked so that no other thread uses the GDI+ bitmap while it is copied
                        // into the native handle.
                        lock (objBitmap)
                        {
                            IntPtr objHBitmap = NativeMethods.CreateCompatibleBitmap(objBitmap, Color.White);
                            if (objHBitmap != IntPtr.Zero)
                            {
                                // Setting tymed to TYMED_GDI tells the receiver that the union
                                // member holds a GDI bitmap handle.
                                objInOutStorageMedium.tymed = TYMED.TYMED_GDI;
                                objInOutStorageMedium.unionmember = objHBitmap;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            return base.TryWriteDataToStorageMedium(objDataObject, objStore, in objInFormatEtc, ref objInOutStorageMedium, strFormat, objData, bAllocateNew);
        }

        /// <summary>
        /// The base version accepts only Bitmap data and returns a clone with ShouldDispose set, so
        /// the caller owns a separate copy and the stored bitmap is left alone. Converter
        /// subclasses override this to produce a bitmap from other data.
        /// </summary>
        public virtual bool TryGetBitmapFromData(BitmapDataObjectFormatArgs e)
        {
            if (e.Data is Bitmap objBitmap)
            {
                e.Bitmap = BitmapFactory.Clone(objBitmap);
                e.ShouldDispose = true;
                return true;
            }
            return false;
        }

        private delegate void SaveBitmapCallback(Bitmap objBitmap);

        /// <summary>
        /// Shared by the stream writes. It gets the bitmap, flattens it to the format's pixel
        /// format and background, and passes the flat copy to the callback; only the encoding step
        /// differs per format. It returns false only when no bitmap can be obtained.
        /// </summary>
        private bool TryWriteDataToStreamInternal(DataObjectFormatSerializerStreamWriteArgs e, PixelFormat intPixelFormat, Color intBackColor, SaveBitmapCallback objSaveCallback)
        {
            using (BitmapDataObjectFormatArgs objTryGetBitmapArgs = new BitmapDataObjectFormatArgs(e.DataObject, e.Store, e.Format, e.Data, intPixelFormat, intBackColor))
            {
                if (TryGetBitmapFromData(objTryGetBitmapArgs))
                {
                    Bitmap objBitmap = objTryGetBitmapArgs.Bitmap;
                    lock (objBitmap)
                    {
                        // Flattening is what turns the transparent areas of a source into white
                        // for JPEG, GIF, TIFF and Bitmap, since those settings are 24-bit RGB on
                        // white.
                        using (Bitmap objFlatBitmap = ToFlattenedBitmap(objBitmap, intPixelFormat, intBackColor))
                        {
                            objSaveCallback(objFlatBitmap);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws objSource onto a new bitmap of the given pixel format, filled first with the back color.
        /// </summary>
        private static Bitmap ToFlattenedBitmap(Bitmap objSource, PixelFormat intPixelFormat, Color intBackColor)
        {
            Bitmap objResult = new Bitmap(objSource.Width, objSource.Height, intPixelFormat);
            // The source resolution is copied so the written image keeps its DPI.
            objResult.SetResolution(objSource.HorizontalResolution, objSource.VerticalResolution);
            using (Graphics objGraphics = Graphics.FromImage(objResult))
            {
                // The back color is filled first, so it shows wherever the source pixels are
                // transparent or partly transparent.
                objGraphics.Clear(intBackColor);
                // An explicit width and height draw the source one to one at its pixel size.
                objGraphics.DrawImage(objSource, 0, 0, objSource.Width, objSource.Height);
            }
            return objResult;
        }

        /// <summary>
        /// Settings table: GIF, JPEG, TIFF and Bitmap get 24-bit RGB on white, while PNG and DIB
        /// keep alpha as 32-bit premultiplied ARGB on transparent. DIB has no ImageFormat because
        /// it is written by NativeMethods.SaveDib, not Image.Save. Unknown formats return false
        /// with Undefined, the default color and null.
        /// </summary>
        protected bool TryGetBitmapSettings(string strFormat, out PixelFormat intOutPixelFormat, out Color intOutBackColor, out ImageFormat objOutImageFormat)
        {
            if (IsFormatEqual(strFormat, DataFormats.Bitmap))
            {
                intOutPixelFormat = PixelFormat.Format24bppRgb;
                intOutBackColor = Color.White;
                objOutImageFormat = ImageFormat.Bmp;
                return true;
            }
            if (IsFormatEqual(strFormat, DataFormats.Dib))
            {
                intOutPixelFormat = PixelFormat.Format32bppPArgb;
                intOutBackColor = Color.Transparent;
                objOutImageFormat = null;
                return true;
            }
            if (IsFormatEqual(strFormat, BitmapDataObjectFormatSerializer.Gif))
            {
                intOutPixelFormat = PixelFormat.Format24bppRgb;
                intOutBackColor = Color.White;
                objOutImageFormat = ImageFormat.Gif;
                return true;
            }
            if (IsFormatEqual(strFormat, BitmapDataObjectFormatSerializer.Png))
            {
                intOutPixelFormat = PixelFormat.Format32bppPArgb;
                intOutBackColor = Color.Transparent;
                objOutImageFormat = ImageFormat.Png;
                return true;
            }
            if (IsFormatEqual(strFormat, BitmapDataObjectFormatSerializer.Jpeg))
            {
                intOutPixelFormat = PixelFormat.Format24bppRgb;
                intOutBackColor = Color.White;
                objOutImageFormat = ImageFormat.Jpeg;
                return true;
            }
            if (IsFormatEqual(strFormat, BitmapDataObjectFormatSerializer.Tiff))
            {
                intOutPixelFormat = PixelFormat.Format24bppRgb;
                intOutBackColor = Color.White;
                objOutImageFormat = ImageFormat.Tiff;
                return true;
            }
            intOutPixelFormat = PixelFormat.Undefined;
            intOutBackColor = default;
            objOutImageFormat = null;
            return false;
        }

        public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            if (TryGetBitmapSettings(e.Format, out PixelFormat eOutPixelFormat, out Color objOutBackColor, out ImageFormat objImageFormat))
            {
                // DIB has no GDI+ encoder, so it is saved natively. Both lambdas capture e so that
                // the callback writes into its stream.
                if (IsFormatEqual(e.Format, DataFormats.Dib))
                {
                    return TryWriteDataToStreamInternal(e,
                                                        eOutPixelFormat,
                                                        objOutBackColor,
                                                        (Bitmap objBitmap) => NativeMethods.SaveDib(objBitmap, e.Stream));
                }
                return TryWriteDataToStreamInternal(e,
                                                    eOutPixelFormat,
                                                    objOutBackColor,
                                                    (Bitmap objBitmap) => objBitmap.Save(e.Stream, objImageFormat));
            }
            // A format without settings writes nothing and returns false.
            return false;
        }
    }
}
