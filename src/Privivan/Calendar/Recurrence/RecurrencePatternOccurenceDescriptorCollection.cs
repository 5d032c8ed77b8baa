/*
 * List of raw pattern occurrences, registered with the XML and data contract serializers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
	[Serializable, XmlInclude(typeof(RecurrencePatternOccurenceDescriptor)), CollectionDataContract, KnownType(typeof(RecurrencePatternOccurenceDescriptor))]
	public class RecurrencePatternOccurenceDescriptorCollection : List<RecurrencePatternOccurenceDescriptor>
	{
		public RecurrencePatternOccurenceDescriptorCollection()
		{
		}
	}
}
