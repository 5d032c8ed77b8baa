using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

using Privivan.Drawing;


namespace Privivan.ComponentModel
{
  /// <summary>
  /// This attribute can be attached to a component to define a reference
  /// to a icon/image resource. This can be use by GUI
  /// features to replace custom the displayed icon image of a component.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false,
    Inherited = true )]
  [Serializable]
  public class ImageAttribute : System.Attribute
  {
    #region Constructors/Destructor

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ImageAttribute"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ImageAttribute"/> class.
    /// </summary>
    /// <param name="objSiblingType">Type of the object used to determine
    /// a common namespace of the given resources.</param>
    /// <param name="strImageName">Unqualified resource name of the image.
    /// Without full namespace.</param>
    public ImageAttribute( Type objSiblingType, string strImageName )
    {
      // The image is loaded once when the attribute is constructed; a load failure surfaces as an
      // ApplicationException from here.
      Image = GetImageFromResource( objSiblingType, strImageName );
    }

    #endregion


    #region Properties

    /// <summary>
    /// Gets the image given with constructor as <see cref="Image"/> object.
    /// </summary>
    public Image Image{ get; private set; }

    #endregion


    #region Methods

    #region Public

    /// <overloads>
    /// <summary>
    /// Gets a scaled image of the <see cref="ImageAttribute"/> object.
    /// </summary>
    /// <seealso cref="Image"/>
    /// </overloads>
    /// <summary>
    /// Gets a scaled image of the <see cref="ImageAttribute"/> object.
    /// </summary>
    /// <param name="szImageSize">Size of the image image to draw.</param>
    /// <returns>A scaled image of the <see cref="ImageAttribute"/> object.
    /// </returns>
    public Image GetImage( Size szImageSize )
    {
      // Forwards to the width and height overload.
      return GetImage( szImageSize.Width, szImageSize.Height );
    }

    /// <summary>
    /// Gets a scaled image of the <see cref="ImageAttribute"/> object.
    /// </summary>
    /// <param name="intWidth">Width of the icon image to draw.</param>
    /// <param name="intHeight">Height of the icon image to draw.</param>
    /// <returns>A scaled image of the <see cref="ImageAttribute"/> object.
    /// </returns>
    public Image GetImage( int intWidth, int intHeight )
    {
      Image objImage = this.Image;
      Image objResult;

      if ( objImage != null )
      {
        // Locks the shared image, so concurrent callers scaling the same cached image run one at a
        // time.
        lock ( objImage )
        {
          // Returns a new scaled bitmap each call; the cached source image is left unchanged.
          objResult = BitmapFactory.ScaleBitmap( objImage, intWidth, intHeight,
            Color.Transparent, InterpolationMode.HighQualityBicubic );
        }
      }
      else
      {
        // A null cached image yields null instead of an exception.
        return null;
      }

      return objResult;
    }

    /// <summary>
    /// Gets a scaled image with the given size from a component.
    /// </summary>
    /// <remarks>If not component could be found a
    /// <see cref="ApplicationException"/> is thrown.</remarks>
    /// <param name="objOwner">Component containing the
    /// <see cref="ImageAttribute"/>.</param>
    /// <param name="intWidth">Width of the icon image to draw.</param>
    /// <param name="intHeight">Height of the icon image to draw.</param>
    /// <returns>A scaled image of the
    /// <see cref="ImageAttribute"/> object.</returns>
    public static Image GetImage( object objOwner, int intWidth, int intHeight )
    {
      // Only one instance is allowed per target, since AllowMultiple is false.
      ImageAttribute objAttribute;

      // TypeDescriptor resolves attributes including inherited ones, since Inherited is true.
      objAttribute = TypeDescriptor.GetAttributes( objOwner )[
        typeof( ImageAttribute )] as ImageAttribute;

      if ( objAttribute != null )
      {
        return objAttribute.GetImage( intWidth, intHeight );
      }
      else
      {
        // A missing attribute throws, whereas a present attribute with a null image returns null.
        throw new ApplicationException( "Unable to get the image attribute!" );
      }
    }

    #endregion


    #region Private

    /// <summary>
    /// Gets the combined resource name using a single namespeace.
    /// </summary>
    /// <param name="objType">Type determining the base namespace
    /// of all given resources.</param>
    /// <param name="strResourceName">Unqualified name of the resource.
    /// Without namespace descriptions.</param>
    private static string GetResourceNameInternal( Type objType,
      string strResourceName )
    {
      // Builds "Namespace.Name"; a null or empty part drops the dot. Example: namespace A.B and
      // "x.png" give "A.B.x.png".
      StringBuilder objSb;
      string strNamespace;

      objSb = new StringBuilder();
      strNamespace = objType.Namespace;

      if ( !string.IsNullOrEmpty( strNamespace ) )
      {
        objSb.Append( strNamespace );

        if ( !string.IsNullOrEmpty( strResourceName ) )
        {
          // Type.Delimiter is the dot used in manifest resource names.
          objSb.Append( System.Type.Delimiter );
          objSb.Append( strResourceName );
        }
      }
      else
      {
        if ( !string.IsNullOrEmpty( strResourceName ) )
        {
          objSb.Append( strResourceName );
        }
      }

      return objSb.ToString();
    }

    /// <summary>
    /// Chooses icon or bitmap decoding by file extension and wraps any load failure with the
    /// qualified resource name.
    /// </summary>
    private static Image GetImageFromResource( Type objSiblingType,
      string strImageName )
    {
      string strExtension;
      Image objImage = null;

      strExtension = Path.GetExtension( strImageName );

      try
      {
        // The extension check ignores case, so ".ICO" is also loaded as an icon.
        if ( String.Equals( strExtension, ".ico",
          StringComparison.OrdinalIgnoreCase ) )
        {
          objImage = GetIconFromResource( objSiblingType, strImageName );
        }
        else
        {
          objImage = GetBitmapFromResource( objSiblingType, strImageName );
        }
      }
      catch ( Exception exc )
      {
        // The inner exception is kept; the message shows the name as it was built here for the
        // manifest lookup.
        throw new ApplicationException( "Unable to load the image '" +
          GetResourceNameInternal( objSiblingType, strImageName ) + "'!", exc );
      }

      return objImage;
    }

    /// <summary>
    /// Gets a Stream of the manifest resource contained within the given
    /// resource name.
    /// </summary>
    /// <param name="tSiblingType">Any type used to deduce the namespace
    /// of the resource.</param>
    /// <param name="strResourceName">Unqualified name of the resource.
    /// Without full namespace descriptions.</param>
    /// <returns>A Stream of the manifest resource.</returns>
    private static Stream GetResourceManifestStream( Type tSiblingType,
      string strResourceName )
    {
      // An empty name returns null, so the Icon or Bitmap constructor later fails and the caller
      // wraps that failure.
      if ( string.IsNullOrEmpty( strResourceName ) )
      {
        return null;
      }

      // This overload prefixes the name with the sibling type's namespace, matching
      // GetResourceNameInternal.
      return tSiblingType.Module.Assembly.GetManifestResourceStream(
        tSiblingType, strResourceName );
    }

    /// <summary>
    /// Gets an <see cref="Image"/> of an icon contained
    /// within a resource.
    /// </summary>
    /// <param name="objSiblingType">Any type used to deduce the namespace
    /// of the resource.</param>
    /// <param name="strIconName">Unqualified name of the resource.
    /// Without full namespace descriptions.</param>
    /// <returns>An <see cref="Image"/> of an icon contained
    /// within a resource.</returns>
    private static Image GetIconFromResource( Type objSiblingType,
      string strIconName )
    {
      return GetIconFromStream( GetResourceManifestStream( objSiblingType,
        strIconName ) );
    }

    /// <summary>
    /// Gets an <see cref="Image"/> of an icon contained
    /// within a stream that contains an ICO formatted image in its
    /// contents.
    /// </summary>
    /// <param name="objStream">Stream containing the icon.</param>
    /// <returns>An <see cref="Image"/> of an icon.</returns>
    private static Image GetIconFromStream( Stream objStream )
    {
      // Icons are converted to a bitmap so that callers always receive an Image.
      return BitmapFactory.CreateFromIcon( new Icon( objStream ),
        InterpolationMode.HighQualityBicubic );
    }

    /// <summary>
    /// Gets a <see cref="Bitmap"/> object contaning the image of a
    /// bitmap resource.
    /// </summary>
    /// <param name="objSiblingType">Any type used to deduce the namespace
    /// of the resource.</param>
    /// <param name="strBitmapName">Unqualified name of the resource.
    /// Without full namespace descriptions.</param>
    /// <returns>A <see cref="Bitmap"/> object contaning the image of a
    /// bitmap resource.</returns>
    private static Image GetBitmapFromResource( Type objSiblingType,
      string strBitmapName )
    {
      return GetBitmapFromStream( GetResourceManifestStream( objSiblingType,
        strBitmapName ) );
    }

    /// <summary>
    /// Gets a <see cref="Bitmap"/> object from the given stream.
    /// </summary>
    /// <param name="objStream">Stream containing the bitmap.</param>
    /// <returns>A <see cref="Bitmap"/> object of an bitmap.</returns>
    private static Image GetBitmapFromStream( Stream objStream )
    {
      // Every bitmap resource has its bottom-left pixel colour made transparent.
      return MakeBackgroundAlphaZero( new Bitmap( objStream ) );
    }

    /// <summary>
    /// Makes the left lower pixel the transparency color.
    /// </summary>
    private static Bitmap MakeBackgroundAlphaZero( Bitmap objBitmap )
    {
      Color objColor;

      // The bottom-left pixel (x 0, y Height - 1) gives the key colour; a zero-height bitmap would
      // fail here.
      objColor = objBitmap.GetPixel( 0, objBitmap.Height - 1 );
      return BitmapFactory.MakeTransparent( objBitmap, objColor,
        InterpolationMode.HighQualityBicubic );
    }

    #endregion

    #endregion
  }
}
