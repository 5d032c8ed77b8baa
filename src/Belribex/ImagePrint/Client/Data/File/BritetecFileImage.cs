/*
 * Stores an image inside the file as Base64 text, with its format, pixel size and encoded byte
 * count as attributes. FromImage clones the source under a lock, chooses a format that can be
 * written, encodes the clone into memory and fills in the Base64 text; ToImage decodes that text
 * back into an image. GetImageFormatFromRawFormat maps a System.Drawing raw format to the file's
 * format enum. As in the other file classes, each ...Specified property lets XmlSerializer drop
 * empty or zero values.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
//
using Privivan;
using Privivan.Ui;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Drawing.Transform;
using Privivan.Diagram;
//
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides the file representation of an image, stored as Base64 data.</summary>
	/// <date>09/10/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "image", Namespace = BritetecFileObject.Namespace), XmlType(TypeName = "image", Namespace = BritetecFileObject.Namespace)]
	[DebuggerDisplay("{GetType().Name}, Format = {Format}, Width = {Width}, Height = {Height}, FileName = {FileName}")]
	public class BritetecFileImage : BritetecFileObject
	{
		//******************************************************************
		public BritetecFileImage()
		{
		}
		//******************************************************************
		[XmlAttribute(AttributeName = "name")]
		public string FileName { get; set; } = null;

		[XmlIgnore()]
		public bool FileNameSpecified
		{
			get
			{
				return !String.IsNullOrEmpty(((string)FileName));
			}
		}

		//
		[XmlAttribute(AttributeName = "size")]
		public long Size { get; set; } = 0;

		[XmlIgnore()]
		public bool SizeSpecified
		{
			get
			{
				// Size counts encoded bytes, not Base64 characters; zero or a negative value is
				// not written.
				return (Size) > 0;
			}
		}

		//
		[XmlAttribute(AttributeName = "width")]
		public int Width { get; set; } = 0;

		[XmlIgnore()]
		public bool WidthSpecified
		{
			get
			{
				return (Width) > 0;
			}
		}

		//
		[XmlAttribute(AttributeName = "height")]
		public int Height { get; set; } = 0;

		[XmlIgnore()]
		public bool HeightSpecified
		{
			get
			{
				return (Height) > 0;
			}
		}

		//
		[XmlAttribute(AttributeName = "format")]
		public EBritetecFileImageFormat Format { get; set; } = 0;

		[XmlIgnore()]
		public bool FormatSpecified
		{
			get
			{
				// Zero is the unset value of the enum, so an unset format is not written.
				return (Format) != 0;
			}
		}

		//
		[XmlText()]
		public string Base64Data { get; set; } = null;

		[XmlIgnore()]
		public bool Base64DataSpecified
		{
			get
			{
				// Null and empty data are both treated as no image.
				return (Base64Data != null) && (Base64Data.Length > 0);
			}
		}

        [XmlIgnore]
		public override bool ShouldWrite
		{
			get
			{
				return base.ShouldWrite ||
					FileNameSpecified ||
					SizeSpecified ||
					WidthSpecified ||
					HeightSpecified ||
					FormatSpecified ||
					Base64DataSpecified;
			}
		}
		//******************************************************************
		public static EBritetecFileImageFormat GetImageFormatFromRawFormat(System.Drawing.Imaging.ImageFormat objImageFormat)
		{
			// Formats are matched by Guid; MemoryBmp, the raw format of bitmaps created in memory,
			// is stored as Bmp. Any Guid not listed here throws ArgumentOutOfRangeException.
			Guid guidRawFormat = objImageFormat.Guid;
			if (guidRawFormat == ImageFormat.Bmp.Guid || guidRawFormat == ImageFormat.MemoryBmp.Guid)
			{
				return (EBritetecFileImageFormat.Bmp);
			}
			else if (guidRawFormat == ImageFormat.Emf.Guid)
			{
				return (EBritetecFileImageFormat.Emf);
			}
			else if (guidRawFormat == ImageFormat.Exif.Guid)
			{
				return (EBritetecFileImageFormat.Exif);
			}
			else if (guidRawFormat == ImageFormat.Gif.Guid)
			{
				return (EBritetecFileImageFormat.Gif);
			}
			else if (guidRawFormat == ImageFormat.Icon.Guid)
			{
				return (EBritetecFileImageFormat.Icon);
			}
			else if (guidRawFormat == ImageFormat.Jpeg.Guid)
			{
				return (EBritetecFileImageFormat.Jpeg);
			}
			else if (guidRawFormat == ImageFormat.Png.Guid)
			{
				return (EBritetecFileImageFormat.Png);
			}
			else if (guidRawFormat == ImageFormat.Tiff.Guid)
			{
				return (EBritetecFileImageFormat.Tiff);
			}
			else if (guidRawFormat == ImageFormat.Wmf.Guid)
			{
				return (EBritetecFileImageFormat.Wmf);
			}
			throw new ArgumentOutOfRangeException("objImageFormat");
		}
		//******************************************************************
		public static BritetecFileImage FromImage(Image objImage)
		{
			Image objClonedImage = null;
			//
			lock (objImage)
			{
				// The clone is made while holding a lock on the source image, so other code that
				// locks the same image cannot use it during the copy; only the clone is used
				// below, and it is disposed in finally.
				objClonedImage = ImageUtility.Clone(objImage);
			}
			try
			{
				ImageFormat objRawImageFormat = objClonedImage.RawFormat;
				//
				if ((!ImageFormatUtility.IsVector(objRawImageFormat)) || !(objImage is Metafile))
				{
					if (!ImageFormatUtility.IsSupported(objRawImageFormat, EImageCodecType.Encoder))
					{
						objRawImageFormat = ImageFormat.Png;
					}
				}
				//
				Size szCurrent = objClonedImage.Size;
				//
				BritetecFileImage objResult = new BritetecFileImage()
				{
					FileName = null, // No file name when the source is an image!
					Format = BritetecFileImage.GetImageFormatFromRawFormat(objRawImageFormat),
					Width = szCurrent.Width,
					Height = szCurrent.Height
				};
				//
				using (MemoryStream objMemoryStream = (new MemoryStream()))
				{
					try
					{
						// An encoder failure is wrapped in ApplicationException that names the
						// format Guid and keeps the original as the inner exception.
						ImageUtility.Save(objClonedImage, objMemoryStream, objRawImageFormat);
					}
					catch (Exception objEx)
					{
						throw (new ApplicationException(String.Format("Failed to serialize image to stream. Type: '{0}'.", objRawImageFormat.Guid), objEx));
					}
					byte[] baData = objMemoryStream.ToArray();
					objResult.Base64Data = Convert.ToBase64String(baData);
					// Size comes from the encoded byte array: a 3,000-byte PNG gives Size 3000 and
					// 4,000 Base64 characters.
					objResult.Size = (baData.Length);
				}
				return (objResult);
			}
			finally
			{
				// Runs even when format mapping or encoding throws, so a clone that was created is
				// released.
				if (objClonedImage != null)
				{
					objClonedImage.Dispose();
					objClonedImage = null;
				}
			}
		}
		//******************************************************************
		public Image ToImage()
		{
			// Returns null when no data is stored; text that is not valid Base64 makes
			// Convert.FromBase64String throw FormatException.
			if (Base64DataSpecified)
			{
				return (ImageUtility.FromData(Convert.FromBase64String(Base64Data)));
			}
			return (null);
		}
		//******************************************************************
	}
	//******************************************************************
}
