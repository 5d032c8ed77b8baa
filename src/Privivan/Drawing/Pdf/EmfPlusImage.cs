/*
 * Decodes the image object of an EMF+ record from a BinaryReader into an EmfPlusBitmap or an
 * EmfPlusMetafile. Load skips a size field and then branches on the image data type. Bitmaps bring
 * width, height, stride, pixel format and a bitmap data type, followed by either raw pixels, with
 * a palette first for indexed formats, or compressed data that GDI+ decodes. Every unknown or
 * inconsistent value ends in an ArgumentException naming objReader.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Privivan.Io;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ image factory.
	/// </summary>
	public abstract class EmfPlusImage : EmfPlusObject
	{
		/// <summary>
		/// Initializes a new <see cref="EmfPlusImage"/> class.
		/// </summary>
		protected EmfPlusImage()
		{
		}

		/// <summary>
		/// Gets the <see cref="Image"/>.
		/// </summary>
		public abstract Image Image { get; }

		#region Public Methods

		/// <summary>
		/// Loads a new <see cref="EmfPlusImage"/> from the stream.
		/// </summary>
		public static EmfPlusImage Load( BinaryReader objReader )
		{
			#region [ Required: Size of the Image object in bytes ]

			objReader.ReadUInt32();

			#endregion

			EmfPlusImageDataType intImageType = ( EmfPlusImageDataType )objReader.ReadInt32();
			switch( intImageType )
			{
				case EmfPlusImageDataType.Bitmap:
				{
					int intWidth = objReader.ReadInt32();
					int intHeight = objReader.ReadInt32();
					int intStride = objReader.ReadInt32();
					PixelFormat intPixelFormat = ( PixelFormat )objReader.ReadInt32();

					EmfPlusBitmapDataType intBitmapType = ( EmfPlusBitmapDataType )objReader.ReadInt32();
					switch( intBitmapType )
					{
						case EmfPlusBitmapDataType.Pixel:
						{
							Bitmap objBitmap = new Bitmap( intWidth, intHeight, intPixelFormat );
							// Measured before the palette is read, so the palette bytes are
							// subtracted below. Whatever is left is taken as pixel data.
							int intRemaining = ( int )objReader.GetRemainingLength();
							// NOTE: palette in PIXELFORMAT INDEXED
							if( ( intPixelFormat & PixelFormat.Indexed ) == PixelFormat.Indexed )
							{
								objReader.ReadInt32(); //int intPaletteFlags
								int intPaletteCount = objReader.ReadInt32();

								ColorPalette objColorPalette = objBitmap.Palette;
								Color[] aryColorEntries = objColorPalette.Entries;
								// The count must fit the palette that the new Bitmap already has
								// for this format, because entries are written in place. The
								// bitmap is disposed before throwing.
								if( intPaletteCount < 0 || intPaletteCount > aryColorEntries.Length )
								{
									objBitmap.Dispose();
									throw new ArgumentException( string.Format( "Invalid palette count '{0}'!", intPaletteCount ), "objReader" );
								}

								int intPaletteLength = 4 * intPaletteCount;
								for( int intI = 0; intI < intPaletteCount; intI++ )
								{
									int intArgb = objReader.ReadInt32();
									aryColorEntries[ intI ] = Color.FromArgb( intArgb );
								}

								// Assigning the palette back is required, because changing the
								// Entries array alone does not update the bitmap.
								objBitmap.Palette = objColorPalette;

								// Example: 16 palette entries remove 4 + 4 + 64 = 72 bytes from
								// the remaining length.
								intRemaining -= 4; //intPaletteFlags
								intRemaining -= 4; //intPaletteCount
								intRemaining -= intPaletteLength;
							}

							byte[] aryBuffer = objReader.ReadBytes( intRemaining );

							BitmapData objBitmapData = objBitmap.LockBits( new Rectangle( 0, 0, intWidth, intHeight ), ImageLockMode.WriteOnly, intPixelFormat );
							try
							{
								// The copy size is the record's stride times height, so stride 40
								// and height 10 give 400 bytes. The check requires that many bytes
								// in the buffer and room for them in the locked bitmap. Math.Abs
								// is used because the bitmap's own stride may be negative.
								long lngCopyLength = ( long )intStride * intHeight;
								long lngTargetLength = Math.Abs( ( long )objBitmapData.Stride ) * intHeight;
								if( intStride < 0 || lngCopyLength > aryBuffer.Length || lngCopyLength > lngTargetLength )
								{
									throw new ArgumentException( string.Format( "Invalid bitmap stride '{0}'!", intStride ), "objReader" );
								}

								Marshal.Copy( aryBuffer, 0, objBitmapData.Scan0, ( int )lngCopyLength );
							}
							finally
							{
								objBitmap.UnlockBits( objBitmapData );
							}

							return new EmfPlusBitmap( objBitmap );
						}

						case EmfPlusBitmapDataType.Compressed:
						{
							// The stream is left open because GDI+ needs the source stream for as
							// long as the decoded image lives.
							MemoryStream objStream = new MemoryStream( objReader.ReadToEnd() );

							Image objImage = Image.FromStream( objStream );
							// Compressed data that decodes to anything other than a Bitmap is
							// rejected.
							if( objImage is Bitmap objBitmap )
							{
								return new EmfPlusBitmap( objBitmap );
							}

							throw new ArgumentException( string.Format( "Unable to load bitmap with data type '{0}' from the stream!", intBitmapType ), "objReader" );
						}

						default:
							throw new ArgumentException( string.Format( "Unknown Bitmap data type '{0}'!", intBitmapType ), "objReader" );
					}
				}

				case EmfPlusImageDataType.Metafile:
				{
					int intMetafileType = objReader.ReadInt32();
					objReader.ReadInt32(); //int intMetafileDataSize

					// For a placeable WMF, the header is skipped by its marshalled size so that
					// GDI+ starts reading at the metafile data.
					if( ( int )MetafileType.WmfPlaceable == intMetafileType )
					{
						int intWmfWmfPlaceableFileHeaderLength = Marshal.SizeOf( typeof( WmfPlaceableFileHeader ) );
						objReader.ReadBytes( intWmfWmfPlaceableFileHeaderLength );
					}

					// Decoded straight from the reader's underlying stream at its current
					// position.
					if( Image.FromStream( objReader.BaseStream ) is Metafile objMetafile )
					{
						return new EmfPlusMetafile( objMetafile );
					}

					throw new ArgumentException( "Unable to read the metafile from the stream!", "objReader" );
				}

				default:
					throw new ArgumentException( string.Format( "Invalid image type '{0}'!", intImageType ), "objReader" );
			}
		}

		#endregion
	}
}
