using System.ComponentModel;
using System.Runtime.CompilerServices;
using Privivan.Resource;
using Privivan.Globalization;
using System.Drawing.Design;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes how an image should be cropped when being painted.
    /// </summary>
    [TypeConverter(typeof(EnumResourceConverter))]
    [DefaultValue(EImageCropShapeType.Rectangle)]
    [Editor(typeof(ImageCropShapeTypeEditor), typeof(UITypeEditor))]
    public enum EImageCropShapeType : byte
    {
        /// <summary>
        /// The image being painted should not be cropped.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_rectangle", Default = true)]
        Rectangle = 0,

        /// <summary>
        /// Crops an image within an ellipse.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_ellipse", Default = true)]
        Ellipse = 1,

        /// <summary>
        /// Crops an image within a diamond. 
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_diamond", Default = true)]
        Diamond = 2,

        /// <summary>
        /// Crops an image within a triangle.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_isosceles_triangle", Default = true)]
        IsoscelesTriangle = 3,

        /// <summary>
        /// Crops an image within a right triangle.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_right_triangle", Default = true)]
        RightTriangle = 4,
        
        /// <summary>
        /// Crops an image within a pentagon.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_pentagon", Default = true)]
        Pentagon = 5,

        /// <summary>
        /// Crops an image within a hexagon.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_hexagon", Default = true)]
        Hexagon = 6,

        /// <summary>
        /// Crops an image within an octagon.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_octagon", Default = true)]
        Octagon = 7,

        /// <summary>
        /// Crops an image within a heart.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_heart", Default = true)]
        Heart = 8,

        /// <summary>
        /// Crops an image within a drop.
        /// </summary>
        [StringResource(typeof(ImageShape), "shape_type_drop", Default = true)]
        Drop = 9
    }
}
