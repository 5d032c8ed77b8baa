/*
 * Adds bounds, an aspect-ratio lock and rotation to file shapes, copying them from a live IShape
 * in ApplyFrom and back in ApplyTo. The lock and rotation are written as attributes and the bounds
 * as an element, each only when it differs from its default.
 */
using System;
using System.Xml.Serialization;
using Privivan;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "shapeWithBounds", Namespace = Namespace)]
    [XmlType(TypeName = "shapeWithBounds", Namespace = Namespace)]
    [XmlInclude(typeof(BritetecFileContainerShape)),XmlInclude(typeof(BritetecFileImageShape))]
    public abstract class BritetecFileShapeWithBounds : BritetecFileShape
    {
        [XmlElement(ElementName = "bounds")]
        public BritetecFileRectangleF Bounds {get; set;}
        /// <summary>
        /// Virtual so derived shapes can change when bounds are written; here it requires a bounds
        /// object that itself reports ShouldWrite.
        /// </summary>
        [XmlIgnore] public virtual bool BoundsSpecified {get { return Bounds != null && Bounds.ShouldWrite; }}
        
        [XmlAttribute(AttributeName = "lockAspectRatio")]
        public bool LockAspectRatio {get; set;}
        /// <summary>
        /// The lockAspectRatio attribute is written only when it is true; when absent it reads back
        /// as false.
        /// </summary>
        [XmlIgnore] public bool LockAspectRatioSpecified {get { return LockAspectRatio; }}

        [XmlAttribute(AttributeName = "rotation")]
        public float Rotation {get; set;}
        [XmlIgnore] public bool RotationSpecified {get { return !FloatUtility.IsZero(Rotation); }}

        [XmlIgnore] public override bool ShouldWrite {get { return base.ShouldWrite || BoundsSpecified || RotationSpecified; }}

        /// <summary>
        /// Bounds, lock and rotation are always copied from the live shape, whatever their values;
        /// the Specified flags decide later what is written.
        /// </summary>
        public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyFrom(objContext, objObject);
            IShape objShape = (IShape)objObject;
            Bounds = BritetecFileRectangleF.FromRectangleF(objShape.Bounds);
            LockAspectRatio = objShape.LockAspectRatio;
            Rotation = objShape.Rotation;
        }

        public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyTo(objContext, objObject);
            IShape objShape = (IShape) objObject;
            // A zero rotation is not assigned, so the live shape keeps its current rotation; the
            // aspect-ratio lock is always assigned.
            if (RotationSpecified)
            {
                objShape.Rotation = Rotation;
            }
            objShape.LockAspectRatio = LockAspectRatio;
        }
    }
}
