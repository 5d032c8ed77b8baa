/*
 * Converts an image shape to and from its XML form. ApplyFrom copies the image, the picture format
 * and the crop outline from a BritetecImageShape into serializable properties. ApplyTo writes back
 * only the parts whose Specified property is true. The XmlSerializer uses the Specified properties
 * to leave elements out, and ShouldWrite ORs them with the base class result, so the shape is
 * written if any part has content.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[XmlRoot(ElementName = "imageShape", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "imageShape", Namespace = "imageprint.belribex.com")]
[System.Diagnostics.DebuggerDisplay("{GetType().Name}, Format = {Image.Format}, Width = {Image.Width}, Height = {Image.Height}, FileName = {Image.FileName}")]
public sealed class BritetecFileImageShape : BritetecFileShapeWithBounds
{
    public BritetecFileImageShape()
    {
    }

    public override EBritetecShapeSupportedTypes ShapeType => EBritetecShapeSupportedTypes.ImageShape;


    [XmlElement(ElementName = "image")] public BritetecFileImage Image { get; set; }

    /// <summary>
    /// False when there is no image or the image reports nothing to write. The element is then
    /// omitted and ApplyTo leaves the target's image unchanged.
    /// </summary>
    [XmlIgnore] public bool ImageSpecified => Image != null && Image.ShouldWrite;

    [XmlElement(ElementName = "format")] public BritetecFilePictureFormat Format { get; set; }

    [XmlIgnore] public bool FormatSpecified => Format != null;

    [XmlAttribute(AttributeName = "shape")] public EBritetecFileImageCropShapeType CropShapeType { get; set; }

    /// <summary>
    /// Rectangle is the default, so it is left out of the XML. An absent attribute loads as value
    /// 0, which is Rectangle, and ApplyTo then skips it.
    /// </summary>
    [XmlIgnore] public bool CropShapeTypeSpecified => CropShapeType != EBritetecFileImageCropShapeType.Rectangle;

    [XmlIgnore]
    public override bool ShouldWrite => base.ShouldWrite ||
                                        ImageSpecified ||
                                        FormatSpecified ||
                                        CropShapeTypeSpecified;

    /// <summary>
    /// objObject must be a BritetecImageShape; any other type throws InvalidCastException from the cast.
    /// </summary>
    public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
    {
        base.ApplyFrom(objContext, objObject);

        BritetecImageShape objSource = (BritetecImageShape)objObject;

        Image objImage = objSource.Image;
        if (objImage != null)
        {
            // The copy runs inside a lock on the Image object, so other code that locks the same
            // object cannot change it during the copy.
            lock (objImage)
            {
                Image = BritetecFileImage.FromImage(objImage);
            }
        }

        // Without a source format, Format keeps its previous value, which is null on a freshly
        // constructed object, so FormatSpecified stays false.
        if (objSource.HasFormat)
        {
            Format = new BritetecFilePictureFormat();
            Format.ApplyFrom(objContext, objSource.Format);
        }

        // Converted by numeric value. For example, Ellipse (1) here becomes whichever
        // EImageCropShapeType member has the value 1.
        CropShapeType = (EBritetecFileImageCropShapeType)objSource.CropShapeType;
    }

    public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
    {
        base.ApplyTo(objContext, objObject);

        BritetecImageShape objTarget = (BritetecImageShape)objObject;


        if (ImageSpecified)
        {
            BritetecFileImage objImage = Image;
            if (objImage != null)
            {
                objTarget.Image = objImage.ToImage();
            }
        }

        if (FormatSpecified)
        {
            // Copies into the target's existing Format object instead of assigning a new one.
            Format.ApplyTo(objContext, objTarget.Format);
        }

        if (CropShapeTypeSpecified)
        {
            objTarget.CropShapeType = (EImageCropShapeType)CropShapeType;
        }
    }
}
