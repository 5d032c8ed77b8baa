/*
 * Compares two objects by the value of one property, in ascending order, falling back step by
 * step. Nulls are handled first, then two strings, then IComparable or Equals when the types fit,
 * and last the text that each value's type converter produces. Each value travels with a
 * DynamicTypeDescriptorContext holding its owner and descriptor, which the string fallback needs
 * in order to find the converter. The static entry points are reused by the by-name and multi-key
 * comparers.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

using Privivan.Collections;
using Privivan.ComponentModel;

namespace Privivan.Reflection
{
  /// <summary>
  /// Cette classe compare deux objets à l'aide d'une de leur des propriétés.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class DynamicObjectSinglePropertyComparer<T> : ComparerBase<T> where T : class
  {
    //
    // Constructor(s).
    //

    public DynamicObjectSinglePropertyComparer(PropertyDescriptor objProperty, CultureInfo objCulture, ListSortDirection intDirection = ListSortDirection.Ascending) :
      base(intDirection)
    {
      Property = objProperty;
      Culture = objCulture;
    }

    public DynamicObjectSinglePropertyComparer(PropertyDescriptor objProperty, ListSortDirection intDirection) :
      this(objProperty, CultureInfo.CurrentCulture, intDirection)
    { }

    //
    // Properties.
    //

    public PropertyDescriptor Property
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

      return CompareAscending(objInstanceX, Property, objInstanceY, Property, Culture);
    }

    public static ECompareResult CompareAscending(T objInstanceX, PropertyDescriptor objPropertyX, T objInstanceY, PropertyDescriptor objPropertyY, 
      CultureInfo objCulture)
    {
      object objValueX = objPropertyX.GetValue(objInstanceX);
      object objValueY = objPropertyY.GetValue(objInstanceY);

      // The contexts pair each instance with its descriptor so that GetStringValue can later find
      // the right converter for each side.
      DynamicTypeDescriptorContext objContextX = new DynamicTypeDescriptorContext(objInstanceX, objPropertyX);
      DynamicTypeDescriptorContext objContextY = new DynamicTypeDescriptorContext(objInstanceY, objPropertyY);

      return CompareAscendingInternal(objContextX, objValueX, objContextY, objValueY, objCulture);
    }

    private static ECompareResult CompareNotNull(ITypeDescriptorContext objContextX, object objValueX, ITypeDescriptorContext objContextY, object objValueY, 
      CultureInfo objCulture)
    {
      // Two strings are compared as text with the culture, before any type check is made.
      if (objValueX is string && objValueY != null && objValueY is string)
      {
        return CompareUtility.Compare(objValueX.ToString(), objValueY.ToString(), true, objCulture);
      }

      Type objTypeX = objValueX.GetType();

      // The check only goes one way: with X an int and Y a long it fails, since int is not
      // assignable from long, so 5 and 5L skip IComparable and are compared as the strings "5" and
      // "5".
      if (objValueY == null || objTypeX.IsAssignableFrom(objValueY.GetType()))
      {
        if (objValueX is IComparable)
        {
          // Comparaison des deux valeuurs.
          return CompareUtility.Compare((IComparable)objValueX, objValueY);
        }

        // Cas spécial des objets égaux.
        if (Object.Equals(objValueX, objValueY))
          return ECompareResult.Equal;
      }

      // On converti en chaînes et on compare les chaînes résultantes.
      string strValueX = GetStringValue(objContextX, objCulture, objValueX);
      // This is reached when the types do not fit, or when they fit but X is not IComparable and
      // Equals is false. Each side uses its own context, so each property's converter is applied.
      string strValueY = GetStringValue(objContextY, objCulture, objValueY);

      return CompareUtility.Compare(strValueX, strValueY, true, objCulture);
    }

    private static string GetStringValue(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
    {
      // The converter comes from the property descriptor, not from the value, so the property's
      // own converter shapes the text.
      TypeConverter objTypeConverter = objContext.PropertyDescriptor.Converter;

			return TypeConverterUtility.ConvertToString(objContext.Instance, objContext.PropertyDescriptor, objTypeConverter, objCulture, objValue);
    }

    private static ECompareResult CompareAscendingInternal(ITypeDescriptorContext objContextX, object objValueX, ITypeDescriptorContext objContextY, object objValueY, 
      CultureInfo objCulture)
    {
      // On vérifie les cas null.
      if (objValueX != null)
      {
        return CompareNotNull(objContextX, objValueX, objContextY, objValueY, objCulture);
      }

      if (objValueY != null)
      {
        // Only Y has a value here, so the comparison runs from Y's side and the result is inverted
        // back to X's point of view.
        return CompareUtility.Inverse(CompareNotNull(objContextY, objValueY, objContextX, objValueX, objCulture));
      }

      return ECompareResult.Equal;
    }

    public ECompareResult CompareItemToValueAscending(T objInstanceX, object objValueY)
    {
      return CompareItemToValueAscending(objInstanceX, Property, objValueY, Culture);
    }

    public static ECompareResult CompareItemToValueAscending(T objInstanceX, PropertyDescriptor objPropertyX, object objValueY, 
      CultureInfo objCulture)
    {
      object objValueX = objPropertyX.GetValue(objInstanceX);

      // The raw value is given a property of its own runtime type, or Object when it is null, so
      // that it has a descriptor and context just like an item's value.
      DynamicProperty objPropY = new DynamicProperty
      {
        PropertyType = objValueY != null ? objValueY.GetType() : typeof(Object) 
      };
      DynamicObject objInstanceY = new DynamicObject(new DynamicProperty[] { objPropY });
      // The value is stored only after the DynamicObject exists, because SetValue needs the owning
      // instance.
      objPropY.SetValue(objInstanceY, objValueY);

      DynamicTypeDescriptorContext objContextX = new DynamicTypeDescriptorContext(objInstanceX, objPropertyX);
      DynamicTypeDescriptorContext objContextY = new DynamicTypeDescriptorContext(objInstanceY, objPropY.GetPropertyDescriptor());

      return CompareAscendingInternal(objContextX, objValueX, objContextY, objValueY, objCulture);
    }
  }
}
