using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes how a shape can or should be linked to an source shape.
    /// </summary>
    [Serializable]
    public enum EShapeLinkType : byte
    {
        /// <summary>
        /// Any new shape created under this type of shape should not be automatically linked to it since 
        /// this shape accepts no incoming connections. Only free standing shapes like ImageShape, RectangleShape, etc.
        /// </summary>
        None = 0,

        /// <summary>
        /// A chain shape can only link one of its incoming connections to the source shape.
        /// </summary>
        Chain = 1,

        /// <summary>
        /// A one to many shape can link all of its incoming connections to the source shape.
        /// </summary>
        OneToMany = 2,

        /// <summary>
        /// A many to one shape can take incoming connections to reference other shapes and link it to
        /// the source shape.
        /// </summary>
        ManyToOne = 3
    }
}
