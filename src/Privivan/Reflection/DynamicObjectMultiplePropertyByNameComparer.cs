using System.ComponentModel;
using System.Globalization;

using Privivan.Collections;

namespace Privivan.Reflection
{
    /// <summary>
    /// Sorts by several properties in turn, resolving each descriptor by name on each instance, so
    /// X and Y may expose different descriptors for the same name.
    /// </summary>
    public class DynamicObjectMultiplePropertyByNameComparer<T> : ComparerBase<T> where T : class
    {
        //
        // Constructor(s).
        //

        /// <summary>
        /// Application du nom de la propriété pour récupérer la propriété, 
        /// pour chacune des instances.
        /// </summary>
        /// <param name="objSortDescriptions"></param>
        /// <param name="intDirection"></param>
        public DynamicObjectMultiplePropertyByNameComparer(ListSortDescriptionCollection objSortDescriptions, ListSortDirection intDirection = ListSortDirection.Ascending) :
          this(objSortDescriptions, CultureInfo.CurrentCulture, intDirection)
        { }

        /// <summary>
        /// Application du nom de la propriété pour récupérer la propriété, 
        /// pour chacune des instances.
        /// </summary>
        /// <param name="objSortDescriptions"></param>
        /// <param name="objCulture"></param>
        /// <param name="intDirection"></param>
        public DynamicObjectMultiplePropertyByNameComparer(ListSortDescriptionCollection objSortDescriptions, CultureInfo objCulture, ListSortDirection intDirection = ListSortDirection.Ascending) :
          base(intDirection)
        {
            SortDescriptions = objSortDescriptions;
            Culture = objCulture;
        }

        //   
        // Properties.
        //

        /// <summary>
        /// Accès aux propriétés.
        /// </summary>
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

            // A null instance sorts before any non-null one; two nulls were already handled by the
            // reference check above.
            if (objInstanceX == null)
                return ECompareResult.Smallest1;

            if (objInstanceY == null)
                return ECompareResult.Smallest2;

            // Stays Equal when there are no sort descriptions, so an empty collection treats every
            // pair of non-null instances as equal.
            ECompareResult intResult = ECompareResult.Equal;

            // Pour chaque description, cela va comparer les propriétés.
            for (int intIndex = 0; intIndex < SortDescriptions.Count; intIndex++)
            {
                // On récupère la description de l'élément de tri.
                ListSortDescription objSortDescription = SortDescriptions[intIndex];

                // On récupère le nom de la propriété pour récupérer les instances de la propriété pour chacune des instances.
                string strPropertyName = objSortDescription.PropertyDescriptor.Name;

                // Only the name of the sort description's descriptor is used, so the lookup
                // follows whatever properties TypeDescriptor reports for this particular instance.
                PropertyDescriptor objPropertyX = TypeDescriptor.GetProperties(objInstanceX)[strPropertyName];
                PropertyDescriptor objPropertyY = TypeDescriptor.GetProperties(objInstanceY)[strPropertyName];

                // On compare les valeurs des intances pour la propriété récupérée.
                intResult = DynamicObjectSinglePropertyComparer<T>.CompareAscending(objInstanceX, objPropertyX, objInstanceY, objPropertyY, Culture);

                // Each key applies its own direction on top of the ascending result, so keys can
                // mix ascending and descending order.
                intResult = CompareUtility.AdjustDirection(intResult, objSortDescription.SortDirection);

                // Cas de comparaison inégaux.
                if (intResult != ECompareResult.Equal)
                    break;
            }

            // On retourne le résultat.
            return intResult;
        }
    }
}
