/*
 * Sorts enum values by the Order of an EnumOrderAttribute on each value, then by their localized
 * resource strings in the comparer's culture. Values without the attribute get int.MaxValue, so
 * they follow every attributed value. Ties, including two unattributed values, fall through to the
 * strings from EnumValueResourceManagerUtility.GetString. Orders are cached per comparer instance.
 * The base class receives the sort direction, and this class supplies only the ascending
 * comparison.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Resource;

namespace Privivan.Resource
{
    [Serializable]
    public class EnumValueResourceComparer : ComparerBase<object>
    {
        /// <summary>
        /// Maps each enum value to its order and is filled on first request. Boxed enums compare by
        /// type and value, so equal values boxed separately share one entry.
        /// </summary>
        private Dictionary<object, int> m_objOrderLookup;

        #region constructors

        public EnumValueResourceComparer(CultureInfo objCulture, ListSortDirection intDirection, EStringResourceOptions intOptions = EStringResourceOptions.None)
            : base( intDirection )
        {
            Culture = objCulture;
            Options = intOptions;
        }

        public CultureInfo Culture
        {
            get;
            private set;
        }

        public EStringResourceOptions Options
        {
            get;
            private set;
        }

        #endregion constructors

        protected override ECompareResult CompareAscending(Object x, Object y)
        {
            // This is reference equality on boxed objects: two separate boxes of the same value
            // are not caught here, but they end up equal through the order and string comparison.
            if (x == y)
            {
                return ECompareResult.Equal;
            }

            // A null argument ranks ahead of any non-null value.
            if (x == null)
            {
                return ECompareResult.Smallest1;
            }

            if (y == null)
            {
                return ECompareResult.Smallest2;
            }

            int iOrderX = GetOrder( x );
            int iOrderY = GetOrder( y );

            // Example: orders 1 and 5 decide at once, with x first. Two values that both lack the
            // attribute get int.MaxValue each and go on to the string comparison.
            ECompareResult intCompareResult = CompareUtility.Compare( iOrderX, iOrderY );

            if (intCompareResult != ECompareResult.Equal)
            {
                return intCompareResult;
            }
            
            CultureInfo objCulture = Culture;
            string strResourceX = EnumValueResourceManagerUtility.GetString( x, objCulture, Options );
            string strResourceY = EnumValueResourceManagerUtility.GetString( y, objCulture, Options );

            return CompareUtility.Compare( strResourceX, strResourceY, false, objCulture );
        }

        private int GetOrder(Object objEnumValue)
        {
            if (m_objOrderLookup == null)
            {
                m_objOrderLookup = new Dictionary<Object, int>( 10 );
            }

            int intOrder;
            if (!m_objOrderLookup.TryGetValue( objEnumValue, out intOrder ))
            {
                EnumOrderAttribute objEnumOrderAttribute = EnumUtility.GetCustomAttributeOfEnumValue<EnumOrderAttribute>( objEnumValue );

                intOrder = (objEnumOrderAttribute != null) ? objEnumOrderAttribute.Order : int.MaxValue;
                m_objOrderLookup.Add( objEnumValue, intOrder );
            }

            return intOrder;
        }
    }
}
