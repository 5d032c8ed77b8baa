using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Privivan.Drawing;

/// <summary>
/// Provide methods to manipulate <see cref="Bitmap"/>
/// </summary>
public static class BitmapFactory {
    #region Constants

    /// <summary>Default value for <see cref="PixelFormat"/></summary>
    public const PixelFormat DefaultPixelFormat = PixelFormat.Format32bppPArgb;

    /// <summary>Default anti aliasing for coping a bitmap that is fast</summary>
    public const InterpolationMode FastInterpolationMode = InterpolationMode.NearestNeighbor;

    /// <summary>Default value for <see cref="InterpolationMode"/></summary>
    public const InterpolationMode DefaultInterpolationMode = InterpolationMode.HighQualityBicubic;

    /// <summary>Default value for <see cref="SmoothingMode"/></summary>
    public const SmoothingMode DefaultSmoothingMode = SmoothingMode.AntiAlias;

    /// <summary>Default value for <see cref="TextRenderingHint"/></summary>
    public const TextRenderingHint DefaultTextRenderingHint = TextRenderingHint.AntiAlias;

    /// <summary>Value describing an opaque alpha value</summary>
    public const float DefaultAlpha = 1.0f;

    /// <summary>Max image width for a PNG file</summary>
    public const int PngMaxWidth = 16383;

    /// <summary>Max image height for a PNG file</summary>
    public const int PngMaxHeight = 16383;

    /// <summary>Max image width for a JPEG file</summary>
    public const int JpegMaxWidth = 16383;

    /// <summary>Max image height for a JPEG file</summary>
    public const int JpegMaxHeight = 16383;

    /// <summary>Max image width for a TIFF file</summary>
    public const int TiffMaxWidth = 16383;

    /// <summary>Max image height for a TIFF file</summary>
    public const int TiffMaxHeight = 16383;

    /// <summary>Max image width for a BMP file</summary>
    public const int BmpMaxWidth = 8191;

    /// <summary>Max image height for a BMP file</summary>
    public const int BmpMaxHeight = 8191;

    #endregion

    #region Methods

    /// <summary>
    /// Try to determine the <see cref="PixelFormat"/> used to encode an <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objImage">The <see cref="Image"/> to extract the <see cref="PixelFormat"/> from</param>
    /// <returns>
    /// Returns the determined <see cref="PixelFormat"/> of <paramref name="objImage"/>. 
    /// If the format could not be determined, returns <see cref="DefaultPixelFormat"/>.
    /// </returns>
    /// <seealso cref="GetPixelFormat(int)"/>
    /// <seealso cref="DefaultPixelFormat"/>
    public static PixelFormat GetPixelFormat(Image objImage) {
        // Only a Bitmap reports a usable pixel format here; any other Image, such as a metafile,
        // falls through to the default.
        if (objImage is Bitmap objBitmap) {
            // Indexed formats are left out of the list, so an indexed bitmap also gets the default
            // 32bpp premultiplied format rather than its own.
            switch (objBitmap.PixelFormat) {
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppPArgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format64bppArgb:
                    return objBitmap.PixelFormat;
            }
        }

        return DefaultPixelFormat;
    }

    /// <summary>
    /// Determine the <see cref="PixelFormat"/> matching the given number of bits pr pixel
    /// </summary>
    /// <param name="intBitsPrPixel">The number of bits pr pixel</param>
    /// <returns>
    /// Returns a <see cref="PixelFormat"/> matching the given number of bits.
    /// </returns>
    /// <seealso cref="GetPixelFormat(Image)"/>
    /// <seealso cref="DefaultPixelFormat"/>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="intBitsPrPixel"/> is invalid</exception>
    public static PixelFormat GetPixelFormat(int intBitsPrPixel) {
        // 16 maps to Rgb565 and 32 to non-premultiplied Argb, so the result has no alpha at 16
        // bits and is not the same as DefaultPixelFormat at 32 bits.
        return intBitsPrPixel switch {
            1 => PixelFormat.Format1bppIndexed,
            4 => PixelFormat.Format4bppIndexed,
            8 => PixelFormat.Format8bppIndexed,
            16 => PixelFormat.Format16bppRgb565,
            24 => PixelFormat.Format24bppRgb,
            32 => PixelFormat.Format32bppArgb,
            48 => PixelFormat.Format48bppRgb,
            64 => PixelFormat.Format64bppArgb,
            _ => throw new ArgumentOutOfRangeException("intBitsPrPixel")
        };
    }

