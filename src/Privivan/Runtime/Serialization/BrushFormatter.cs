using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;


namespace Privivan.Runtime.Serialization
{
  /// <summary>
  /// This class is a formatter of a <see cref="Brush"/> object.
  /// </summary>
  /// <remarks>This class can serialize and deserialize the following brushes:
  /// <see cref="SolidBrush"/>, <see cref="LinearGradientBrush"/> and
  /// <see cref="HatchBrush"/>.
  /// The other types of brushes are handled partially and the use of such
  /// brushes with this class can throw a <see cref="ApplicationException"/>
  /// without notice.</remarks>
  [Serializable]
  public class BrushFormatter : ISerializable
  {
    /// <summary>
    /// Contains reference to the underling <see cref="Brush"/> object of
    /// this class.
    /// </summary>
    private Brush m_brBrush;

#region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="BrushFormatter"/>
    /// class.
    /// </summary>
    public BrushFormatter()
    {
      // Nothing to do
    }

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="BrushFormatter"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="BrushFormatter"/>
    /// class using the specified <see cref="Brush"/> object.
    /// </summary>
    /// <param name="brBrush">The brush object to be serialized or
    /// deserialized using this class.</param>
    public BrushFormatter( Brush brBrush )
    {
      // The brush is held by reference, not copied; later changes to it are what GetObjectData
      // writes.
      m_brBrush = brBrush;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BrushFormatter"/>
    /// class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// object that holds the serialized object data.</param>
    /// <param name="context">The <see cref="StreamingContext"/> that contains
    /// contextual information about the source or destination.</param>
    public BrushFormatter( SerializationInfo info, StreamingContext context )
    {
      // Deserialize the Type object
      Type tBrushType = (Type)info.GetValue(
        "BrushFormatter.Type", typeof(Type));
      
      // Check if Type-object is deserialized
      if ( tBrushType != null )
      {
        // Check if the stored Type-object is a solid brush
        if ( tBrushType.Equals(typeof(SolidBrush)) )
        {
          // Deserialize the brush' color
          Color clrBrush = (Color)info.GetValue(
            "BrushFormatter.SolidBrush.Color", typeof(Color));

          // Create brush object
          SolidBrush sbrBrush = new SolidBrush( clrBrush );
          
          // Assign to m_brBrush
          m_brBrush = sbrBrush;
        }

        // Check if the stored Type-object is a texture brush
        else if ( tBrushType.Equals(typeof(TextureBrush)) )
        {
          // Deserialize the image
          Image imgImage = (Image)info.GetValue(
            "BrushFormatter.TextureBrush.Image", typeof(Image));

          // Deserialize the transformation matrix
          Matrix mtxTransform = (Matrix)info.GetValue(
            "BrushFormatter.TextureBrush.Transform", typeof(Matrix));

          // Deserialize the wrap mode
          WrapMode wmMode = (WrapMode)info.GetValue(
            "BrushFormatter.TextureBrush.WrapMode", typeof(WrapMode));

          // Create brush object
          TextureBrush tbrBrush = new TextureBrush( imgImage, wmMode );
          // The transform is applied after construction because this constructor takes only the
          // image and wrap mode.
          tbrBrush.Transform = mtxTransform;

          // Assign to m_brBrush
          m_brBrush = tbrBrush;
        }

        // Check if the stored Type-object is a path gradient brush
        else if ( tBrushType.Equals(typeof(PathGradientBrush)) )
        {
          // Currently this type of brush cannot be deserialized
          // because the GraphicsPath member is not accessible.
          throw new ApplicationException(
            "Not implemented!");
        }

        // Check if the stored Type-object is a linear gradient brush
        else if ( tBrushType.Equals(typeof(LinearGradientBrush)) )
        {
          // Deserialize factors
          float[] afltFactors = (float[])info.GetValue(
            "BrushFormatter.LinearGradientBrush.Blend.Factors",
            typeof(float[]));

          // Deserialize positions
          float[] afltPositions = (float[])info.GetValue(
            "BrushFormatter.LinearGradientBrush.Blend.Positions",
            typeof(float[]));

          // Check if both of the fields are set
          Blend objBlend = null;
          // A Blend is rebuilt only when both arrays were stored; GetObjectData writes both as
          // null when the brush had no Blend.
          if ( (afltFactors != null) && (afltPositions != null) )
          {
            objBlend = new Blend();
            objBlend.Factors = afltFactors;
            objBlend.Positions = afltPositions;
          }

          // Deserialize color array
          Color[] aclrColors = (Color[])info.GetValue(
            "BrushFormatter.LinearGradientBrush.InterpolationColors.Colors",
            typeof(Color[]));

          // Deserialize positions
          float[] afltPositions2 = (float[])info.GetValue(
            "BrushFormatter.LinearGradientBrush.InterpolationColors.Positions",
            typeof(float[]));

          // Check if both of the fields are set
          ColorBlend objColorBlend = null;
          // The same pairing rule as for Blend: a ColorBlend is rebuilt only when colours and
          // positions were both stored.
          if ( (aclrColors != null) && (afltPositions2 != null) )
          {
            objColorBlend = new ColorBlend();
            objColorBlend.Colors = aclrColors;
            objColorBlend.Positions = afltPositions2;
          }

          // Deserialize rectangle
          RectangleF rcfGradient = (RectangleF)info.GetValue(
            "BrushFormatter.LinearGradientBrush.Rectangle",
            typeof(RectangleF));

          // Deserialize linear colors array
          Color[] aclrLinearColors = (Color[])info.GetValue(
            "BrushFormatter.LinearGradientBrush.LinearColors",
            typeof(Color[]));
          // The constructor needs a start and an end colour, so a missing or short LinearColors
          // array cannot rebuild the brush.
          if ( aclrLinearColors == null )
          {
            throw new ApplicationException(
              "Array of colors can not be null!");
          }
          else if ( aclrLinearColors.Length < 2 )
          {
            throw new ApplicationException(
              "The array of colors must contain at least two colors!");
          }

          // Create new brush with the initialization data
          LinearGradientBrush objBrush = new LinearGradientBrush(
            rcfGradient, aclrLinearColors[0], aclrLinearColors[1], 0.0f);

          // Set to correct values
          if ( objBlend != null )
          {
            objBrush.Blend = objBlend;
          }
          // InterpolationColors is applied only when no Blend was stored, so a stored Blend is
          // kept.
          else if ( objColorBlend != null )
          {
            objBrush.InterpolationColors = objColorBlend;
          }
          // These keys are read with GetValue, so a stream written without them fails here instead
          // of taking a default.
          objBrush.GammaCorrection = (bool)info.GetValue(
            "BrushFormatter.LinearGradientBrush.GammaCorrection",
            typeof(bool));
          objBrush.Transform = (Matrix)info.GetValue(
            "BrushFormatter.LinearGradientBrush.Transform",
            typeof(Matrix));
          objBrush.WrapMode = (WrapMode)info.GetValue(
            "BrushFormatter.LinearGradientBrush.WrapMode",
            typeof(WrapMode));

          // Assign to m_brBrush
          m_brBrush = objBrush;
        }

        // Check if the stored Type-object is a hatch brush
        else if ( tBrushType.Equals(typeof(HatchBrush)) )
        {
          // Deserialize the colors
          Color clrBackground = (Color)info.GetValue(
            "BrushFormatter.HatchBrush.BackgroundColor",
            typeof(Color));
          // Both colours are read before the brush is created because the HatchBrush constructor
          // takes the foreground before the background.
          Color clrForeground = (Color)info.GetValue(
            "BrushFormatter.HatchBrush.ForegroundColor",
            typeof(Color));

          // Deserialize hatch style
          HatchStyle hstStyle = (HatchStyle)info.GetValue(
            "BrushFormatter.HatchBrush.HatchStyle", typeof(HatchStyle));

          // Create new brush
          HatchBrush hbrBrush = new HatchBrush( hstStyle,
            clrForeground, clrBackground );

          // Set to m_brBrush
          m_brBrush = hbrBrush;
        }

        // Otherwise
        else
        {
          // Unknown type -> throw exception
          throw new ApplicationException(
            "Unknown type of brush!");
        }
      }

      // Otherwise
      else
      {
        // There is nothing to do, because the brush is null
        m_brBrush = null;
        // A null Type means GetObjectData saw a null brush, so the formatter round-trips null
        // without throwing.
        return;
      }
    }

#endregion

#region Properties

    /// <summary>
    /// Gets or sets the underling <see cref="Brush"/> object of the
    /// <see cref="BrushFormatter"/>.
    /// </summary>
    public Brush Brush
    {
      // May return null after deserializing a stream whose brush was null.
      get
      {
        return m_brBrush;
      }
      set
      {
        // Null is rejected here, though the constructor and deserialization both accept a null
        // brush.
        if ( value == null )
        {
          throw new ApplicationException(
            "Invalid brush!");
        }
        m_brBrush = value;
      }
    }

#endregion

#region Public Methods

    /// <summary>
    /// Populates the specified <see cref="SerializationInfo"/> with
    /// the data needed to serialize the <see cref="BrushFormatter"/>.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// to populate with data. </param>
    /// <param name="context">The destination for this serialization
    /// (see <see cref="StreamingContext"/>).</param>
    public void GetObjectData( SerializationInfo info,
      StreamingContext context )
    {
      // Check if m_brBrush is initialized
      if ( m_brBrush != null )
      {
        // Serialize the type
        info.AddValue("BrushFormatter.Type", m_brBrush.GetType(),
          typeof(Type));

        // Check if the brush is a solid brush
        if ( m_brBrush is SolidBrush )
        {
          // Convert type
          SolidBrush sbrBrush = (SolidBrush)m_brBrush;
          
          // Serialize the color
          info.AddValue("BrushFormatter.SolidBrush.Color",
            sbrBrush.Color, typeof(Color));
        }
        
        // Check if the brush is a texture brush
        else if ( m_brBrush is TextureBrush )
        {
          // Convert type
          TextureBrush tbrBrush = (TextureBrush)m_brBrush;
          
          // Serialize image
          info.AddValue("BrushFormatter.TextureBrush.Image",
            tbrBrush.Image, typeof(Image));

          // Serialize transformation matrix
          info.AddValue("BrushFormatter.TextureBrush.Transform",
            tbrBrush.Transform, typeof(Matrix));

          // Serialize wrap mode
          info.AddValue("BrushFormatter.TextureBrush.WrapMode",
            tbrBrush.WrapMode, typeof(WrapMode));
        }

        // Check if the brush is a path gradient brush
        else if ( m_brBrush is PathGradientBrush )
        {
          // Convert type
          PathGradientBrush pgbrBrush = (PathGradientBrush)m_brBrush;
          
          // Serialize blend
          if ( pgbrBrush.Blend != null )
          {
            // Path gradient data is written, but reading it back always throws in the
            // deserialization constructor.
            info.AddValue("BrushFormatter.PathGradientBrush.Blend.Factors",
              pgbrBrush.Blend.Factors, typeof(float[]));
            info.AddValue("BrushFormatter.PathGradientBrush.Blend.Positions",
              pgbrBrush.Blend.Positions, typeof(float[]));
          }
          else
          {
            // Nulls are written so that the keys always exist and a reader can test both arrays
            // for null.
            info.AddValue("BrushFormatter.PathGradientBrush.Blend.Factors",
              null, typeof(float[]));
            info.AddValue("BrushFormatter.PathGradientBrush.Blend.Positions",
              null, typeof(float[]));
          }

          // Serialize center color
          info.AddValue("BrushFormatter.PathGradientBrush.CenterColor",
            pgbrBrush.CenterColor, typeof(Color));

          // Serialize center point
          info.AddValue("BrushFormatter.PathGradientBrush.CenterPoint",
            pgbrBrush.CenterPoint, typeof(PointF));

          // Serialize focus point
          info.AddValue("BrushFormatter.PathGradientBrush.FocusScales",
            pgbrBrush.FocusScales, typeof(PointF));

          // Serialize interpolation colors
          if ( pgbrBrush.InterpolationColors != null )
          {
            // Colours and positions are stored as a pair, matching how the Blend keys are handled
            // above.
            info.AddValue(
              "BrushFormatter.PathGradientBrush.InterpolationColors.Colors",
              pgbrBrush.InterpolationColors.Colors, typeof(Color[]));
            info.AddValue(
              "BrushFormatter.PathGradientBrush.InterpolationColors.Positions",
              pgbrBrush.InterpolationColors.Positions, typeof(float[]));
          }
          else
          {
            // Null placeholders keep the key set the same whether or not interpolation colours are
            // set.
            info.AddValue(
              "BrushFormatter.PathGradientBrush.InterpolationColors.Colors",
              null, typeof(Color[]));
            info.AddValue(
              "BrushFormatter.PathGradientBrush.InterpolationColors.Positions",
              null, typeof(float[]));
          }

          // Serialize rectangle
          info.AddValue("BrushFormatter.PathGradientBrush.Rectangle",
            pgbrBrush.Rectangle, typeof(RectangleF));

          // Serialize surround colors
          info.AddValue("BrushFormatter.PathGradientBrush.SurroundColors",
            pgbrBrush.SurroundColors, typeof(Color[]));

          // Serialize transformation matrix
          info.AddValue("BrushFormatter.PathGradientBrush.Transform",
            pgbrBrush.Transform, typeof(Matrix));

          // Serialize wrap mode
          info.AddValue("BrushFormatter.PathGradientBrush.WrapMode",
            pgbrBrush.WrapMode, typeof(WrapMode));
        }

        // Check if the brush is a linear gradient brush
        else if ( m_brBrush is LinearGradientBrush )
        {
          // Convert type
          LinearGradientBrush lgbrBrush = (LinearGradientBrush)m_brBrush;

          // Serialize blend
          if ( lgbrBrush.Blend != null )
          {
            // Key names must match the deserialization constructor exactly; renaming one breaks
            // existing saved files.
            info.AddValue("BrushFormatter.LinearGradientBrush.Blend.Factors",
              lgbrBrush.Blend.Factors, typeof(float[]));
            info.AddValue("BrushFormatter.LinearGradientBrush.Blend.Positions",
              lgbrBrush.Blend.Positions, typeof(float[]));
          }
          else
          {
            // Null placeholders let the reader skip the Blend without the keys being missing.
            info.AddValue("BrushFormatter.LinearGradientBrush.Blend.Factors",
              null, typeof(float[]));
            info.AddValue("BrushFormatter.LinearGradientBrush.Blend.Positions",
              null, typeof(float[]));
          }

          // Serialize gamma correction
          info.AddValue(
            "BrushFormatter.LinearGradientBrush.GammaCorrection",
            lgbrBrush.GammaCorrection, typeof(bool));

          // Serialize interpolation colors
          if ( lgbrBrush.InterpolationColors != null )
          {
            // The keys are always written, with real arrays here or with nulls in the else branch.
            info.AddValue(
              "BrushFormatter.LinearGradientBrush.InterpolationColors.Colors",
              lgbrBrush.InterpolationColors.Colors, typeof(Color[]));
            info.AddValue(
              "BrushFormatter.LinearGradientBrush.InterpolationColors.Positions",
              lgbrBrush.InterpolationColors.Positions, typeof(float[]));
          }
          else
          {
            // When both entries are null the reader assigns a null ColorBlend.
            info.AddValue(
              "BrushFormatter.LinearGradientBrush.InterpolationColors.Colors",
              null, typeof(Color[]));
            info.AddValue(
              "BrushFormatter.LinearGradientBrush.InterpolationColors.Positions",
              null, typeof(float[]));
          }

          // Serialize linear colors
          info.AddValue("BrushFormatter.LinearGradientBrush.LinearColors",
            lgbrBrush.LinearColors, typeof(Color[]));

          // Serialize rectangle
          info.AddValue("BrushFormatter.LinearGradientBrush.Rectangle",
            lgbrBrush.Rectangle, typeof(RectangleF));

          // Serialize transformation matrix
          info.AddValue("BrushFormatter.LinearGradientBrush.Transform",
            lgbrBrush.Transform, typeof(Matrix));

          // Serialize wrap mode
          info.AddValue("BrushFormatter.LinearGradientBrush.WrapMode",
            lgbrBrush.WrapMode, typeof(WrapMode));
        }

        // Check if the brush is a hatch brush
        else if ( m_brBrush is HatchBrush )
        {
          // Convert type
          HatchBrush hbrBrush = (HatchBrush)m_brBrush;

          // Serialize the colors
          info.AddValue("BrushFormatter.HatchBrush.BackgroundColor",
            (hbrBrush).BackgroundColor, typeof(Color));
          // The background colour is written before the foreground, but the reader looks both up
          // by name, so the order does not matter.
          info.AddValue("BrushFormatter.HatchBrush.ForegroundColor",
            (hbrBrush).ForegroundColor, typeof(Color));

          // Serialize hatch style
          info.AddValue("BrushFormatter.HatchBrush.HatchStyle",
            (hbrBrush).HatchStyle, typeof(HatchStyle));
        }

        // Otherwise
        else
        {
          // Unknown type -> throw exception
          throw new ApplicationException(
            "Unknown type of brush!");
        }
      }

      // Otherwise
      else
      {
        // There is nothing to do!
        info.AddValue("BrushFormatter.Type", null, typeof(Type));
      }
    }

#endregion
  }
}
