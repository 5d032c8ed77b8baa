using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Privivan.Drawing;
using Privivan.Diagram.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Provides location support for a CropImageShape.
	/// </summary>
	public class CropImageLocationConverter : ScaleUnitPointFConverter
	{
		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="CropImageLocationConverter"/> class.
		/// </summary>
		public CropImageLocationConverter()
		{
			// Do nothing else.
		}

		#endregion

		#region ScaleUnitPointFConverter Overriden Methods

		/// <summary>
		/// Converts the given value object of type <paramref name="typeof(PointF)"/> 
		/// to the type represented by this <see cref="ScaleUnitPointFConverter"/>, before displaying it in a property grid.
		/// </summary>
		/// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="pntValue">The <see cref="PointF"/> to convert.</param>
		/// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
		/// <remarks>
		/// <para>
		/// The conversion to or from these types is representing as an offset and scale factor of 72 dpi.
		/// This means that at 72 dpi the specified value moves by one device pixel for every one incremented
		/// or decremented in value.
		/// </para>
		/// <para>
		/// This conversion is only valid at font resolutions of 72 dpi. If the current device context resolution
		/// is different than 72 dpi, then the conversion is scaled to accomodate.
		/// </para>
		/// </remarks>
		protected override PointF AfterConvertFrom(ITypeDescriptorContext objContext, PointF pntValue)
		{
			// A null context or a foreign instance falls through to the plain scale-unit
			// conversion.
			object objInstance = objContext?.Instance;

			// In the property grid the instance is the in-place editor, which exposes the crop
			// image shape's properties as a target object, so it is unwrapped here.
			if (objInstance is CropImageInPlaceEditor objInplaceEditor)
			{
				objInstance = objInplaceEditor.CropImageShape;
			}

			if (objInstance is CropImageShape objShape)
			{
				// The shown location is relative to the crop view shape and not to the layer, so
				// the value reads as the offset of the picture inside the visible crop area.
				CropViewShape objViewShape = objShape.ViewShape;
				IShapeContainer objLayer = objViewShape.Parent;

				// Calculate location of crop view to layer to get correct offset.
				PointF pntResult = objViewShape.ElementToParent(objLayer,
					ETransformOptions.ElementClient | ETransformOptions.ParentClient, pntValue);

				// The argument order is the reverse of that in BeforeConvertTo, which makes these
				// two methods inverses of each other. Both must be changed together.
				if (ShapeUtility.TryGetRotationDeltaAndOffset(objLayer, objShape,
					objViewShape, objLayer, out _, out PointF pntOffset))
				{
					pntResult.OffsetF(-pntOffset.X, -pntOffset.Y);
				}

				return pntResult;
			}

			return base.AfterConvertFrom(objContext, pntValue);
		}

		/// <summary>
		/// Converts the given value object of the type represented by this <see cref="ScaleUnitPointFConverter"/> 
		/// to type <paramref name="typeof(PointF)"/>, after editing it in a property grid.
		/// </summary>
		/// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="pntValue">The <see cref="PointF"/> to convert.</param>
		/// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
		/// <remarks>
		/// <para>
		/// The conversion to or from these types is representing as an offset and scale factor of 72 dpi.
		/// This means that at 72 dpi the specified value moves by one device pixel for every one incremented
		/// or decremented in value.
		/// </para>
		/// <para>
		/// This conversion is only valid at font resolutions of 72 dpi. If the current device context resolution
		/// is different than 72 dpi, then the conversion is scaled to accomodate.
		/// </para>
		/// </remarks>
		protected override PointF BeforeConvertTo(ITypeDescriptorContext objContext, PointF pntValue)
		{
			object objInstance = objContext?.Instance;

			if (objInstance is CropImageInPlaceEditor objInplaceEditor)
			{
				objInstance = objInplaceEditor.CropImageShape;
			}

			if (objInstance is CropImageShape objShape)
			{
				CropViewShape objViewShape = objShape.ViewShape;
				IShapeContainer objLayer = objViewShape.Parent;

				// Calculate location of layer to crop view to get correct offset.
				PointF pntResult = objViewShape.ParentToElement(objLayer,
					ETransformOptions.ElementClient | ETransformOptions.ParentClient, pntValue);

				if (ShapeUtility.TryGetRotationDeltaAndOffset(objLayer, objShape,
					objLayer, objViewShape, out _, out PointF pntOffset))
				{
					pntResult.OffsetF(-pntOffset.X, -pntOffset.Y);
				}

				return pntResult;
			}

			return base.BeforeConvertTo(objContext, pntValue);
		}

		#endregion
	}
}
