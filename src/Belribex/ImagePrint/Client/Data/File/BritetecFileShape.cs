/*
 * The abstract base of all file shapes: each shape reports its supported type and carries an
 * optional name. Id support inherited from BritetecFileObjectWithId is turned off for shapes.
 */
using System;
using System.Xml.Serialization;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "shape", Namespace = Namespace)]
    [XmlType(TypeName = "shape", Namespace = Namespace)]
    [XmlInclude(typeof(BritetecFileShapeWithBounds))]
    public abstract class BritetecFileShape : BritetecFileObjectWithId
    {
        [XmlIgnore] public abstract EBritetecShapeSupportedTypes ShapeType {get;}
        /// <summary>
        /// Turning off ids means shapes neither write an id attribute nor register one with the
        /// unique id provider on load.
        /// </summary>
        protected override bool SupportsId => false;
        [XmlElement(ElementName = "name")]
        public string Name {get; set;}
        /// <summary>
        /// A blank or whitespace-only name counts as unspecified and is not written.
        /// </summary>
        [XmlIgnore] public bool NameSpecified {get { return !string.IsNullOrWhiteSpace(Name); }}
        [XmlIgnore] public override bool ShouldWrite {get { return base.ShouldWrite || NameSpecified; }}

        public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyFrom(objContext, objObject);
            IShape objShape = (IShape)objObject;
        }
        public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyTo(objContext, objObject);
            IShape objShape = (IShape) objObject;
        }
    }
}
