/*
 * Wraps a GDI+ Metafile decoded from an EMF+ image record behind the EmfPlusImage base, whose
 * Image property returns it. Disposing the wrapper disposes the metafile, after which Metafile and
 * Image return null.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ metafile, which contains EMF records as well as EMF+ records.
	/// </summary>
	public sealed class EmfPlusMetafile : EmfPlusImage
	{
		#region Private Fields

		private Metafile m_objMetafile;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusMetafile"/> class.
		/// </summary>
		public EmfPlusMetafile( Metafile objMetafile )
		{
			m_objMetafile = objMetafile;
		}

		/// <summary>
		/// Gets the <see cref="Metafile"/>.
		/// </summary>
		public Metafile Metafile
		{
			get { return m_objMetafile; }
		}

		public override Image Image { get { return Metafile; } }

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
					if( m_objMetafile != null )
					{
						// Disposal runs under a lock on the metafile so it waits for any other
						// code locking that same instance.
						lock( m_objMetafile )
						{
							m_objMetafile.Dispose();
							m_objMetafile = null;
						}
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion	
	}
}