    /// <summary>
    /// Scale a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSourceImage">The source image to scale</param>
    /// <param name="szMaximumSize">Maximum size</param>
    /// <param name="intBackColor">Back color to use</param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <returns>Returns a <see cref="Bitmap"/> of a maximum size of <paramref name="szMaximumSize"/> .</returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,int,int,System.Drawing.Color,InterpolationMode)"/>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,int,int,System.Drawing.Color,InterpolationMode,out float)"/>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,in System.Drawing.Size,System.Drawing.Color,InterpolationMode,out float)"/>
    public static Bitmap ScaleBitmap(Image objSourceImage, in Size szMaximumSize, Color intBackColor, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        return ScaleBitmap(objSourceImage, in szMaximumSize, intBackColor, intInterpolationMode, out float _);
    }

    /// <summary>
    /// Scale a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSourceImage">The source image to scale</param>
    /// <param name="szMaximumSize">Maximum size</param>
    /// <param name="intBackColor">Back color to use</param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <param name="fltOutScale">Out calculated scale</param>
    /// <returns>Returns a <see cref="Bitmap"/> of a maximum size of <paramref name="szMaximumSize"/> .</returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,int,int,System.Drawing.Color,InterpolationMode)"/>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,int,int,System.Drawing.Color,InterpolationMode,out float)"/>
    /// <seealso cref="ScaleBitmap(System.Drawing.Image,in System.Drawing.Size,System.Drawing.Color,InterpolationMode)"/>
    public static Bitmap ScaleBitmap(Image objSourceImage, in Size szMaximumSize, Color intBackColor, InterpolationMode intInterpolationMode, out float fltOutScale) {
        return ScaleBitmap(objSourceImage, szMaximumSize.Width, szMaximumSize.Height, intBackColor, intInterpolationMode, out fltOutScale);
    }

    /// <summary>
    /// Scale a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSourceImage">The source image to scale</param>
    /// <param name="intMaxTargetWidth">Maximum width</param>
    /// <param name="intMaxTargetHeight">Maximum height</param>
    /// <param name="intBackColor">Back color to use</param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <returns>Returns a <see cref="Bitmap"/> of a maximum size of <paramref name="intMaxTargetWidth"/> and <paramref name="intMaxTargetHeight"/>.</returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    /// <seealso cref="ScaleBitmap(Image,in System.Drawing.Size,Color,InterpolationMode)"/>
    public static Bitmap ScaleBitmap(
        Image objSourceImage,
        int intMaxTargetWidth, int intMaxTargetHeight,
        Color intBackColor, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        return ScaleBitmap(objSourceImage, intMaxTargetWidth, intMaxTargetHeight, intBackColor, intInterpolationMode, out float _);
    }

    /// <summary>
    /// Scale a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSourceImage">The source image to scale</param>
    /// <param name="intMaxTargetWidth">Maximum width</param>
    /// <param name="intMaxTargetHeight">Maximum height</param>
    /// <param name="fltOutScale">Out calculated scale</param>
    /// <param name="intBackColor">Back color to use</param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <returns>Returns a <see cref="Bitmap"/> of a maximum size of <paramref name="intMaxTargetWidth"/> and <paramref name="intMaxTargetHeight"/>.</returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    /// <seealso cref="ScaleBitmap(Image,in System.Drawing.Size,Color,InterpolationMode)"/>
    public static Bitmap ScaleBitmap(
        Image objSourceImage,
        int intMaxTargetWidth, int intMaxTargetHeight,
        Color intBackColor, InterpolationMode intInterpolationMode, out float fltOutScale) {
        // The smaller of the two ratios keeps the aspect ratio and fits both limits. For example,
        // 800x400 into 200x200 gives min(0.25, 0.5) = 0.25, a 200x100 result. A scale above 1
        // enlarges the image, and a zero-sized source divides by zero.
        fltOutScale = Math.Min(
            intMaxTargetWidth / (float)objSourceImage.Width,
            intMaxTargetHeight / (float)objSourceImage.Height
        );

        return ScaleBitmap(objSourceImage, fltOutScale, intBackColor, intInterpolationMode);
    }

