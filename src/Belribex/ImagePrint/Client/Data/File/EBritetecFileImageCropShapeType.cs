/*
 * The crop outline of an image shape as it is written to the file, with lower-case XML names.
 * BritetecFileImageShape converts to and from EImageCropShapeType by casting the numeric value, so
 * the numbering here matters.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[DefaultValue(EImageCropShapeType.Rectangle)]
[XmlRoot(ElementName = "imageCropShapeType", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "cropShapeType", Namespace = "imageprint.belribex.com")]
public enum EBritetecFileImageCropShapeType : byte
{
    /// <summary>
    /// Value 0 is the default; serialized image shapes omit it.
    /// </summary>
    [XmlEnum("rectangle")] Rectangle = 0,
    [XmlEnum("ellipse")] Ellipse = 1,
    [XmlEnum("diamond")] Diamond = 2,
    [XmlEnum("isoscelesTriangle")] IsoscelesTriangle = 3,
    [XmlEnum("rightTriangle")] RightTriangle = 4,
    [XmlEnum("pentagon")] Pentagon = 5,
    [XmlEnum("hexagon")] Hexagon = 6,
    [XmlEnum("octagon")] Octagon = 7,
    [XmlEnum("heart")] Heart = 8,
    [XmlEnum("drop")] Drop = 9
}
