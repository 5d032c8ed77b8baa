/*
 * List of computed occurrences, registered with the XML and data contract serializers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable, XmlInclude(typeof(OccurenceDescriptor)), CollectionDataContract, KnownType(typeof(OccurenceDescriptor))]
    public class OccurenceDescriptorCollection : List<OccurenceDescriptor>
    {
        public OccurenceDescriptorCollection()
        {
        }
    }
}