    /// <summary>
    /// Scale a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSourceImage">The source image to scale</param>
    /// <param name="fltScale">The scale to apply</param>
    /// <param name="intBackColor">Back color to use</param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <returns>Returns a <see cref="Bitmap"/> of the size of <paramref name="objSourceImage"/> multiplied by <paramref name="fltScale"/>.</returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    /// <seealso cref="ScaleBitmap(Image,in System.Drawing.Size,Color,InterpolationMode)"/>
    public static Bitmap ScaleBitmap(Image objSourceImage, float fltScale, Color intBackColor, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        // Rounding, not truncation, is used here. A scale small enough to round a side to 0 makes
        // the Bitmap constructor throw.
        int intTargetWidth = (int)Math.Round(fltScale * objSourceImage.Width);
        int intTargetHeight = (int)Math.Round(fltScale * objSourceImage.Height);

        Bitmap objOutBitmap = new Bitmap(intTargetWidth, intTargetHeight, PixelFormat.Format32bppPArgb);
        try {
            using (Graphics objGraphics = Graphics.FromImage(objOutBitmap)) {
                // Clearing is skipped for a transparent back colour because a new bitmap already
                // starts fully transparent.
                if (!intBackColor.IsTransparent()) {
                    objGraphics.Clear(intBackColor);
                }

                objGraphics.InterpolationMode = intInterpolationMode;
                // Smoothing affects only shape edges; the quality of the image resampling comes
                // from the interpolation mode alone.
                objGraphics.SmoothingMode = SmoothingMode.None;

                objGraphics.DrawImage(objSourceImage, 0, 0, intTargetWidth, intTargetHeight);
            }

            return objOutBitmap;
        }
        catch {
            // The new bitmap is disposed on failure so that no GDI+ handle leaks, and the original
            // exception is rethrown.
            if (objOutBitmap != null) {
                objOutBitmap.Dispose();
                objOutBitmap = null;
            }

            throw;
        }
    }

    /// <summary>
    /// Used as the limit passed to TryScaleToMaximumSize when a bitmap has to fit the BMP size
    /// limits.
    /// </summary>
    public static readonly Size BmpMaxSize = new(BmpMaxWidth, BmpMaxHeight);

    /// <summary>
    /// Returns false and leaves the result null when the bitmap already fits. Only on true does the
    /// caller own a new bitmap, and the source is never disposed here.
    /// </summary>
    public static bool TryScaleToMaximumSize(Bitmap objBitmap, in Size szMaximum, InterpolationMode intInterpolationMode, out Bitmap objOutResultBitmap) {
        objOutResultBitmap = null;

        Size szCurrentSize = objBitmap.Size;
        // An image is only ever shrunk here, never enlarged. A bitmap that exceeds just one
        // dimension is still scaled in both.
        if (szCurrentSize.Width > szMaximum.Width
            || szCurrentSize.Height > szMaximum.Height) {
            float fltScale = szCurrentSize.ScaleToMaximum(szMaximum);
            // Truncation, unlike the rounding in ScaleBitmap, keeps the result within the maximum.
            // It can give 0 for very thin images, which the clamps below raise to 1.
            Size szTargetResultSize = new Size(
                (int)(fltScale * szCurrentSize.Width),
                (int)(fltScale * szCurrentSize.Height)
            );
            if (szTargetResultSize.Width <= 0) {
                szTargetResultSize.Width = 1;
            }

            if (szTargetResultSize.Height <= 0) {
                szTargetResultSize.Height = 1;
            }

            objOutResultBitmap = new Bitmap(
                szTargetResultSize.Width,
                szTargetResultSize.Height,
                PixelFormat.Format32bppPArgb
            );

            try {
                using (Graphics graphics = Graphics.FromImage(objOutResultBitmap)) {
                    graphics.InterpolationMode = intInterpolationMode;
                    graphics.SmoothingMode = SmoothingMode.None;
                    graphics.DrawImage(objBitmap, new Rectangle(Point.Empty, szTargetResultSize));
                }
            }
            catch {
                if (objOutResultBitmap != null) {
                    objOutResultBitmap.Dispose();
                    objOutResultBitmap = null;
                }

                throw;
            }

            return true;
        }

        return false;
    }

