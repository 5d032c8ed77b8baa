using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Privivan.Drawing
{
	/// <summary>
	/// Copies, loads and saves images, bitmaps and metafiles alike. GDI+ images are not safe to
	/// use from two threads at once, so every method here locks the image it reads.
	/// </summary>
	public static class ImageUtility
	{
		#region Clone()

		/// <summary>
		/// A copy of the image, of the same kind (bitmap or metafile) and format.
		/// </summary>
		public static Image Clone(Image objImage)
		{
			if (objImage == null)
				throw new ArgumentNullException(nameof(objImage));

			lock (objImage)
			{
				return (Image)objImage.Clone();
			}
		}

		#endregion

		#region GetSizeLocked()

		/// <summary>
		/// The image's size in pixels, read under the image's lock.
		/// </summary>
		public static Size GetSizeLocked(this Image objImage)
		{
			lock (objImage)
			{
				return objImage.Size;
			}
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads an image (any format GDI+ reads) from the bytes. The image does not depend on the
		/// array afterwards.
		/// </summary>
		public static Image FromData(byte[] arrData)
		{
			using (var objStream = new MemoryStream(arrData, false))
			{
				return FromStream(objStream);
			}
		}

		/// <summary>
		/// Loads an image from the stream. The image is copied out of the stream, so the stream
		/// may be closed afterwards (GDI+ would otherwise read from it for the image's lifetime).
		/// </summary>
		public static Image FromStream(Stream objStream)
		{
			var objBuffer = new MemoryStream();
			objStream.CopyTo(objBuffer);
			objBuffer.Position = 0;

			// The image keeps reading its own copy of the bytes, which lives as long as it does.
			return Image.FromStream(objBuffer, true, true);
		}

		#endregion

		#region Save

		/// <summary>
		/// Saves the image in its own format; formats GDI+ has no encoder for (a metafile's, a
		/// memory bitmap's) are saved as PNG, except metafiles, which keep their EMF.
		/// </summary>
		public static void Save(Image objImage, Stream objStream)
		{
			lock (objImage)
			{
				Save(objImage, objStream, objImage.RawFormat);
			}
		}

		/// <summary>
		/// Saves the image in the format given. A metafile asked for as EMF or WMF is written as a
		/// metafile; any format without a GDI+ encoder falls back to PNG.
		/// </summary>
		public static void Save(Image objImage, Stream objStream, ImageFormat objFormat)
		{
			lock (objImage)
			{
				if (objImage is Metafile objMetafile && objFormat.IsVector())
				{
					if (MetafileUtility.Save(objMetafile, objStream, objFormat.Guid == ImageFormat.Wmf.Guid ? EMetafileType.MetafilePict : EMetafileType.EnhMetafile))
						return;
				}

				if (!objFormat.IsSupported(EImageCodecType.Encoder))
					objFormat = ImageFormat.Png;

				objImage.Save(objStream, objFormat);
			}
		}

		#endregion

		#region CreateImageInstance()

		/// <summary>
		/// A new, empty image of the size (in pixels) to draw an export into: a 32-bit bitmap for
		/// the raster formats, a metafile for the vector ones.
		/// </summary>
		public static Image CreateImageInstance(EImageFormat intFormat, SizeF szImageSize)
		{
			switch (intFormat)
			{
				case EImageFormat.EnhMetafile:
				case EImageFormat.MetafilePict:
				case EImageFormat.EncapsulatedPostscript:
					return MetafileFactory.CreateMetafile(szImageSize, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
				case EImageFormat.EmfPlus:
					return MetafileFactory.CreateMetafile(szImageSize, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
				case EImageFormat.EmfPlusDual:
					return MetafileFactory.CreateMetafile(szImageSize, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				default:
					return BitmapFactory.CreateBitmap(szImageSize);
			}
		}

		#endregion
	}
}
