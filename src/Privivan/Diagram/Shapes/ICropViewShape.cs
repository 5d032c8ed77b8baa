namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for a shape that displays a crop view.
	/// </summary>
	public interface ICropViewShape : 
		IShape
	{
		#region Properties
		/// <summary>
		/// Gets the CropShapeType.
		/// </summary>
		/// <value>The CropShapeType.</value>
		EImageCropShapeType CropShapeType
		{
			// The crop outline used when this shape shows part of an image.
			get;
		}
		#endregion
	}
}
