using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms.Design;

using Privivan.Drawing;


namespace Privivan.ComponentModel.Design
{
  /// <summary>
  /// Allows editing of <see cref="Image"/> objects.
  /// </summary>
  public class ImageEditor : BitmapEditor
  {
    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageEditor"/> class.
    /// </summary>
    public ImageEditor()
    {
    }

    #endregion


    #region Methods

    #region Protected

    /// <summary>
    /// Loads an <see cref="Image"/> from the specified stream.
    /// </summary>
    /// <remarks>The stream is first read as an icon; if that fails the
    /// base implementation is used.</remarks>
    /// <param name="objStream">The stream to load the bitmap from.</param>
    /// <returns>
    /// The <see cref="Image"/> that was created.
    /// </returns>
    protected override Image LoadFromStream( Stream objStream )
    {
      // Icon decoding is tried first, and any failure falls back to the bitmap loader.
      long lngPosition = objStream.CanSeek ? objStream.Position : 0;
      try
      {
        return BitmapFactory.CreateFromIcon( new Icon( objStream ),
          InterpolationMode.HighQualityBicubic );
      }
      catch { }

      // A failed Icon attempt may have moved the stream position, so it is restored before
      // this call reuses the same stream.
      if ( objStream.CanSeek )
        objStream.Position = lngPosition;
      return base.LoadFromStream( objStream );
    }

    #endregion

    #endregion
  }
}
