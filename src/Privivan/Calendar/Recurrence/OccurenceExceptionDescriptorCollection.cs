/*
 * List of a master's exceptions. It can build a lookup from occurrence index to exception.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable, XmlInclude(typeof(OccurenceExceptionDescriptor)), CollectionDataContract, KnownType(typeof(OccurenceExceptionDescriptor))]
    public class OccurenceExceptionDescriptorCollection : List<OccurenceExceptionDescriptor>
    {
        public OccurenceExceptionDescriptorCollection()
        {
        }

        /// <summary>
        /// If several exceptions share an occurrence index, only the first in list order is kept
        /// and the later ones are ignored. Example: exceptions at indexes 3, 3 and 5 give two
        /// entries, 3 mapped to the first exception and 5.
        /// </summary>
        public IDictionary<int, OccurenceExceptionDescriptor> CreateIndex()
        {
            Dictionary<int, OccurenceExceptionDescriptor> objResult = new Dictionary<int, OccurenceExceptionDescriptor>();
            foreach (OccurenceExceptionDescriptor objCurrentException in this)
            {
                int intOccurenceIndex = objCurrentException.OccurenceIndex;
                if (!objResult.ContainsKey(intOccurenceIndex)) objResult.Add(intOccurenceIndex, objCurrentException);
            }
            return objResult;
        }
    }
}
