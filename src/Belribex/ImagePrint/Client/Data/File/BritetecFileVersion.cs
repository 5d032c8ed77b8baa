/*
 * Major and minor version numbers stored as XML attributes. Each reads as 0 when its attribute is
 * absent.
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[XmlRoot(ElementName = "version", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "version", Namespace = "imageprint.belribex.com")]
public class BritetecFileVersion
{
    public BritetecFileVersion()
    {
    }

    [XmlAttribute(AttributeName = "major")]
    public int Major { get; set; }

    [XmlAttribute(AttributeName = "minor")]
    public int Minor { get; set; }
}
