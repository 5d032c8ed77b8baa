/*
 * The root of every file data object: it holds the shared XML namespace and no-op ApplyFrom and
 * ApplyTo hooks that derived types override to copy state from and to live objects.
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "object", Namespace = Namespace)]
    [XmlType(TypeName = "object", Namespace = Namespace)]
    public abstract class BritetecFileObject : IBritetecFileObject
    {
        public const string Namespace = "imageprint.belribex.com";

        /// <summary>
        /// Returns false here; each derived type ORs in its own Specified flags, so an object is
        /// written only if something below it differs from its defaults.
        /// </summary>
        [XmlIgnore]
        public virtual bool ShouldWrite
        {
            get { return false; }
        }

        public virtual void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject) { }
        public virtual void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject) { }
    }
}
