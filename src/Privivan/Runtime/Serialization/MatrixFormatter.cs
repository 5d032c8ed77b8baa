using System;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;


namespace Privivan.Runtime.Serialization
{
  /// <summary>
  /// This class is a formatter of a <see cref="Matrix"/> object.
  /// </summary>
  [Serializable]
  public class MatrixFormatter : ISerializable
  {
    /// <summary>
    /// Contains reference to the underling <see cref="Matrix"/> object of
    /// this class.
    /// </summary>
    private Matrix m_mxMatrix;

#region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="MatrixFormatter"/>
    /// class.
    /// </summary>
    public MatrixFormatter()
    {
      // Nothing to do
    }

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="MatrixFormatter"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="MatrixFormatter"/>
    /// class using the specified <see cref="Matrix"/> object.
    /// </summary>
    /// <param name="mxMatrix">The matrix object to be serialized or
    /// deserialized using this class.</param>
    public MatrixFormatter( Matrix mxMatrix )
    {
      // The matrix is held by reference; GetObjectData reads its state at serialization time.
      m_mxMatrix = mxMatrix;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MatrixFormatter"/>
    /// class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// object that holds the serialized object data.</param>
    /// <param name="context">The <see cref="StreamingContext"/> that contains
    /// contextual information about the source or destination.</param>
    public MatrixFormatter( SerializationInfo info, StreamingContext context )
    {
      // Deserialize the array of elements
      float[] aElements = (float[])info.GetValue(
        "MatrixFormatter.Elements", typeof(float[]));

      // Check if the initialization data valid
      if ( aElements == null )
      {
        // Without the elements array no matrix can be rebuilt, so it fails early instead of
        // throwing a null reference below.
        throw new ApplicationException(
          "Invalid array of elements!");
      }

      // Deserialize the offset (x and y)
      float fltOffsetX = (float)info.GetValue(
        "MatrixFormatter.OffsetX", typeof(float));
      // The translation is stored twice, as elements 4 and 5 and as OffsetX/OffsetY; only the
      // offset entries are used to rebuild. Example: elements {1,0,0,1,10,20} rebuild as
      // Matrix(1,0,0,1,10,20).
      float fltOffsetY = (float)info.GetValue(
        "MatrixFormatter.OffsetY", typeof(float));

      // Create the matrix object
      m_mxMatrix = new Matrix( aElements[0], aElements[1],
        aElements[2], aElements[3], fltOffsetX, fltOffsetY );
    }

#endregion

#region Properties

    /// <summary>
    /// Gets or sets the underling <see cref="Matrix"/> object of the
    /// <see cref="MatrixFormatter"/>.
    /// </summary>
    public Matrix Matrix
    {
      // Returns null if no matrix was set; GetObjectData dereferences it without a check.
      get
      {
        return m_mxMatrix;
      }
      set
      {
        // No null check, unlike BrushFormatter.Brush.
        m_mxMatrix = value;
      }
    }

#endregion

#region Public Methods

    /// <summary>
    /// Populates the specified <see cref="SerializationInfo"/> with
    /// the data needed to serialize the <see cref="MatrixFormatter"/>.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/>
    /// to populate with data. </param>
    /// <param name="context">The destination for this serialization
    /// (see <see cref="StreamingContext"/>).</param>
    public void GetObjectData( SerializationInfo info,
      StreamingContext context )
    {
      // Serialize the array of elements
      info.AddValue("MatrixFormatter.Elements", m_mxMatrix.Elements,
        typeof(float[]));
      
      // Serialize the offset (x and y)
      info.AddValue("MatrixFormatter.OffsetX", m_mxMatrix.OffsetX,
        typeof(float));
      // GetObjectData throws a NullReferenceException when no matrix is set, since m_mxMatrix is
      // used without a check.
      info.AddValue("MatrixFormatter.OffsetY", m_mxMatrix.OffsetY,
        typeof(float));
    }

#endregion
  }
}
