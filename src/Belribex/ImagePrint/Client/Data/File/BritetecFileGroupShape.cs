/*
 * A concrete, sealed container shape that only reports its ShapeType as GroupShape; all child
 * storage and conversion comes from BritetecFileContainerShape.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "groupShape", Namespace = Namespace)]
    [XmlType(TypeName = "groupShape", Namespace = Namespace)]
    [DebuggerDisplay("{GetType().Name}, Shapes.Count = {Shapes.Count}")]
    public sealed class BritetecFileGroupShape : BritetecFileContainerShape
    {
        /// <summary>
        /// A public parameterless constructor is needed both by XmlSerializer and by
        /// ObjectFactory.CreateInstance, which is called with Public binding flags.
        /// </summary>
        public BritetecFileGroupShape() {}
        public override EBritetecShapeSupportedTypes ShapeType => EBritetecShapeSupportedTypes.GroupShape;
    }
}
