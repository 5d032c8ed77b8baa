/*
 * Wraps a GDI+ Bitmap decoded from an EMF+ image record so it can be used through the EmfPlusImage
 * base, whose Image property returns it. The wrapper owns the bitmap, and disposing the wrapper
 * disposes it.
 */
using System.Drawing;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ bitmap.
	/// </summary>
	public sealed class EmfPlusBitmap : EmfPlusImage
	{
		#region Private Fields

		/// <summary>
		/// Owned bitmap. It is set to null on dispose, so Bitmap and Image return null afterwards.
		/// </summary>
		private Bitmap m_objBitmap;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusBitmap"/> class.
		/// </summary>
		public EmfPlusBitmap( Bitmap objBitmap )
		{
			m_objBitmap = objBitmap;
		}

		/// <summary>
		/// Gets the <see cref="Bitmap"/>.
		/// </summary>
		public Bitmap Bitmap
		{
			get { return m_objBitmap; }
		}

		public override Image Image { get { return Bitmap; } }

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
					if( m_objBitmap != null )
					{
						// Disposal runs under a lock on the bitmap so it waits for any other code
						// locking that same instance.
						lock( m_objBitmap )
						{
							m_objBitmap.Dispose();
							m_objBitmap = null;
						}
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion		
	}
}
