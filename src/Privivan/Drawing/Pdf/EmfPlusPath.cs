/*
 * Wraps a Path2D as an EMF+ path object and reads one from an EMF+ path record. Offset and
 * Transform change the wrapped path in place. Clone builds a separate wrapper around Path.Clone().
 * CreateGraphicsPath hands out a GraphicsPath that the caller must dispose. Path region nodes own
 * these wrappers and dispose them along with themselves.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ path.
	/// </summary>
	public class EmfPlusPath : EmfPlusObject
	{
		#region Private Fields

		private Path2D m_objPath;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusPath"/> class.
		/// </summary>
		public EmfPlusPath( Path2D objPath )
		{
			m_objPath = objPath;
		}

		/// <summary>
		/// Initializes a new <see cref="EmfPlusPath"/> class.
		/// </summary>
		public EmfPlusPath( in RectangleF rcRectangle )
			: this( new Path2D( in rcRectangle, FillMode.Winding ) )
		{
		}

		/// <summary>
		/// Gets the <see cref="Path2D"/>.
		/// </summary>
		public Path2D Path
		{
			get { return m_objPath; }
		}

		/// <summary>
		/// Translates all points in the path by adding the specified <paramref name="pntTranslate"/> to their coordinates.
		/// </summary>
		public void Offset( PointF pntTranslate )
		{
			Path.Offset( pntTranslate );
		}

		/// <summary>
		/// Applies the specified transform to this path.
		/// </summary>
		public void Transform( in Matrix2D mxTransform )
		{
			Path.Transform( in mxTransform );
		}

		/// <summary>
		/// Attempts to get the <paramref name="rcOutBounds">bounding rectangle</paramref> of this path.
		/// </summary>
		/// <param name="rcOutBounds">Rectangle that represents the bounds of this <see cref="EmfPlusPath"/>.</param>
		public bool TryGetBounds( out RectangleF rcOutBounds )
		{
			// Always reports success, so a path always supplies bounds to a region node.
			rcOutBounds = Path.GetBounds();
			return true;
		}

		/// <summary>
		/// Creates an exact copy of this <see cref="EmfPlusPath"/> object.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		public EmfPlusPath Clone()
		{
			return new EmfPlusPath( Path.Clone() );
		}

		#region CreateGraphicsPath

		/// <summary>
		/// Creates a <see cref="GraphicsPath"/> from this <see cref="EmfPlusPath"/> structure.
		/// </summary>
		/// <returns>A new <see cref="GraphicsPath"/> that this method creates.</returns>
		public GraphicsPath CreateGraphicsPath()
		{
			return Path.ToGraphicsPath();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Performs the tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="bIsDisposing"><c>true</c> to release both managed and unmanaged
		/// resources, <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose( bool bIsDisposing )
		{
			if( !IsDisposed )
			{
				if( bIsDisposing )
				{
					// Only the reference is dropped; the Path2D itself is not disposed here.
					m_objPath = null;
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion

		public static EmfPlusPath Load( BinaryReader objReader )
		{
			objReader.ReadInt32(); //length
			uint intStreamSize = objReader.ReadUInt32();
			int intFlags = objReader.ReadInt32();

			// These flag bits choose the point encoding passed to GetPointType and whether the
			// point types below are run-length coded.
			bool bolCompressed = ( intFlags & 0x0000800 ) == 0x0000800;
			bool bolPointType16 = ( intFlags & 0x0004000 ) == 0x0004000;//16 bit Points, 32 bit inherited
			bool bolRunLength = ( intFlags & 0x0001000 ) == 0x0001000;

			// The same count sizes the type array, giving one type byte per entry.
			PointF[] aryPoints = objReader.ReadPoints( intStreamSize, MetafileEnumeratorUtility.GetPointType( bolCompressed, bolPointType16 ) );
			byte[] aryPathTypes = null;
			if( bolRunLength )
			{
				aryPathTypes = new byte[ intStreamSize ];
				int intIndex = 0;
				while( intIndex < intStreamSize )
				{
					// Each 16-bit run holds the type in its high byte and the repeat count in its
					// low six bits. For example, 0x0105 writes type 1 five times. Runs are read
					// until the array is filled.
					ushort lngPathType = objReader.ReadUInt16();
					int intPathType = lngPathType >> 8; //higher byte
					int intPathCount = lngPathType & 0x3F; //lower byte, run count bits
					while( intPathCount-- > 0 ) //repeat count
					{
						aryPathTypes[ intIndex++ ] = ( byte )intPathType;
					}
				}
			}
			else
			{
				aryPathTypes = objReader.ReadBytes( ( int )intStreamSize );
			}

			// Paths read from a record use alternate fill, whereas the rectangle constructor uses
			// winding fill.
			return new EmfPlusPath( new Path2D( aryPoints, aryPathTypes, FillMode.Alternate ) );
		}
	}
}
