/*
 * Stores a picture's image adjustments: transform, transparent color, and float values such as
 * brightness, contrast, hue, saturation and transparency. Each value follows the XmlSerializer
 * Specified pattern, so only values that differ from their neutral defaults appear in the file.
 * ApplyFrom copies all values from a live PictureFormat and ApplyTo copies them back. The float
 * fields are always assigned, so on load any missing element restores its neutral default.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "pictureFormat", Namespace = Namespace)]
    [XmlType(TypeName = "pictureFormat", Namespace = Namespace)]
    [DebuggerDisplay("{GetType().Name}")]
    public sealed class BritetecFilePictureFormat : BritetecFileObject
    {
        [XmlElement(ElementName = "transform")]
        public BritetecFileElementTransform2D Transform {get; set;}
        [XmlIgnore] public bool TransformSpecified {get { return Transform != null; }}

        [XmlElement(ElementName = "transparentColor")]
        public string TransparentColor {get; set;}
        /// <summary>
        /// TransparentColor is set only when the transparent color is in use, so when it is unused
        /// it stays null and is not written.
        /// </summary>
        [XmlIgnore] public bool TransparentColorSpecified {get { return !string.IsNullOrEmpty(TransparentColor); }}

        [XmlElement(ElementName = "useTransparentColor")]
        public bool UseTransparentColor {get; set;}
        /// <summary>
        /// Written only when true; a missing element deserializes as false, which ApplyTo treats as
        /// "leave the live transparent color alone".
        /// </summary>
        [XmlIgnore] public bool UseTransparentColorSpecified {get { return UseTransparentColor; }}
        
        [XmlElement(ElementName = "brightness")]
        public float Brightness {get; set;}
        [XmlIgnore] public bool BrightnessSpecified {get { return !FloatUtility.Equals(Brightness, 0f); }}
        
        [XmlElement(ElementName = "contrast")]
        public float Contrast {get; set;}
        [XmlIgnore] public bool ContrastSpecified {get { return !FloatUtility.Equals(Contrast, 0f); }}
        
        [XmlElement(ElementName = "hue")]
        public float Hue {get; set;}
        [XmlIgnore] public bool HueSpecified {get { return !FloatUtility.Equals(Hue, 0f); }}
        
        /// <summary>
        /// Saturation's neutral value is 1, unlike the other floats. The initializer matters
        /// because an omitted element leaves 1f after deserialization; without it, a saved picture
        /// with saturation 1 would reload as 0.
        /// </summary>
        [XmlElement(ElementName = "saturation")]
        public float Saturation {get; set;} = 1f;
        [XmlIgnore] public bool SaturationSpecified {get { return !FloatUtility.Equals(Saturation, 1f); }}
        
        [XmlElement(ElementName = "temperature")]
        public float Temperature {get; set;}
        [XmlIgnore] public bool TemperatureSpecified {get { return !FloatUtility.Equals(Temperature, 0f); }}
        
        [XmlElement(ElementName = "negative")]
        public float Negative {get; set;}
        [XmlIgnore] public bool NegativeSpecified {get { return !FloatUtility.Equals(Negative, 0f); }}
        
        [XmlElement(ElementName = "sepia")]
        public float Sepia {get; set;}
        [XmlIgnore] public bool SepiaSpecified {get { return !FloatUtility.Equals(Sepia, 0f); }}
        
        [XmlElement(ElementName = "grayScale")]
        public float GrayScale {get; set;}
        [XmlIgnore] public bool GrayScaleSpecified {get { return !FloatUtility.Equals(GrayScale, 0f); }}
        
        [XmlElement(ElementName = "Transparency")]
        public float Transparency {get; set;}
        [XmlIgnore] public bool TransparencySpecified {get { return !FloatUtility.Equals(Transparency, 0f); }}

        /// <summary>
        /// Each flag below tests against its neutral default; for example, a picture whose only
        /// change is Brightness 0.2 has ShouldWrite true, and only the brightness element is
        /// emitted.
        /// </summary>
        [XmlIgnore] public override bool ShouldWrite
        {
            get
            {
                // Gray scale and the transparent color are checked here along with the other values,
                // so a picture whose only change is one of these has ShouldWrite true.
                return base.ShouldWrite || TransformSpecified || UseTransparentColorSpecified || BrightnessSpecified || ContrastSpecified || HueSpecified || SaturationSpecified || TemperatureSpecified ||  NegativeSpecified || SepiaSpecified || GrayScaleSpecified || TransparencySpecified;
            }
        }

        public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyFrom(objContext, objObject);
            PictureFormat objPictureFormat = (PictureFormat)objObject;
            Transform = objPictureFormat.Transform != null ? BritetecFileElementTransform2D.FromElementTransform2D(objPictureFormat.Transform) : null;
            // The color is stored as a string through ColorUtility and only when it is in use,
            // which keeps TransparentColor and UseTransparentColor consistent.
            if (objPictureFormat.UseTransparentColor)
            {
                TransparentColor = ColorUtility.ToString(objPictureFormat.TransparentColor);
                UseTransparentColor = objPictureFormat.UseTransparentColor;
            }
            Brightness = objPictureFormat.Brightness;
            Contrast = objPictureFormat.Contrast;
            Hue = objPictureFormat.Hue;
            Saturation = objPictureFormat.Saturation;
            Temperature = objPictureFormat.Temperature;
            Negative = objPictureFormat.Negative;
            Sepia = objPictureFormat.Sepia;
            GrayScale = objPictureFormat.GrayScale;
            Transparency = objPictureFormat.Transparency;
        }

        /// <summary>
        /// Applies the stored adjustments to a live PictureFormat, which must be the target type
        /// because of the hard cast.
        /// </summary>
        public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyTo(objContext, objObject);
            PictureFormat objPictureFormat = (PictureFormat)objObject;
            // With no stored transform, the live picture keeps whatever transform it already had.
            if (TransformSpecified)
            {
                objPictureFormat.Transform = Transform.ToElementTransform2D();
            }
            // An unreadable or missing color string falls back to
            // PictureFormat.DefaultTransparentColor instead of throwing.
            if (UseTransparentColor)
            {
                objPictureFormat.TransparentColor = ColorUtility.ParseColor(TransparentColor, PictureFormat.DefaultTransparentColor);
                objPictureFormat.UseTransparentColor = UseTransparentColor;
            }
            // These are assigned unconditionally, so values omitted from the file reset the live
            // picture to 0, or 1 for saturation.
            objPictureFormat.Brightness = Brightness;
            objPictureFormat.Contrast = Contrast;
            objPictureFormat.Hue = Hue;
            objPictureFormat.Saturation = Saturation;
            objPictureFormat.Temperature = Temperature;
            objPictureFormat.Negative = Negative;
            objPictureFormat.Sepia = Sepia;
            objPictureFormat.GrayScale = GrayScale;
            objPictureFormat.Transparency = Transparency;
        }
    }
}
