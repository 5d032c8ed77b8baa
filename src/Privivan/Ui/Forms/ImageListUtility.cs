using System.Drawing;
using System;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Imaging;
using Privivan.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Extensions for <see cref="ImageList"/>.
  /// </summary>
  public static class ImageListUtility
  {
    #region ImageCollection extensions

    #region RemoveAtAndDispose

    /// <summary>
    /// Removes the image at the specified index.
    /// </summary>
    /// <param name="objImages">The images collection to work with.</param>
    /// <param name="intIndex">The zero-based index of the image collection.</param>
    public static void RemoveAtAndDispose( this ImageList.ImageCollection objImages, int intIndex )
    {
      // The image is read before RemoveAt, because afterwards the index no longer points to it.
      Image objImage = objImages[intIndex];
      objImages.RemoveAt(intIndex);
      
      if ( objImage != null )
      {        
        objImage.Dispose();
        objImage = null;
      }
    }

    #endregion RemoveAtAndDispose
  
    #region ClearAndDispose

    /// <summary>
    /// Removes the images of the collections.
    /// </summary>
    /// <param name="objImages">The images collection to work with.</param>    
    public static void ClearAndDispose( this ImageList.ImageCollection objImages )
    {
      // Goes from the end backwards so that each RemoveAt leaves the lower indexes unchanged; an
      // empty collection does nothing.
      for (int i = objImages.Count - 1; i >= 0; i--)
      {
        Image objImage = objImages[i];
        objImages.RemoveAt( i );
        if (objImage != null)
        {
          objImage.Dispose();
          objImage = null;
        }
      }      
    }

    #endregion ClearAndDispose

    #region CreateCheckBoxImage

    /// <summary>
    /// Creates a new <see cref="Bitmap"/> instance with the given <see cref="CheckBoxState"/>
    /// and size.
    /// </summary>
    /// <param name="intState">The checkbox state to draw.</param>
    /// <param name="szSize">Size of the image.</param>
    /// <returns>>The newly allocated bitmap object</returns>
    public static Bitmap CreateCheckBoxImage(CheckBoxState intState, Size szSize)
    {
      // A premultiplied 32-bit ARGB format keeps the area outside the checkbox transparent.
      Bitmap bmpImage = new Bitmap(szSize.Width, szSize.Height, PixelFormat.Format32bppPArgb);
      try
      {
        using (Graphics g = Graphics.FromImage(bmpImage))
        {
          CheckBoxRendererUtility.DrawCheckBox(g, new Rectangle(Point.Empty, szSize), intState);
        }
      }
      catch
      {
        // If drawing fails, the bitmap is disposed before the exception is passed on, so it is not
        // left behind.
        if (bmpImage != null)
        {
          bmpImage.Dispose();
          bmpImage = null;
        }
        throw;
      }

      return bmpImage;
    }

    #endregion CreateCheckBoxImage

    #region AppendCheckBoxStateImages

    #region Overloads

    /// <summary>
    /// Appends images that represents checkbox (unchecked and checked) states
    /// to the given <paramref name="objImageList"/> with the given image size.
    /// </summary>
		/// <param name="objImageList">The image list to work with.</param>
		/// <param name="szSize">Size of the image.</param>
    public static void AppendCheckBoxStateImages(this ImageList objImageList, Size szSize)
    {
      // The order gives unchecked at the first appended index and checked at the next, whatever
      // the overloads' summaries say.
      objImageList.Images.Add(CreateCheckBoxImage(CheckBoxState.UncheckedNormal, szSize));
      objImageList.Images.Add(CreateCheckBoxImage(CheckBoxState.CheckedNormal, szSize));
    }

    /// <summary>
    /// Appends images that represents checkbox (checked and unchecked) states
    /// to the given <paramref name="objImageList"/> with the given image size.
    /// </summary>
		/// <param name="objImageList">The image list to work with.</param>
		/// <param name="intSize">Size of the image.</param>
    public static void AppendCheckBoxStateImages(this ImageList objImageList, int intSize)
    {
      AppendCheckBoxStateImages(objImageList, new Size(intSize, intSize));
    }

    /// <summary>
    /// Appends images that represents checkbox (checked and unchecked) states
    /// to the given <paramref name="objImageList"/> with the given <see cref="ImageList.ImageSize"/>.
    /// </summary>
		/// <param name="objImageList">The image list to work with.</param>
    public static void AppendCheckBoxStateImages(this ImageList objImageList)
    {
      AppendCheckBoxStateImages(objImageList, objImageList.ImageSize);
    }

    #endregion Overloads
    
    #endregion AppendCheckBoxStateImages

    #region AppendBlankImage

    /// <summary>
    /// Creates a new <see cref="Bitmap"/> instance using the given <see cref="ImageList.ImageSize"/>.
    /// </summary>
    /// <param name="objImageList">The image list to work with.</param>    
    /// <returns>A newly allocated blank <see cref="Bitmap"/> instance.</returns>
    public static Bitmap CreateBlankImage(this ImageList objImageList)
    {
      // A new 32-bit ARGB bitmap starts with every pixel fully transparent.
      return new Bitmap(objImageList.ImageSize.Width, objImageList.ImageSize.Height, PixelFormat.Format32bppPArgb);
    }

    /// <summary>
    /// Creates and appends a blank image with the <see cref="ImageList.ImageSize"/> to the given image list.
    /// </summary>
    /// <param name="objImageList">The image list to work with.</param>    
    /// <returns>The appended image.</returns>
    public static Image AppendBlankImage(this ImageList objImageList)
    {
      Bitmap bmpImage = CreateBlankImage( objImageList );
      try
      {
        // If Add throws, the bitmap is disposed and the error passed on, so the caller never gets
        // an image that is not in the list.
        objImageList.Images.Add(bmpImage);
      }
      catch
      {
        if (bmpImage != null)
        {
          bmpImage.Dispose();
          bmpImage = null;
        }
        throw;
      }
      return bmpImage;
    }

    #endregion AppendBlankImage
    
    #region CreateColoredImage

    
    /// <summary>
    /// Creates a new <see cref="Bitmap"/> instance with the given color
    /// and combines it with the specified <see cref="EImageListImageShape"/>
    /// with the <see cref="ImageList.ImageSize"/> as size
    /// </summary>
    /// <param name="objImageList">The image list to work with.</param>
    /// <param name="intColor">The color to use.</param>    
    /// <param name="intImageShape">The image shape to use -or- <see cref="EImageListImageShape.None"/>.</param>
    /// <returns>A newly allocated <see cref="Bitmap"/> instance with the given parameters.</returns>
    public static Bitmap CreateColoredImage(this ImageList objImageList, Color intColor, EImageListImageShape intImageShape = EImageListImageShape.None)
    {
      switch (intImageShape)
      {
        case EImageListImageShape.None:
          Bitmap bmpImage = new Bitmap(objImageList.ImageSize.Width, objImageList.ImageSize.Height, PixelFormat.Format32bppPArgb);
          using (Graphics g = Graphics.FromImage(bmpImage))
          {
            // Clear fills every pixel, including alpha, so a partly transparent colour stays
            // partly transparent.
            g.Clear(intColor);
          }
          return bmpImage;


        case EImageListImageShape.Ellipse:
          // Only the brush is disposed here; the returned bitmap belongs to the caller.
          using (Brush objBrush = new SolidBrush(intColor))
          {
            return BitmapFactory.CreateEllipseBitmap(objBrush, objImageList.ImageSize);
          }
         default:
          // Unknown shapes throw rather than returning null, so callers never get an empty result.
          throw new ArgumentOutOfRangeException( "intImageShape" );
      }
    }

     /// <summary>
    /// Creates and append a new <see cref="Bitmap"/> instance with the given color
    /// and combines it with the specified <see cref="EImageListImageShape"/>
    /// with the <see cref="ImageList.ImageSize"/> as size to the given <paramref name="objImageList"/>.
    /// </summary>
    /// <param name="objImageList">The image list to work with.</param>
    /// <param name="intColor">The color to use.</param>    
    /// <param name="intImageShape">The image shape to use -or- <see cref="EImageListImageShape.None"/>.</param>
    /// <returns>A newly allocated <see cref="Bitmap"/> instance with the given parameters.</returns>
    public static Image AppendColoredImage(this ImageList objImageList, Color intColor, EImageListImageShape intImageShape = EImageListImageShape.None)
    {
      Bitmap bmpImage = CreateColoredImage( objImageList, intColor, intImageShape);
      try
      {
        // On failure the bitmap is disposed and the exception passed on, so no bitmap is left
        // behind.
        objImageList.Images.Add(bmpImage);
      }
      catch
      {
        if (bmpImage != null)
        {
          bmpImage.Dispose();
          bmpImage = null;
        }
        throw;
      }

      return bmpImage;
    }

    #endregion CreateColoredImage
    #endregion
  }
}
