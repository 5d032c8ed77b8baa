/*
 * Orders two instances by a list of sort keys, each a ListSortDescription whose PropertyDescriptor
 * is read from both instances and compared through DynamicObjectSinglePropertyComparer. Keys are
 * tried in collection order, and the first one that does not compare Equal decides the result. The
 * constructor's direction goes to ComparerBase, while each key also applies its own SortDirection.
 */
using System.ComponentModel;
using System.Globalization;

using Privivan.Collections;

namespace Privivan.Reflection
{
    public class DynamicObjectMultiplePropertyComparer<T> : ComparerBase<T> where T : class
    {
        //
        // Constructor(s).
        //

        public DynamicObjectMultiplePropertyComparer(ListSortDescriptionCollection objSortDescriptions, ListSortDirection intDirection = ListSortDirection.Ascending) :
          this(objSortDescriptions, CultureInfo.CurrentCulture, intDirection)
        { }

        public DynamicObjectMultiplePropertyComparer(ListSortDescriptionCollection objSortDescriptions, CultureInfo objCulture, ListSortDirection intDirection = ListSortDirection.Ascending) :
          base(intDirection)
        {
            SortDescriptions = objSortDescriptions;
            Culture = objCulture;
        }

        //
        // Properties.
        //

        public ListSortDescriptionCollection SortDescriptions
        {
            get;
            private set;
        }

        public CultureInfo Culture
        {
            get;
            private set;
        }

        //
        // Base class overrides.
        //

        protected override ECompareResult CompareAscending(T objInstanceX, T objInstanceY)
        {
            // Cas où les instances sont les mêmes instances.
            if (ReferenceEquals(objInstanceX, objInstanceY))
                return 0;

            if (objInstanceX == null)
                return ECompareResult.Smallest1;

            if (objInstanceY == null)
                return ECompareResult.Smallest2;

            // Pour chaque description, cela va comparer les propriétés.
            for (int intIndex = 0; intIndex < SortDescriptions.Count; intIndex++)
            {
                // On récupère la description de l'élément de tri.
                ListSortDescription objSortDescription = SortDescriptions[intIndex];

                // The same descriptor from the sort description is used on both instances, so it
                // has to fit each of them; unlike the by-name comparer, no property is looked up
                // per instance.
                ECompareResult intResult = DynamicObjectSinglePropertyComparer<T>.CompareAscending(objInstanceX, objSortDescription.PropertyDescriptor, objInstanceY, objSortDescription.PropertyDescriptor, Culture);

                intResult = CompareUtility.AdjustDirection(intResult, objSortDescription.SortDirection);

                // Later keys only break ties: with keys Name then Age, two items with different
                // names never look at Age. An empty collection, or all keys equal, gives Equal.
                if (intResult != ECompareResult.Equal)
                    return intResult;
            }

            // Cas d'égalité.
            return ECompareResult.Equal;
        }
    }
}