    public static Image ScaleToMaximumSize(Image objSourceImage, in Size szMaximum, bool bShouldDisposeSourceImage, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        // Images that are not bitmaps are returned unscaled and are never disposed, whatever the
        // flag says.
        return objSourceImage is Bitmap objBitmap
            ? ScaleToMaximumSize(objBitmap, in szMaximum, bShouldDisposeSourceImage, intInterpolationMode)
            : objSourceImage;
    }

    public static Bitmap ScaleToMaximumSize(Bitmap objSourceImage, in Size szMaximum, bool bShouldDisposeSourceImage, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        if (TryScaleToMaximumSize(objSourceImage, in szMaximum, intInterpolationMode, out Bitmap objOutResultBitmap)) {
            // The source is disposed only when a new bitmap replaces it. Otherwise the same
            // instance is returned, and the caller must not dispose it twice.
            if (bShouldDisposeSourceImage) {
                objSourceImage.Dispose();
            }

            return objOutResultBitmap;
        }

        return objSourceImage;
    }

    /// <summary>
    /// Create a <see cref="Bitmap"/> from an <see cref="Icon"/>
    /// </summary>
    /// <param name="objIcon">The icon to paint on the new <see cref="Bitmap"/></param>
    /// <param name="intInterpolationMode">Interpolation mode to use</param>
    /// <returns>Returns a bitmap corresponding to the size of <paramref name="objIcon"/></returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    public static Bitmap CreateFromIcon(Icon objIcon, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        // The size comes from the icon's own Width and Height, so DrawIcon paints at 1:1 and the
        // interpolation mode has little effect.
        Bitmap objOutBitmap = new Bitmap(objIcon.Width, objIcon.Height, PixelFormat.Format32bppPArgb);
        using (Graphics objGraphics = Graphics.FromImage(objOutBitmap)) {
            objGraphics.InterpolationMode = intInterpolationMode;
            objGraphics.SmoothingMode = SmoothingMode.None;
            objGraphics.DrawIcon(objIcon, 0, 0);
        }

