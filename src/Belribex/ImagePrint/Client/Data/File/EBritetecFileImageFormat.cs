/*
 * Image format names as stored in the file, with lower-case XML names. None is the zero value, so
 * an unset field reads and writes as "none".
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[XmlRoot(ElementName = "imageFormat", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "imageFormat", Namespace = "imageprint.belribex.com")]
public enum EBritetecFileImageFormat : byte
{
    [XmlEnum("none")] None,
    [XmlEnum("bmp")] Bmp,
    [XmlEnum("emf")] Emf,
    [XmlEnum("exif")] Exif,
    [XmlEnum("gif")] Gif,
    [XmlEnum("icon")] Icon,
    [XmlEnum("jpeg")] Jpeg,
    [XmlEnum("png")] Png,
    [XmlEnum("tiff")] Tiff,
    [XmlEnum("wmf")] Wmf
}
