/*
 * List of master descriptors, registered with the XML and data contract serializers.
 * CalendarRecurrenceItemUtility returns one of these.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable, XmlInclude(typeof(RecurrenceMasterDescriptor)), CollectionDataContract, KnownType(typeof(RecurrenceMasterDescriptor))]
    public class RecurrenceMasterDescriptorCollection : List<RecurrenceMasterDescriptor>
    {
        public RecurrenceMasterDescriptorCollection()
        {
        }
    }
}
