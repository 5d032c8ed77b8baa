/*
 * Serializes a tiles container shape, adding its margins to what the container base class handles.
 * ApplyFrom always builds a Margins object from the source, but it is written only when it has
 * something to write. ApplyTo copies margins back only in that case, so a file without margins
 * leaves the target's current margins in place.
 */
using System;
using System.Xml.Serialization;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File;

[Serializable]
[XmlRoot(ElementName = "tilesShape", Namespace = "imageprint.belribex.com")]
[XmlType(TypeName = "tilesShape", Namespace = "imageprint.belribex.com")]
[System.Diagnostics.DebuggerDisplay("{GetType().Name}, Shapes.Count = {Shapes.Count}")]
public sealed class BritetecFileTilesShape : BritetecFileContainerShape
{
    public BritetecFileTilesShape()
    {
    }

    public override EBritetecShapeSupportedTypes ShapeType => EBritetecShapeSupportedTypes.TilesShape;


    [XmlElement(ElementName = "margins")] public BritetecFileTileMarginsF Margins { get; set; }

    [XmlIgnore] public bool MarginsSpecified => Margins != null && Margins.ShouldWrite;


    [XmlIgnore] public override bool ShouldWrite => base.ShouldWrite || MarginsSpecified;

    public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
    {
        base.ApplyFrom(objContext, objObject);

        BritetecTilesShape objSource = (BritetecTilesShape)objObject;
        var objMargins = objSource.Margins;

        // Assigned even when both margins are zero. MarginsSpecified later decides whether the
        // element is emitted.
        Margins = BritetecFileTileMarginsF.FromTileMarginsF(objMargins);
    }

    public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
    {
        base.ApplyTo(objContext, objObject);

        BritetecTilesShape objTarget = (BritetecTilesShape)objObject;

        if (MarginsSpecified)
        {
            objTarget.Margins = Margins.ToTileMarginsF();
        }
    }
}