        return objOutBitmap;
    }

    /// <summary>
    /// Replace a color in a bitmap with transparency.
    /// </summary>
    /// <param name="objSourceBitmap">Source bitmap</param>
    /// <param name="intTransparentColor">The color to replace with full transparency</param>
    /// <param name="intInterpolationMode">Interpolation mode</param>
    /// <returns>Return a new <see cref="Bitmap"/> where all pixels of the source color is replaced with transparent pixels.</returns>
    public static Bitmap MakeTransparent(Bitmap objSourceBitmap, Color intTransparentColor, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        Size sz = objSourceBitmap.Size;
        Bitmap objResultBitmap = new Bitmap(sz.Width, sz.Height, PixelFormat.Format32bppPArgb);
        try {
            using (Graphics graphics = Graphics.FromImage(objResultBitmap)) {
                graphics.InterpolationMode = intInterpolationMode;
                // The clear comes first so that keyed pixels stay fully transparent instead of
                // showing leftover content.
                graphics.Clear(Color.Transparent);

                Rectangle rc = new Rectangle(0, 0, sz.Width, sz.Height);
                using (ImageAttributes attr = new ImageAttributes()) {
                    // Passing the same colour as both the low and high key removes only that exact
                    // colour, with no tolerance range.
                    attr.SetColorKey(intTransparentColor, intTransparentColor);
                    graphics.DrawImage(objSourceBitmap, in rc, in rc, GraphicsUnit.Pixel, attr);
                }
            }

            return objResultBitmap;
        }
        catch (Exception ex) {
            if (objResultBitmap != null) {
                objResultBitmap.Dispose();
                objResultBitmap = null;
            }

            // PreserveStackTrace keeps the original stack trace when the exception is rethrown
            // with throw ex.
            throw ex.PreserveStackTrace();
        }
    }

    /// <summary>
    /// Create image attributes that makes an image transparent and semi transparent
    /// </summary>
    /// <param name="fltAlpha">
    /// A transparency value between 0.0 and 1.0.
    /// An item with 0.0 is completely transparent and an item with 1.0 is fully opaque.
    /// </param>
    /// <returns>Returns a <see cref="ImageAttributes"/> that makes an image transparent</returns>
    /// <seealso cref="CreateTransparentImageAttributesFromOpacity(int)"/>
    /// <seealso cref="CreateGrayScaleImageAttributes(float)"/>
    /// <seealso cref="CreateDisabledImageAttributes(float)"/>
    /// <seealso cref="ColorMatrixUtility.CreateTransparentColorMatrix(float)"/>
    public static ImageAttributes CreateTransparentImageAttributes(float fltAlpha) {
        ColorMatrix objColorMatrix = ColorMatrixUtility.CreateTransparentColorMatrix(fltAlpha);
        ImageAttributes objOutImageAttributes = new ImageAttributes();
        objOutImageAttributes.SetColorMatrix(objColorMatrix, ColorMatrixFlag.Default);
        return objOutImageAttributes;
    }

    /// <summary>
    /// Create image attributes that makes an image transparent and semi transparent
    /// </summary>
    /// <param name="intOpacity">
    /// A value between 0-255.
    /// An item with 0 is completely transparent and an item with 255 is fully opaque.
    /// </param>
    /// <returns>Returns a <see cref="ImageAttributes"/> that makes an image transparent</returns>
    public static ImageAttributes CreateTransparentImageAttributesFromOpacity(int intOpacity) {
        // An opacity of 255 gives an alpha of 1.0 and 128 gives about 0.502. Values outside 0 to
        // 255 are passed through without clamping.
        return CreateTransparentImageAttributes(intOpacity / 255f);
    }

    /// <summary>
    /// Create image attributes that converts a color image to a grey scale image, while providing the possibility to adjust the transparency level
    /// </summary>
    /// <param name="fltAlpha">
    /// A transparency value between 0.0 and 1.0.
    /// An item with 0.0 is completely transparent and an item with 1.0 is fully opaque.
    /// </param>
    /// <returns>Returns a <see cref="ImageAttributes"/> that makes an image a grey scale image</returns>
    public static ImageAttributes CreateGrayScaleImageAttributes(float fltAlpha = DefaultAlpha) {
        ColorMatrix objColorMatrix = ColorMatrixUtility.CreateGrayScaleColorMatrix(fltAlpha);
        ImageAttributes objOutImageAttributes = new ImageAttributes();
        objOutImageAttributes.SetColorMatrix(objColorMatrix);
        return objOutImageAttributes;
    }

    /// <summary>
    /// Create image attributes that converts a color image to a disabled image
    /// </summary>
    /// <param name="fltAlpha">
    /// A transparency value between 0.0 and 1.0.
    /// An item with 0.0 is completely transparent and an item with 1.0 is fully opaque.
    /// </param>
    /// <returns>Returns a <see cref="ImageAttributes"/> that makes an image look disabled</returns>
    public static ImageAttributes CreateDisabledImageAttributes(float fltAlpha = DefaultAlpha) {
        ColorMatrix objColorMatrix = ColorMatrixUtility.CreateDisabledColorMatrix(fltAlpha);

        ImageAttributes objOutImageAttributes = new ImageAttributes();
        // Clears any colour key so that only the matrix changes the drawn pixels.
        objOutImageAttributes.ClearColorKey();
        objOutImageAttributes.SetColorMatrix(objColorMatrix);
        return objOutImageAttributes;
    }

    /// <summary>
    /// Create a thumbnail of <paramref name="objSource"/>
    /// </summary>
    /// <param name="objSource">Source image</param>
    /// <param name="intNewSize">Size of thumbnail</param>
    /// <param name="intInterpolationMode">Interpolation mode to use when creating the thumbnail</param>
    /// <returns>Returns a <see cref="Bitmap"/> that contains a copy of <paramref name="objSource"/> reduced to <paramref name="intNewSize"/></returns>
    /// <remarks>
    /// The caller must take care of disposing the returned bitmap
    /// </remarks>
    public static Bitmap CreateThumbnail(Image objSource, int intNewSize, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        Size sizeSource = objSource.Size;
        // A centred square of the shorter side is cut out, so the thumbnail is cropped rather than
        // letterboxed. For example, 300x200 uses the source rectangle (50,0,200,200).
        int intSizeSmallerSourceDimension = Math.Min(sizeSource.Width, sizeSource.Height);
        Rectangle rcSource = new Rectangle(
            (sizeSource.Width - intSizeSmallerSourceDimension) / 2,
            (sizeSource.Height - intSizeSmallerSourceDimension) / 2,
            intSizeSmallerSourceDimension,
            intSizeSmallerSourceDimension
        );

        Rectangle rcDest = new Rectangle(0, 0,
            intNewSize, intNewSize
        );

        Bitmap objBitmap = new Bitmap(intNewSize, intNewSize, PixelFormat.Format32bppPArgb);
        try {
            using (Graphics graphics = Graphics.FromImage(objBitmap)) {
                graphics.InterpolationMode = intInterpolationMode;
                graphics.SmoothingMode = SmoothingMode.None;
                graphics.DrawImage(objSource, in rcDest, in rcSource);
            }

            return objBitmap;
        }
        catch {
            if (objBitmap != null) {
                objBitmap.Dispose();
                objBitmap = null;
            }

            throw;
        }
    }

    /// <summary>
    /// Crop a <see cref="Bitmap"/>
    /// </summary>
    /// <param name="objSource">Source image</param>
    /// <param name="rcSelection">Selection of the source image that should be used for the crop</param>
    /// <returns>Returns a copy of the crop selection</returns>
    /// <remarks>
    /// The caller must dispose the bitmap
    /// </remarks>
    public static Bitmap Crop(Bitmap objSource, in RectangleF rcSelection) {
        // A bitmap in an indexed or unlisted format is cloned into 32bpp premultiplied ARGB.
        PixelFormat intPixelFormat = GetPixelFormat(objSource);
        // Clone throws if the selection falls outside the source bounds.
        return objSource.Clone(rcSelection, intPixelFormat);
    }

    /// <summary>
    /// Creates a new circle image from the given source image
    /// </summary>
    /// <param name="objSourceImage">Source image</param>
    /// <param name="intResultSize">Size of the circle image</param>
    /// <returns>Returns a <b>circle image</b> image from the given image</returns>
    public static Bitmap CreateCircleBitmap(Image objSourceImage, int intResultSize) {
        Size szSourceSize = objSourceImage.Size;
        int intSourceSize = Math.Min(szSourceSize.Width, szSourceSize.Height);

        // The vertical offset divides by 3 instead of 2, so on portrait images the square sits
        // above centre. For example, 200x500 gives y = 100, not 150.
        Rectangle rcSource = new Rectangle((szSourceSize.Width - intSourceSize) / 2, (szSourceSize.Height - intSourceSize) / 3, intSourceSize, intSourceSize);
        Rectangle rcResult = new Rectangle(0, 0, intResultSize, intResultSize);

        Bitmap objOutBitmap = new Bitmap(intResultSize, intResultSize, PixelFormat.Format32bppPArgb);
        try {
            using (Graphics objGraphics = Graphics.FromImage(objOutBitmap)) {
                // The old modes are saved and restored here even though the Graphics is disposed
                // right afterwards.
                SmoothingMode eOldSmoothingMode = objGraphics.SmoothingMode;
                InterpolationMode eOldInterpolationMode = objGraphics.InterpolationMode;
                objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                objGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                using (GraphicsPath objGraphicsPath = new GraphicsPath()) {
                    objGraphicsPath.AddEllipse(new Rectangle(0, 0, intResultSize, intResultSize));
                    // Only the ellipse clip keeps the corners transparent; the image is drawn as a
                    // full square and clipped to a circle.
                    objGraphics.SetClip(objGraphicsPath);
                    objGraphics.DrawImage(objSourceImage, in rcResult, in rcSource);
                }

                objGraphics.SmoothingMode = eOldSmoothingMode;
                objGraphics.InterpolationMode = eOldInterpolationMode;
            }

            return objOutBitmap;
        }
        catch {
            if (objOutBitmap != null) {
                objOutBitmap.Dispose();
                objOutBitmap = null;
            }

            throw;
        }
    }

    /// <summary>
    /// Creates a new circle image from the given brush
    /// </summary>
    /// <param name="objBrush">The brush being used to paint the source</param>
    /// <param name="intImageSize">The size of the inner ellipse to paint</param>
    /// <returns>Returns a <b>circle image</b> from the given image</returns>
    public static Bitmap CreateCircleBitmap(Brush objBrush, int intImageSize) {
        return CreateEllipseBitmap(objBrush, new Size(intImageSize, intImageSize));
    }

    /// <summary>
    /// Creates a new ellipse image from the given brush, filling the area between [0,0, <paramref name="szImageSize"/>]
    /// </summary>
    /// <param name="objBrush">The brush being used to paint the source</param>
    /// <param name="szImageSize">The size of the inner ellipse to paint</param>
    /// <returns>Returns a <b>circle image</b> from the given image</returns>
    public static Bitmap CreateEllipseBitmap(Brush objBrush, Size szImageSize) {
        Bitmap objOutBitmap = new Bitmap(szImageSize.Width, szImageSize.Height, PixelFormat.Format32bppPArgb);
        try {
            using (Graphics objGraphics = Graphics.FromImage(objOutBitmap)) {
                SmoothingMode eOldSmoothingMode = objGraphics.SmoothingMode;
                objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                // With anti-aliasing, the ellipse edge pixels get partial alpha in the
                // premultiplied bitmap.
                objGraphics.FillEllipse(objBrush, 0, 0, szImageSize.Width, szImageSize.Height);
                objGraphics.SmoothingMode = eOldSmoothingMode;
            }

            return objOutBitmap;
        }
        catch {
            if (objOutBitmap != null) {
                objOutBitmap.Dispose();
                objOutBitmap = null;
            }

            throw;
        }
    }

    /// <summary>
    /// Clone a bitmap using <see cref="ImageUtility.Clone"/> but assures that the resulting clone is <see cref="Bitmap"/> instead of other <see cref="Image"/> types.
    /// </summary>
    /// <param name="objBitmap">The <see cref="Bitmap"/> to clone</param>
    /// <returns>Returns a clone of <paramref name="objBitmap"/></returns>
    public static Bitmap Clone(this Bitmap objBitmap) {
        return (Bitmap)ImageUtility.Clone(objBitmap);
    }

    /// <summary>
    /// Convert an image to a <b>Bitmap</b>.
    /// The resulting bitmap is a copy of the given image drawn onto a new bitmap</summary>
    /// <param name="objSource">The source to convert</param>
    /// <param name="intPixelFormat">Pixel format of the resulting bitmap</param>
    /// <param name="intInterpolationMode">Interpolation mode</param>
    /// <returns>
    /// Returns a <see cref="Bitmap"/>representing <paramref name="objSource"/>.
    /// </returns>
    /// <remarks>
    /// <para>Depending on the pixel format of the source image, some data may be lost</para>
    /// </remarks>
    public static Bitmap ToBitmap(this Image objSource, PixelFormat intPixelFormat = PixelFormat.Format32bppPArgb, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic) {
        Bitmap objOutBitmap;
        // Locking the source keeps GDI+ from being used on the same Image from two threads at
        // once, which is not supported. This only works if other code locks the same instance.
        lock (objSource) {
            Size sz = objSource.Size;
            objOutBitmap = new Bitmap(sz.Width, sz.Height, intPixelFormat);
            using (Graphics objGraphics = Graphics.FromImage(objOutBitmap)) {
                objGraphics.InterpolationMode = intInterpolationMode;
                objGraphics.SmoothingMode = SmoothingMode.None;
                objGraphics.DrawImage(objSource, new Rectangle(Point.Empty, sz));
            }
        }

        return objOutBitmap;
    }

    /// <summary>
    /// Create a <see cref="Bitmap"/> of size <paramref name="szImageSize"/>
    /// </summary>
    /// <param name="szImageSize">The size of the resulting <see cref="Bitmap"/></param>
    /// <returns>Returns a <see cref="Bitmap"/> with a size equal to <paramref name="szImageSize"/></returns>
    public static Bitmap CreateBitmap(in SizeF szImageSize) {
        return CreateBitmap(in szImageSize, PixelFormat.Format32bppPArgb);
    }

    /// <summary>
    /// Create a <see cref="Bitmap"/> of size <paramref name="szImageSize"/>
    /// </summary>
    /// <param name="szImageSize">The size of the resulting <see cref="Bitmap"/></param>
    /// <param name="intPixelFormat">Pixel format of the resulting image</param>
    /// <returns>Returns a <see cref="Bitmap"/> with a size equal to <paramref name="szImageSize"/></returns>
    public static Bitmap CreateBitmap(in SizeF szImageSize, PixelFormat intPixelFormat) {
        // Each side is rounded up so fractional sizes are never cut off. For example, 10.2x5.0
        // becomes 11x5.
        Size sizeBitmap = SizeUtility.CeilingF(szImageSize).ToSize();
        return new Bitmap(sizeBitmap.Width, sizeBitmap.Height, intPixelFormat);
    }
    #endregion
}
