/*
 * Compares two instances by one property named at construction, looking up the descriptor
 * separately on each instance so that both are compared under the same name. The value comparison,
 * null handling and string fallback are delegated to DynamicObjectSinglePropertyComparer. The
 * CompareItemToValue members compare an item's property against a loose value instead of a second
 * item.
 */
using System.Globalization;
using System.ComponentModel;

using Privivan.Collections;
using Privivan.ComponentModel;

namespace Privivan.Reflection
{
  /// <summary>
  /// Cette classe applique le nom d'une propriété pour obtenir une intance 
  /// à comparer avec une autre de même type.
  /// </summary>
  public class DynamicObjectSinglePropertyByNameComparer<T> : ComparerBase<T> where T : class
  {
    //
    // Constructor(s).
    //

    public DynamicObjectSinglePropertyByNameComparer(string strPropertyName, CultureInfo objCulture, ListSortDirection intDirection = ListSortDirection.Ascending) :
      base(intDirection)
    {
      PropertyName = strPropertyName;
      Culture = objCulture;
    }

    public DynamicObjectSinglePropertyByNameComparer(string strPropertyName, ListSortDirection intDirection = ListSortDirection.Ascending) :
      this(strPropertyName, CultureInfo.CurrentCulture, intDirection)
    { }


    //
    // Properties.
    //

    public string PropertyName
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
    // Method(s).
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

      // On récupère le nom en cours.
      string strPropertyName = PropertyName;

      // The property is looked up once per instance rather than once for the comparer, because two
      // objects of type T can expose different descriptors for the same name.
      PropertyDescriptor objPropertyX = PropertyDescriptorUtility.GetProperty(objInstanceX, strPropertyName, false);
      PropertyDescriptor objPropertyY = PropertyDescriptorUtility.GetProperty(objInstanceY, strPropertyName, false);

      return DynamicObjectSinglePropertyComparer<T>.CompareAscending(objInstanceX, objPropertyX, objInstanceY, objPropertyY, Culture);
    }

    public ECompareResult CompareItemToValue(T objInstanceX, object objValueY)
    {
      // The direction given to the constructor is not applied here, so the result is always in
      // ascending terms.
      return CompareItemToValue(objInstanceX, PropertyName, objValueY, Culture);
    }

    public static ECompareResult CompareItemToValue(T objInstanceX, string strPropertyNameX, object objValueY, CultureInfo objCulture)
    {
      // On récupère la propriété.
      PropertyDescriptor objPropertyX = TypeDescriptor.GetProperties(objInstanceX)[strPropertyNameX];

      // Unlike CompareAscending, the descriptor here comes from TypeDescriptor.GetProperties by
      // exact name, and the value is then compared by CompareItemToValueAscending.
      return DynamicObjectSinglePropertyComparer<T>.CompareItemToValueAscending(objInstanceX, objPropertyX, objValueY, objCulture);
    }
  }
}
