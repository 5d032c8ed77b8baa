/*
 * Units of measure for the file, each with a fixed numeric value and its own XML text.
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
public enum EBritetecFileScaleUnit : byte
{
    [XmlEnum("Britetec")] Pixel = 0x02,
    [XmlEnum("in")] Inch = 0x04,
    [XmlEnum("mm")] Millimeter = 0x06,
    [XmlEnum("cm")] Centimeter = 0x07
}
