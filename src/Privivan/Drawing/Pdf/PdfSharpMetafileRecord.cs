#region Using Directives

using System;
using String = System.String;

#endregion

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Specifies the types of EMF+ objects.
	/// </summary>
	public enum EmfPlusObjectType: byte
	{
		/// <summary>
		/// Specifies an invalid object.
		/// </summary>
		Invalid = 0 ,

		/// <summary>
		/// Specifies a Brush object.
		/// </summary>
		Brush = 1 ,

		/// <summary>
		/// Specifies a Pen object.
		/// </summary>
		Pen = 2 ,

		/// <summary>
		/// Specifies a Path object.
		/// </summary>
		Path = 3 ,

		/// <summary>
		/// Specifies a Region object.
		/// </summary>
		Region = 4 ,

		/// <summary>
		/// Specifies an Image object.
		/// </summary>
		Image = 5 ,

		/// <summary>
		/// Specifies a Font object.
		/// </summary>
		Font = 6 ,

		/// <summary>
		/// Specifies a StringFormat object.
		/// </summary>
		StringFormat = 7 ,

		/// <summary>
		/// Specifies an ImageAttributes object.
		/// </summary>
		ImageAttributes = 8 ,

		/// <summary>
		/// Specifies a CustomLineCap object.
		/// </summary>
		CustomLineCap = 9 ,
	}

	/// <summary>
	/// Specifies the types of EMF image data.
	/// </summary>
	public enum EmfPlusImageDataType
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown = 0 ,

		/// <summary>
		/// Bitmap.
		/// </summary>
		Bitmap = 1 ,

		/// <summary>
		/// Metafile.
		/// </summary>
		Metafile = 2 ,
	}

	/// <summary>
	/// Specifies the types of EMF bitmap image data.
	/// </summary>
	public enum EmfPlusBitmapDataType
	{
		/// <summary>
		/// Specifies raw pixel data.
		/// </summary>
		Pixel = 0 ,

		/// <summary>
		/// Specifies compressed image data.
		/// </summary>
		Compressed = 1 ,
	}
	/// <summary>
	/// Specifies the types of clamping to use when an image is aligned to a shape.
	/// </summary>
	public enum EmfPlusObjectClampType
	{
		/// <summary>
		/// Specifies that the aligned image be clamped to the shape extents.
		/// </summary>
		RectClamp = 0 ,

		/// <summary>
		/// Specifies that the aligned image be clamped to the bitmap shape extents.
		/// </summary>
		BitmapClamp = 1 ,
	}

	/// <summary>
	/// Specifies how data of EMF+ records are stored.
	/// </summary>
	public enum EMetafilePointType: byte
	{
		/// <summary>
		/// The type is backed by a byte, so every value added here must fit in 0 to 255.
		/// </summary>
		PointR7 = 0 ,
		Point = 1 ,
		PointF = 2 ,
	}

	/// <summary>
	/// Specifies the types of region nodes in an EMF+ region.
	/// </summary>
	public enum EmfPlusRegionNodeDataType
	{
		/// <summary>
		/// Null command.
		/// </summary>
		None = 0 ,

		/// <summary>
		/// Specifies that the original region and the current region are combined by forming their intersection.
		/// </summary>
		And = 1,

		/// <summary>
		/// Specifies that the original region and the current region are combined by forming their union.
		/// </summary>
		Or = 2 ,

		/// <summary>
		/// Specifies that the original region and the current region are combined by forming their exclusive union.
		/// (The new region includes the set of all points that are in one region or the other but not in both.)
		/// </summary>
		Xor = 3 ,

		/// <summary>
		/// Specifies that the original region and the current region are combined by taking the intersection of the
		/// current region and the complement of the original region. (The new region includes the set of all points
		/// that are in the current region and not in the original region.)
		/// </summary>
		Exclude = 4 ,

		/// <summary>
		/// Specifies that the original region and the current region are combined by taking the complement of the
		/// current region and intersecting it with the original region. (The new region includes the set of all points that are
		/// in the original region and not in the current region.)
		/// </summary>
		Complement = 5 ,

		/// <summary>
		/// Specifies that the new region is the rectangle specified in the record.
		/// </summary>
		Rect = 268435456 ,

		/// <summary>
		/// Specifies that the new region is the path specified in the record.
		/// </summary>
		Path = 268435457 ,

		/// <summary>
		/// Specifies that the new region empty.
		/// </summary>
		Empty = 268435458,
			
		/// <summary>
		/// Specifies that the new region is infinite.
		/// </summary>
		Infinite = 268435459
	}
}
