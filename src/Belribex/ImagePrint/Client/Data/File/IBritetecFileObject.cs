/*
 * Contract for file objects: copy state from a live object, copy it back to one, and report
 * whether anything needs writing.
 */
using System.Xml.Serialization;

namespace Belribex.ImagePrint.Client.Data.File
{
    public interface IBritetecFileObject
    {
        [XmlIgnore]
        bool ShouldWrite { get; }
        void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject);

        void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject);
    }
}
