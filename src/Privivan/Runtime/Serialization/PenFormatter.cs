using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;


namespace Privivan.Runtime.Serialization
{
  /// <summary>
  /// This class is a formatter of a <see cref="Pen"/> object.
  /// </summary>
  [Serializable]
  public class PenFormatter : ISerializable
  {
    /// <summary>
    /// Contains reference to the underling <see cref="Pen"/> object of
    /// this class.
    /// </summary>
    private Pen m_pnPen;

#region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="PenFormatter"/>
    /// class.
    /// </summary>
    public PenFormatter()
    {
      // Nothing to do
    }

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="PenFormatter"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="PenFormatter"/>
    /// class using the specified <see cref="Pen"/> object.
    /// </summary>
    /// <param name="pnPen">The pen object to be serialized or
    /// deserialized using this class.</param>
    public PenFormatter( Pen pnPen )
    {
      // The pen is held by reference, not copied.
      m_pnPen = pnPen;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PenFormatter"/>
    /// class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// object that holds the serialized object data.</param>
    /// <param name="context">The <see cref="StreamingContext"/> that contains
    /// contextual information about the source or destination.</param>
    public PenFormatter( SerializationInfo info, StreamingContext context )
    {
      // Every failure below is rethrown through PreserveStackTrace so the original stack trace is
      // kept.
      try
      {
        // Deserialize the color of the pen
        Color clrPen = (Color)info.GetValue("PenFormatter.Color",
          typeof(Color));

        // Create new pen
        m_pnPen = new Pen( clrPen );

        // Deserialize the BrushFormatter object
        BrushFormatter brBrush = (BrushFormatter)info.GetValue(
          "PenFormatter.Brush", typeof(BrushFormatter));

        // Check if it is not null, otherwise throw an exception
        if ( brBrush == null )
        {
          // A missing brush entry is rejected, although a BrushFormatter holding a null brush
          // passes this check.
          throw new ApplicationException(
            "Invalid brush object!");
        }

        // Assign to m_pnPen
        m_pnPen.Brush = brBrush.Brush;

        // Deserialize the pen alignment
        m_pnPen.Alignment = (PenAlignment)info.GetValue(
          "PenFormatter.Alignment", typeof(PenAlignment));

        // Inset pen-alignment does not support compound arrays.
        if ( m_pnPen.Alignment != PenAlignment.Inset )
        {
          // Deserialize the compound array
          float[] aCompoundArray = (float[])info.GetValue(
            "PenFormatter.CompoundArray", typeof(float[]));

          // Set the compound array
          if ( (aCompoundArray != null) && (aCompoundArray.Length != 0) )
          {
            // An empty array is skipped; only non-empty arrays are assigned to CompoundArray.
            m_pnPen.CompoundArray = aCompoundArray;
          }
        }

        // Deserialize the dash style
        m_pnPen.DashStyle = (DashStyle)info.GetValue(
          "PenFormatter.DashStyle", typeof(DashStyle));

        // If the dash style is not solid
        if ( m_pnPen.DashStyle != DashStyle.Solid )
        {
          // Deserialize the dash cap
          m_pnPen.DashCap = (DashCap)info.GetValue(
            "PenFormatter.DashCap", typeof(DashCap));

          // Deserialize the dash offset
          m_pnPen.DashOffset = (float)info.GetValue(
            "PenFormatter.DashOffset", typeof(float));

          // Deserialize the dash pattern
          m_pnPen.DashPattern = (float[])info.GetValue(
            "PenFormatter.DashPattern", typeof(float[]));
        }

        // Deserialize the end cap
        m_pnPen.EndCap = (LineCap)info.GetValue(
          "PenFormatter.EndCap", typeof(LineCap));

        // Deserialize the line join
        m_pnPen.LineJoin = (LineJoin)info.GetValue(
          "PenFormatter.LineJoin", typeof(LineJoin));

        // Deserialize the miter limit
        m_pnPen.MiterLimit = (float)info.GetValue(
          "PenFormatter.MiterLimit", typeof(float));

        // Deserialize the start cap
        m_pnPen.StartCap = (LineCap)info.GetValue(
          "PenFormatter.StartCap", typeof(LineCap));

        // Deserialize the transformation matrix
        MatrixFormatter mtxTransform = (MatrixFormatter)info.GetValue(
          "PenFormatter.Transform", typeof(MatrixFormatter));

        // Check if it is not null, otherwise throw an exception
        if ( mtxTransform == null )
        {
          // A missing transform entry aborts the load instead of leaving the pen untransformed.
          throw new ApplicationException(
            "Invalid transformation matrix!");
        }

        // Assign to m_pnPen
        m_pnPen.Transform = mtxTransform.Matrix;

        // Deserialize the width
        m_pnPen.Width = (float)info.GetValue("PenFormatter.Width",
          typeof(float));
      }
      catch ( Exception ex )
      {
        // Rethrows with the original stack trace so the failure still points at the step that
        // failed.
        throw Privivan.ExceptionUtility.PreserveStackTrace(ex);
      }
    }

#endregion

#region Properties

    /// <summary>
    /// Gets or sets the underling <see cref="Pen"/> object of the
    /// <see cref="PenFormatter"/>.
    /// </summary>
    public Pen Pen
    {
      // Null unless set by a constructor or by this setter.
      get
      {
        return m_pnPen;
      }
      set
      {
        // No null check; a null pen makes GetObjectData throw.
        m_pnPen = value;
      }
    }

#endregion

#region Public Methods

    /// <summary>
    /// Populates the specified <see cref="SerializationInfo"/> with
    /// the data needed to serialize the <see cref="PenFormatter"/>.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// to populate with data. </param>
    /// <param name="context">The destination for this serialization
    /// (see <see cref="StreamingContext"/>).</param>
    public void GetObjectData( SerializationInfo info,
      StreamingContext context )
    {
      // Check if m_pnPen has been initialized
      if ( m_pnPen != null )
      {
        // Serialize the PenAlignment
        info.AddValue("PenFormatter.Alignment",
          m_pnPen.Alignment, typeof(PenAlignment));
      
        // Serialize the brush using the brush formatter
        info.AddValue("PenFormatter.Brush",
          new BrushFormatter(m_pnPen.Brush), typeof(BrushFormatter));

        // Serialize the line color
        info.AddValue("PenFormatter.Color", m_pnPen.Color,
          typeof(Color));

        // Serialize the compound array
        info.AddValue("PenFormatter.CompoundArray", m_pnPen.CompoundArray,
          typeof(float[]));
        
        // Serialize the dash style
        info.AddValue("PenFormatter.DashStyle",
          m_pnPen.DashStyle, typeof(DashStyle));

        // If the DashStyle is not solid
        if ( m_pnPen.DashStyle != DashStyle.Solid )
        {
          // Serialize the dash cap
          info.AddValue("PenFormatter.DashCap",
            m_pnPen.DashCap, typeof(DashCap));
          
          // Serialize the dash offset
          info.AddValue("PenFormatter.DashOffset",
            m_pnPen.DashOffset, typeof(float));
          
          // Serialize the dash pattern
          info.AddValue("PenFormatter.DashPattern",
            m_pnPen.DashPattern, typeof(float[]));
        }

        // Serialize the end cap of the pen
        info.AddValue("PenFormatter.EndCap",
          m_pnPen.EndCap, typeof(LineCap));

        // Serialize the line join
        info.AddValue("PenFormatter.LineJoin",
          m_pnPen.LineJoin, typeof(LineJoin));

        // Serialize the miter limit
        info.AddValue("PenFormatter.MiterLimit",
          m_pnPen.MiterLimit, typeof(float));

        // Serialize the PenType (readonly)
        info.AddValue("PenFormatter.PenType", m_pnPen.PenType,
          typeof(PenType));

        // Serialize the start cap of the pen
        info.AddValue("PenFormatter.StartCap",
          m_pnPen.StartCap, typeof(LineCap));

        // Serialize the transformation matrix using the matrix formatter
        // class.
        info.AddValue("PenFormatter.Transform", new
          MatrixFormatter(m_pnPen.Transform), typeof(MatrixFormatter));

        // Serialize the width
        info.AddValue("PenFormatter.Width", m_pnPen.Width, typeof(float));
      }

      // Otherwise
      else
      {
        // Throw an exception
        throw new ApplicationException(
          "Pen can not be null!");
      }
    }

#endregion
  }
}
