/*
 * The abstract base for file shapes that hold child shapes carries those children in a lazily
 * created collection. Going from a live shape to the file, ApplyFrom hands the shape's children to
 * BritetecDocument.SaveShapes. Going the other way, ApplyTo hands the stored file children to
 * BritetecDocument.OpenShapes, which fills the live shape's Children. Both directions run the base
 * class bounds and name handling first. Both cast the context to
 * BritetecFileDataSourceShapeContext, so the context must be of that type.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "containerShape", Namespace = Namespace)]
    [XmlType(TypeName = "containerShape", Namespace = Namespace)]
    [XmlInclude(typeof(BritetecFileGroupShape)),XmlInclude(typeof(BritetecFileTilesShape))]
    [DebuggerDisplay("{GetType().Name}, Shapes.Count = {Shapes.Count}")]
    public abstract class BritetecFileContainerShape : BritetecFileShapeWithBounds
    {
        /// <summary>
        /// Backing field for Shapes; it stays null until the Shapes getter is first read.
        /// </summary>
        private BritetecFileShapeCollection m_objShapes;
        [XmlArray(ElementName = "shapes"), XmlArrayItem(typeof(BritetecFileImageShape))]
        [XmlArrayItem(typeof(BritetecFileGroupShape))]
        [XmlArrayItem(typeof(BritetecFileTilesShape))]
        public BritetecFileShapeCollection Shapes => m_objShapes ?? (m_objShapes = new BritetecFileShapeCollection());
        
        /// <summary>
        /// Reads the field instead of the property, so checking whether to write the "shapes"
        /// element never allocates an empty collection. It is true only when at least one child
        /// reports ShouldWrite.
        /// </summary>
        [XmlIgnore]
        public bool ShapesSpecified
        { get { return m_objShapes != null && m_objShapes.ShouldWrite; } }
        [XmlIgnore] public override bool ShouldWrite {get { return base.ShouldWrite || ShapesSpecified; }}

        public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyFrom(objContext, objObject);
            Shape objShape = (Shape)objObject;
            BritetecFileDataSourceShapeContext objShapeContext = (BritetecFileDataSourceShapeContext) objContext;
            // Children are saved only when the live shape has any, so a childless shape leaves
            // Shapes unallocated and ShapesSpecified false.
            if (objShape.HasChildren)
            {
                BritetecDocument.SaveShapes(objShapeContext, Shapes, objShape.Children);
            }
        }

        public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyTo(objContext, objObject);
            Shape objShape = (Shape)objObject;
            // Children are opened only when ShapesSpecified is true, meaning at least one stored
            // child reports ShouldWrite; otherwise the live shape's Children are left untouched.
            if (ShapesSpecified)
            {
                BritetecDocument.OpenShapes((BritetecFileDataSourceShapeContext) objContext, objShape.Children, Shapes);
            }
        }
    }
}
