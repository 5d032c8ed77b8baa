/*
 * A serializable pair of horizontal and vertical tile margins, converted from and to TileMarginsF.
 * Each float is written as an attribute only when FloatUtility.IsZero reports it as non-zero.
 * All-zero margins therefore make ShouldWrite false unless the base class needs writing.
 */
using System;
using System.Xml.Serialization;
using Privivan;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[XmlRoot(ElementName = "tileMargins", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "tileMargins", Namespace = "imageprint.belribex.com")]
[System.Diagnostics.DebuggerDisplay("{GetType().Name}")]
public sealed class BritetecFileTileMarginsF : BritetecFileObject
{
    public BritetecFileTileMarginsF()
    {
    }

    [XmlAttribute(AttributeName = "horizontal")]
    public float Horizontal { get; set; }

    [XmlIgnore] public bool HorizontalSpecified => !FloatUtility.IsZero(Horizontal);

    [XmlAttribute(AttributeName = "Vertical")]
    public float Vertical { get; set; }

    [XmlIgnore] public bool VerticalSpecified => !FloatUtility.IsZero(Vertical);

    [XmlIgnore] public override bool ShouldWrite => base.ShouldWrite || HorizontalSpecified || VerticalSpecified;

    public static BritetecFileTileMarginsF FromTileMarginsF(in TileMarginsF objMargins) =>
        new()
        {
            Horizontal = objMargins.Horizontal,
            Vertical = objMargins.Vertical
        };

    /// <summary>
    /// Omitted attributes deserialize as 0, so a margin that was not written comes back as zero.
    /// </summary>
    public TileMarginsF ToTileMarginsF() => new(Horizontal, Vertical);
}
