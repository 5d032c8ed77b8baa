/*
 * A closed, non-generic shape list that XmlSerializer can handle and that container shapes create
 * on demand through its parameterless constructor.
 */
using System;
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(Namespace = BritetecFileObject.Namespace)]
    public class BritetecFileShapeCollection : BritetecFileObjectCollection<BritetecFileShape>
    {
        public BritetecFileShapeCollection() {}
    }
}
