using System;
using System.Drawing.Imaging;

namespace Privivan.Drawing
{
    /// <summary>
    ///     Class ImageFormatUtility. This class cannot be inherited.
    /// </summary>
    public static class ImageFormatUtility
    {
        #region IsSupported

        /// <summary>
        ///     Determines whether the specified image format is supported.
        /// </summary>
        /// <param name="objImageFormat">The object image format.</param>
        /// <param name="intCodec">The codec.</param>
        /// <returns><c>true</c> if the specified image format is supported; otherwise, <c>false</c>.</returns>
        public static bool IsSupported(this ImageFormat objImageFormat, EImageCodecType intCodec)
        {
            // Formats are matched by GUID against the codecs GDI+ has installed. Support can
            // therefore differ between machines and between encoding and decoding.
            ImageCodecInfo[] objCodecs = null;

            switch (intCodec)
            {
                // Only Encoder asks for encoders. Every other value of intCodec, including any not
                // named in the enum, checks decoders.
                case EImageCodecType.Encoder:
                    objCodecs = ImageCodecInfo.GetImageEncoders();
                    break;

                default:
                    objCodecs = ImageCodecInfo.GetImageDecoders();
                    break;
            }

            if (objCodecs != null)
                if (objCodecs.Length > 0)
                    for (int i = 0; i < objCodecs.Length; i++)
                    {
                        // ImageFormat equality is decided by comparing its Guid with each codec's
                        // FormatID.
                        if (objCodecs[i].FormatID == objImageFormat.Guid)
                            return true;
                    }

            // No codecs, or no codec with a matching FormatID, means the format is not supported.
            return false;
        }

        #endregion

        #region GetEncoder

        /// <summary>
        ///     Gets the encoder.
        /// </summary>
        /// <param name="objImageFormat">The object image format.</param>
        /// <returns>System.Drawing.Imaging.ImageCodecInfo.</returns>
        public static ImageCodecInfo GetEncoder(ImageFormat objImageFormat)
        {
            return GetEncoder(objImageFormat.Guid);
        }

        /// <summary>
        ///     Gets the encoder, falling back to the PNG encoder.
        /// </summary>
        /// <param name="guidImageFormat">The image format.</param>
        /// <returns>System.Drawing.Imaging.ImageCodecInfo.</returns>
        /// <exception cref="ArgumentException">Unable to get the encoder with GUID '{0}'!</exception>
        public static ImageCodecInfo GetEncoder(Guid guidImageFormat)
        {
            // If the requested format has no encoder, the PNG encoder is returned in its place.
            // Callers cannot tell the two cases apart, so a JPEG request on a machine without a
            // JPEG encoder silently gets PNG. The method throws only when PNG is also unavailable.
            if (!TryGetEncoder(guidImageFormat, out ImageCodecInfo objEncoder) &&
                !TryGetEncoder(ImageFormat.Png, out objEncoder))
                throw new ArgumentException($"Unable to get the encoder with GUID '{guidImageFormat}'!",
                    nameof(guidImageFormat));
            return objEncoder;
        }

        /// <summary>
        ///     Tries the get encoder.
        /// </summary>
        /// <param name="objImageFormat">The object image format.</param>
        /// <param name="objOutEncoder">The object out encoder.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise</returns>
        public static bool TryGetEncoder(this ImageFormat objImageFormat, out ImageCodecInfo objOutEncoder)
        {
            return TryGetEncoder(objImageFormat.Guid, out objOutEncoder);
        }

        /// <summary>
        ///     Tries the get encoder.
        /// </summary>
        /// <param name="guidImageFormat">The image format GUID.</param>
        /// <param name="objOutEncoder">The object out encoder.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise</returns>
        public static bool TryGetEncoder(Guid guidImageFormat, out ImageCodecInfo objOutEncoder)
        {
            // Returns the first installed encoder whose FormatID equals the GUID. A GUID of a
            // format with no installed encoder yields false and a null encoder.
            foreach (ImageCodecInfo objEncoder in ImageCodecInfo.GetImageEncoders())
                if (objEncoder.FormatID.Equals(guidImageFormat))
                {
                    objOutEncoder = objEncoder;
                    return true;
                }

            objOutEncoder = null;
            return false;
        }

        #endregion

        #region IsVector and IsCompressed
        /// <summary>
        /// Determines whether [is vector] [the specified object image format].
        /// </summary>
        /// <param name="objImageFormat">The object image format.</param>
        /// <returns><c>true</c> if [is vector] [the specified object image format]; otherwise, <c>false</c>.</returns>
        public static bool IsVector(this ImageFormat objImageFormat)
        {
            // Only EMF and WMF, the GDI metafile formats, count as vector. Everything else,
            // including unknown GUIDs, counts as raster.
            Guid guidImageFormat = objImageFormat.Guid;
            return guidImageFormat == ImageFormat.Emf.Guid || guidImageFormat == ImageFormat.Wmf.Guid;
        }

        /// <summary>
        /// Determines whether [is compressed] [the specified object image format].
        /// </summary>
        /// <param name="objImageFormat">The object image format.</param>
        /// <returns><c>true</c> if [is compressed] [the specified object image format]; otherwise, <c>false</c>.</returns>
        public static bool IsCompressed(this ImageFormat objImageFormat)
        {
            Guid guidImageFormat = objImageFormat.Guid;
            // This is a fixed list, compared by GUID. Formats outside it, such as BMP, TIFF, ICON
            // or any unknown GUID, return false even if their encoding can compress.
            return guidImageFormat == ImageFormat.Exif.Guid ||
                   guidImageFormat == ImageFormat.Gif.Guid ||
                   guidImageFormat == ImageFormat.Jpeg.Guid ||
                   guidImageFormat == ImageFormat.Png.Guid;
        } 
        #endregion
    }
}
