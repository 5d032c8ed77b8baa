/*
 * Paper orientation as stored in the file. Portrait is the zero default.
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
public enum EFilePaperOrientation : byte
{
    [XmlEnum("portrait")] Portrait = 0,
    [XmlEnum("landscape")] Landscape = 1
}
