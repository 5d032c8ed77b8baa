/*
 * Turns a flat list of stored items into master descriptors, each holding the exceptions that
 * point to it. Masters are keyed by their own Id, and exceptions by ExceptionRecurrenceMasterId.
 * An exception whose master has not been seen yet creates a placeholder descriptor, which is also
 * recorded as a "single" master. If the real master shows up later in the list, it fills in that
 * placeholder and takes it off the single list. Placeholders still on that list at the end belong
 * to exceptions with no master in the input, and they are dropped.
 */
using System.Linq;
using System.Collections.Generic;

namespace Privivan.Calendar.Recurrence
{
    public static class CalendarRecurrenceItemUtility
    {
        public static RecurrenceMasterDescriptorCollection GetRecurrenceMasters<T>(IList<T> objItems) where T : CalendarRecurrenceItem
        {
            // Both dictionaries are sized to the input count, because each item adds at most one
            // entry to each.
            Dictionary<object, RecurrenceMasterDescriptor> objMasters = new Dictionary<object, RecurrenceMasterDescriptor>(objItems.Count);
            Dictionary<object, RecurrenceMasterDescriptor> objSingleMasters = new Dictionary<object, RecurrenceMasterDescriptor>(objItems.Count);
            foreach (T objItem in objItems)
            {
                switch (objItem.RecurrenceState)
                {
                    case ECalendarRecurrenceState.Master:
                        RecurrenceMasterDescriptor objMaster = null;
                        // The master may already exist as a placeholder created by an earlier
                        // exception. In that case it is reused, so exceptions attached earlier are
                        // kept.
                        if (!objMasters.TryGetValue(objItem.Id, out objMaster))
                        {
                            objMaster = new RecurrenceMasterDescriptor();
                            objMasters.Add(objItem.Id, objMaster);
                        }
                        else
                            if (objSingleMasters.Keys.Contains(objItem.Id))
                        {
                            objSingleMasters.Remove(objItem.Id);
                        }
                        // Only master items are validated here. Exceptions are copied into
                        // descriptors without calling Validate. A second master with the same Id
                        // overwrites the fields of the same descriptor.
                        objItem.Validate();
                        objMaster.Id = objItem.Id;
                        objMaster.StartDateTimeUtc = objItem.StartDateTimeUtc;
                        objMaster.EndDateTimeUtc = objItem.EndDateTimeUtc;
                        objMaster.RecurrenceEndDate = objItem.RecurrenceEndDate;
                        objMaster.RecurrencePattern = objItem.RecurrencePattern;
                        objMaster.TimeZone = objItem.TimeZone;
                        break;
                    case ECalendarRecurrenceState.ExceptionModified:
                    case ECalendarRecurrenceState.ExceptionDeleted:
                        RecurrenceMasterDescriptor objParentMaster = null;
                        // Example: the list [exception E for M, master M]. E creates placeholder M
                        // in both dictionaries. M then reuses it and removes it from the single
                        // list. The result is one master with one exception.
                        if (!objMasters.TryGetValue(objItem.ExceptionRecurrenceMasterId, out objParentMaster))
                        {
                            objParentMaster = new RecurrenceMasterDescriptor();
                            objMasters.Add(objItem.ExceptionRecurrenceMasterId, objParentMaster);
                            objSingleMasters.Add(objItem.ExceptionRecurrenceMasterId, objParentMaster);
                        }
                        OccurenceExceptionDescriptor objException = new OccurenceExceptionDescriptor()
                        {
                            Id = objItem.Id,
                            StartDateTimeUtc = objItem.StartDateTimeUtc,
                            EndDateTimeUtc = objItem.EndDateTimeUtc,
                            OccurenceIndex = objItem.ExceptionOccurenceIndex,
                            RecurrenceState = objItem.RecurrenceState,
                            IsCanceled = objItem.IsCanceled
                        };
                        objParentMaster.Exceptions.Add(objException);
                        break;
                    // Any state other than Master, ExceptionModified or ExceptionDeleted stops the
                    // whole grouping with an exception.
                    default:
                        throw new CalendarException(string.Format("Unknown Recurrence State: '{0}'!", objItem.RecurrenceState));
                }
            }
            #region Remove Single Items (which are just exceptions)
            if (objSingleMasters.Count > 0)
            {
                // Only objMasters is changed while the keys of objSingleMasters are being
                // enumerated, so the loop does not modify the collection it walks.
                foreach (object objId in objSingleMasters.Keys) objMasters.Remove(objId);
            }
            #endregion

            RecurrenceMasterDescriptorCollection objInitMasters = new RecurrenceMasterDescriptorCollection();
            objInitMasters.AddRange(objMasters.Values);
            return objInitMasters;
        }
    }
}
