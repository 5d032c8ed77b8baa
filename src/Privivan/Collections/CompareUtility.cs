/*
 * Compares and bounds values of many kinds and reports the outcome as an ECompareResult chosen by
 * sign tests: Smallest1 when the first value is smaller, Smallest2 when the second is, Equal
 * otherwise. The typed Compare overloads and ToCompareResult produce that result. The IsLessThan,
 * IsLargerThan and IsEqualTo extensions test it, and Clamp, Min, Max, AdjustMin, AdjustMax,
 * IsBetween and IsSorted build on those tests. IsEqualTo on two plain objects falls back to
 * reflection over IComparable<> and IEquatable<>, caching the interface type and method per
 * runtime type in two static dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace Privivan.Collections
{
    public static class CompareUtility
    {
        #region Enumerations
        /// <summary>
        /// The default list sort direction for the current framework.
        /// </summary>
        public const ListSortDirection DefaultListSortDirection = ListSortDirection.Ascending;
        #endregion

        #region IsIn
        // NOTE: IComparable tests can only used against the generic type, otherwise possible casting exceptions
        public static bool IsBetween( this float objValue, float objMinimum, float objMaximum )
        {
            // Both bounds are inclusive. For a NaN value every comparison is false, so the result
            // is false.
            return objValue >= objMinimum && objValue <= objMaximum;
        }
        public static bool IsBetween( this double objValue, double objMinimum, double objMaximum )
        {
            return objValue >= objMinimum && objValue <= objMaximum;
        }
        /// <summary>
        /// Inclusive at both ends: 3.IsBetween(1, 3) is true and 4.IsBetween(1, 3) is false.
        /// </summary>
        public static bool IsBetween( this int objValue, int objMinimum, int objMaximum )
        {
            return objValue >= objMinimum && objValue <= objMaximum;
        }
        public static bool IsBetween( this long objValue, long objMinimum, long objMaximum )
        {
            return objValue >= objMinimum && objValue <= objMaximum;
        }
        #endregion

        #region Clamp
        /// <summary>
        /// Returns true only when the value was changed. The minimum is tested first, so if the
        /// minimum exceeds the maximum a low value ends at the minimum: 5 with bounds 10 and 3
        /// becomes 10.
        /// </summary>
        public static bool Clamp( this ref float objInOutValue, float objMinimum, float objMaximum )
        {
            if( objInOutValue < objMinimum )
            {
                objInOutValue = objMinimum;
                return true;
            }
            // A NaN fails both tests, so it is left as it is and false is returned.
            if( objInOutValue > objMaximum )
            {
                objInOutValue = objMaximum;
                return true;
            }

            return false;
        }
        public static bool Clamp( this ref double objInOutValue, double objMinimum, double objMaximum )
        {
            if( objInOutValue < objMinimum )
            {
                objInOutValue = objMinimum;
                return true;
            }
            if( objInOutValue > objMaximum )
            {
                objInOutValue = objMaximum;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Example: 12 clamped to 0..10 becomes 10 and returns true, while 7 stays 7 and returns
        /// false.
        /// </summary>
        public static bool Clamp( this ref int objInOutValue, int objMinimum, int objMaximum )
        {
            if( objInOutValue < objMinimum )
            {
                objInOutValue = objMinimum;
                return true;
            }
            if( objInOutValue > objMaximum )
            {
                objInOutValue = objMaximum;
                return true;
            }

            return false;
        }
        public static bool Clamp( this ref long objInOutValue, long objMinimum, long objMaximum )
        {
            if( objInOutValue < objMinimum )
            {
                objInOutValue = objMinimum;
                return true;
            }
            if( objInOutValue > objMaximum )
            {
                objInOutValue = objMaximum;
                return true;
            }

            return false;
        }
        /// <summary>
        /// The generic form goes through the non-generic IComparable extensions, so each comparison
        /// boxes both values and calls CompareTo. A CompareTo that rejects its argument throws out
        /// of here, because IsLessThan and IsLargerThan do not catch.
        /// </summary>
        public static bool Clamp<T>( this ref T objInOutValue, T objMinimum, T objMaximum )
            where T : struct, IComparable
        {
            if( objInOutValue.IsLessThan( objMinimum ) )
            {
                objInOutValue = objMinimum;
                return true;
            }
            if( objInOutValue.IsLargerThan( objMaximum ) )
            {
                objInOutValue = objMaximum;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Works on the by-value copy of the argument through the ref overload. The caller's
        /// variable is untouched and only the clamped copy is returned.
        /// </summary>
        public static T Clamp<T>( T objValue, T objMinimum, T objMaximum )
            where T : struct, IComparable
        {
            Clamp( ref objValue, objMinimum, objMaximum );
            return objValue;
        }
        #endregion

        #region Compare
        /// <summary>
        /// A NaN on either side makes both tests false, so the pair is reported as Equal.
        /// </summary>
        public static ECompareResult Compare( float fltValue1, float fltValue2 )
        {
            if( fltValue1 < fltValue2 )
                return ECompareResult.Smallest1;
            if( fltValue2 < fltValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( double dblValue1, double dblValue2 )
        {
            if( dblValue1 < dblValue2 )
                return ECompareResult.Smallest1;
            if( dblValue2 < dblValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( decimal fltValue1, decimal fltValue2 )
        {
            if( fltValue1 < fltValue2 )
                return ECompareResult.Smallest1;
            if( fltValue2 < fltValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        /// <summary>
        /// Same sign-test pattern as the floating-point overloads. For integer types the three
        /// cases cover every pair.
        /// </summary>
        public static ECompareResult Compare( byte intValue1, byte intValue2 )
        {
            if( intValue1 < intValue2 )
                return ECompareResult.Smallest1;
            if( intValue2 < intValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( int intValue1, int intValue2 )
        {
            if( intValue1 < intValue2 )
                return ECompareResult.Smallest1;
            if( intValue2 < intValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( uint intValue1, uint intValue2 )
        {
            if( intValue1 < intValue2 )
                return ECompareResult.Smallest1;
            if( intValue2 < intValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( long lngValue1, long lngValue2 )
        {
            if( lngValue1 < lngValue2 )
                return ECompareResult.Smallest1;
            if( lngValue2 < lngValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        public static ECompareResult Compare( ulong lngValue1, ulong lngValue2 )
        {
            if( lngValue1 < lngValue2 )
                return ECompareResult.Smallest1;
            if( lngValue2 < lngValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        #endregion

        #region Untyped comparer
        /// <summary>
        /// Tries to compare the fist object with the second object.
        /// </summary>
        /// <param name="objItem1">The first object to match with.</param>
        /// <param name="objItem2">The comparison object.</param>
        /// <returns>Returns true if the compare was successfull and both items are equal.</returns>
        public static bool IsEqualTo( object objItem1, object objItem2 )
        {
            // NOTE: The most simple one
            if( objItem1 == objItem2 )
                return true;
            // NOTE: IEquatable, can be compared with anything since its of type object
            if( object.Equals( objItem1, objItem2 ) )
                return true;
            // IComparable<T>
            if( IsEqualToInternal( objItem1, objItem2 ) || IsEqualToInternal( objItem2, objItem1 ) )
                return true;

            // Reached when reference equality, object.Equals and both orders of IsEqualToInternal
            // all fail. This includes every call where exactly one argument is null.
            return false;
        }
        /// <summary>
        /// Runs only when both items are non-null and objItem2's type is objItem1's type or derives
        /// from or implements it. That restriction is why IsEqualTo calls it in both orders. With
        /// objItem1 as receiver it tries three tests and returns at the first that reports
        /// equality: non-generic IComparable through the catching IsEqualTo extension,
        /// IComparable&lt;ItemType1&gt;.CompareTo returning zero, and
        /// IEquatable&lt;ItemType1&gt;.Equals.
        /// </summary>
        private static bool IsEqualToInternal( object objItem1, object objItem2 )
        {
            if( null != objItem1 && null != objItem2 )
            {
                // allow check for roundabout both ways
                var ItemType1 = objItem1.GetType();
                var ItemType2 = objItem2.GetType();

                // IComparable can be compared with any types
                // NOTE: But it should not crash if anything is wrong
                if( ItemType1.IsAssignableFrom( ItemType2 ) )
                {
                    // A CompareTo that throws on a foreign type does not escape here, since that
                    // IsEqualTo extension catches the exception and yields false.
                    if( objItem1 is IComparable NonGenericComparer )
                    {
                        if( NonGenericComparer.IsEqualTo( objItem2 ) )
                            return true;
                    }

                    // instantiate lookup at the moment of usage
                    if( null == s_objGenericComparableLookup )
                        s_objGenericComparableLookup = new Dictionary<Type, CompareTypeMethodPair>();

                    // The entry is built once per runtime type and stored even when the type does
                    // not implement IComparable<>. The assignability test below, not the cache,
                    // decides whether the call is made.
                    if( !s_objGenericComparableLookup.TryGetValue( ItemType1, out var objPair ) )
                    {
                        var CompareType = typeof( IComparable<> );
                        var CompareGeneric = CompareType.MakeGenericType( ItemType1 );
                        // GetMethod on the closed interface type returns the interface's
                        // CompareTo. Invoke dispatches it to the item's own implementation.
                        var CompareMethod = CompareGeneric.GetMethod( "CompareTo" );

                        // remeber the types, to check if they are assignable, also remember methodinfo for speed
                        objPair = new CompareTypeMethodPair( CompareGeneric, CompareMethod );
                        s_objGenericComparableLookup.Add( ItemType1, objPair );
                    }

                    // can be compared
                    if( objPair.CompareType.IsAssignableFrom( ItemType1 ) )
                    {
                        try
                        {
                            // objItem2 is assignable to ItemType1 by the earlier check, so it fits
                            // the parameter. Any exception from the call, which Invoke wraps, is
                            // swallowed and the next test is tried.
                            var Compare = objPair.CompareMethod.Invoke( objItem1, new object[] { objItem2 } );
                            var Value = (int)Compare;
                            if( Value == 0 )
                                return true;
                        }
                        catch { }
                    }

                    // instantiate lookup at the moment of usage
                    if( null == s_objGenericEquatableLookup )
                        s_objGenericEquatableLookup = new Dictionary<Type, CompareTypeMethodPair>();

                    // Uses the same caching scheme as the comparable lookup. It needs a dictionary
                    // of its own because both lookups are keyed by the same item type.
                    if( !s_objGenericEquatableLookup.TryGetValue( ItemType1, out var objPair2 ) )
                    {
                        var CompareType = typeof( IEquatable<> );
                        var CompareGeneric = CompareType.MakeGenericType( ItemType1 );
                        var CompareMethod = CompareGeneric.GetMethod( "Equals" );

                        // remeber the types, to check if they are assignable, also remember methodinfo for speed
                        objPair2 = new CompareTypeMethodPair( CompareGeneric, CompareMethod );
                        s_objGenericEquatableLookup.Add( ItemType1, objPair2 );
                    }

                    // can be compared
                    if( objPair2.CompareType.IsAssignableFrom( ItemType1 ) )
                    {
                        try
                        {
                            // Reached only when IComparable<> was absent or reported a difference.
                            // An Equals that returns true still decides equality even if CompareTo
                            // did not.
                            var Compare = objPair2.CompareMethod.Invoke( objItem1, new object[] { objItem2 } );
                            var Value = (bool)Compare;
                            if( Value == true )
                                return true;
                        }
                        catch { }
                    }
                }
            }

            return false;
        }

        # region Operation Lookups

        /// <summary>
        /// Holds the cached pair for one item type: the closed generic interface, used to test
        /// whether the item type implements it, and that interface's method, invoked by reflection.
        /// Both values are set in the constructor only.
        /// </summary>
        private sealed class CompareTypeMethodPair
        {
            public CompareTypeMethodPair( Type objCompareType, MethodInfo objCompareMethod )
            {
                this.CompareType = objCompareType;
                this.CompareMethod = objCompareMethod;
            }

            public Type CompareType { get; private set; }
            public MethodInfo CompareMethod { get; private set; }
        }

        /// <summary>
        /// Keyed by the runtime type of the receiving item. Each dictionary stays null until the
        /// first IsEqualToInternal call that reaches it.
        /// </summary>
        private static Dictionary<Type, CompareTypeMethodPair> s_objGenericComparableLookup;
        private static Dictionary<Type, CompareTypeMethodPair> s_objGenericEquatableLookup;

        #endregion

        #endregion

        #region Methods: IFunctionCompare

        /// <summary>
        /// Maps any sign-based comparison integer onto the three results and ignores magnitude: -5
        /// and -1 both give Smallest1, and 7 gives Smallest2.
        /// </summary>
        public static ECompareResult ToCompareResult( int intCompare )
        {
            if( intCompare == 0 )
                return ECompareResult.Equal;
            if( intCompare < 0 )
                return ECompareResult.Smallest1;
            return ECompareResult.Smallest2;
        }
        #endregion

        #region Methods: Compare

        /// <summary>
        /// Negates the underlying integer value of the result. Which member that yields depends on
        /// how ECompareResult numbers its members.
        /// </summary>
        public static ECompareResult Inverse( ECompareResult intCompare )
        {
            return (ECompareResult)( -(int)intCompare );
        }

        /// <summary>
        /// Only Descending changes the result; any other direction returns it as passed.
        /// </summary>
        public static ECompareResult AdjustDirection( ECompareResult intCompare, ListSortDirection intDirection )
        {
            if( intDirection == ListSortDirection.Descending )
                return Inverse( intCompare );
            return intCompare;
        }
        #endregion

        #region Methods: IFunctionCompare (min,max)

        /// <summary>
        /// On a tie the second value is returned, because IsLessThan is strict. A null objValue1
        /// counts as smaller, since Compare reports a null receiver as Smallest1.
        /// </summary>
        public static T Min<T>( T objValue1, T objValue2 )
            where T : IComparable
        {
            if( objValue1.IsLessThan( objValue2 ) )
                return objValue1;
            return objValue2;
        }
        /// <summary>
        /// Keeps the smaller of the first two values and checks it against the third. With 4, 2, 3
        /// the first test fails, then 2 &lt; 3 returns 2. With 1, 5, 0 the first value wins the
        /// first test but loses to 0.
        /// </summary>
        public static T Min<T>( T objValue1, T objValue2, T objValue3 )
            where T : IComparable
        {
            if( objValue1.IsLessThan( objValue2 ) )
            {
                if( objValue1.IsLessThan( objValue3 ) )
                    return objValue1;
                return objValue3;
            }

            if( objValue2.IsLessThan( objValue3 ) )
                return objValue2;
            return objValue3;
        }
        /// <summary>
        /// Needs at least one value, because an empty array throws on index 0. The loop's first
        /// pass compares the first value with itself. Strict comparison keeps the earliest of
        /// several equal minimums.
        /// </summary>
        public static T Min<T>( params T[] arrValues )
            where T : IComparable
        {
            var Min = arrValues[0];

            for( var i = 0; i < arrValues.Length; i++ )
            {
                if( arrValues[i].IsLessThan( Min ) )
                    Min = arrValues[i];
            }

            return Min;
        }
        /// <summary>
        /// Adjusts the current value to be at least the minumum or larger.
        /// </summary>
        public static void AdjustMin<T>( this ref T objInOutValue, T objMinValue )
            where T : struct, IComparable
        {
            // One-sided clamp with no result flag. A value equal to the minimum is left alone.
            if( objInOutValue.IsLessThan( objMinValue ) )
                objInOutValue = objMinValue;
        }

        /// <summary>
        /// On a tie the second value is returned. A null objValue1 is never larger, because Compare
        /// reports it as smaller.
        /// </summary>
        public static T Max<T>( T objValue1, T objValue2 )
            where T : IComparable
        {
            if( objValue1.IsLargerThan( objValue2 ) )
                return objValue1;
            return objValue2;
        }
        /// <summary>
        /// Mirror of the three-value Min: the larger of the first two is checked against the third,
        /// so 2, 7, 9 returns 9.
        /// </summary>
        public static T Max<T>( T objValue1, T objValue2, T objValue3 )
            where T : IComparable
        {
            if( objValue1.IsLargerThan( objValue2 ) )
            {
                if( objValue1.IsLargerThan( objValue3 ) )
                    return objValue1;
                return objValue3;
            }

            if( objValue2.IsLargerThan( objValue3 ) )
                return objValue2;
            return objValue3;
        }
        /// <summary>
        /// As with the params Min, an empty array throws on index 0, and the earliest of several
        /// equal maximums is kept.
        /// </summary>
        public static T Max<T>( params T[] arrValues )
            where T : IComparable
        {
            var Max = arrValues[0];

            for( var i = 0; i < arrValues.Length; i++ )
            {
                if( arrValues[i].IsLargerThan( Max ) )
                    Max = arrValues[i];
            }

            return Max;
        }
        /// <summary>
        /// Adjusts the current value to be at most the maximum or smaller.
        /// </summary>
        public static void AdjustMax<T>( this ref T objInOutValue, T objMaxValue )
            where T : struct, IComparable
        {
            // Upper counterpart of AdjustMin. A value equal to the maximum is left unchanged.
            if( objInOutValue.IsLargerThan( objMaxValue ) )
                objInOutValue = objMaxValue;
        }
        #endregion

        #region IComparable(<T>) extensions
        /// <summary>
        /// Reference equality is checked first, so two nulls or the same instance are Equal without
        /// calling CompareTo. A null first value is Smallest1. Otherwise CompareTo decides, and it
        /// may throw when objValue2 is of a type it does not accept.
        /// </summary>
        public static ECompareResult Compare( IComparable objValue1, object objValue2 )
        {
            if( objValue1 == objValue2 )
                return ECompareResult.Equal;
            if( null == objValue1 )
                return ECompareResult.Smallest1;
            return ToCompareResult( objValue1.CompareTo( objValue2 ) );
        }
        /// <summary>
        /// Only this wrapper catches exceptions from CompareTo and turns them into false.
        /// IsLessThan and IsLargerThan let such exceptions propagate.
        /// </summary>
        public static bool IsEqualTo( this IComparable objValue1, object objValue2 )
        {
            try
            {
                return Compare( objValue1, objValue2 ) == ECompareResult.Equal;
            }
            catch { }
            return false;
        }
        public static bool IsLessThan( this IComparable objValue1, object objValue2 )
        {
            return Compare( objValue1, objValue2 ) == ECompareResult.Smallest1;
        }
        /// <summary>
        /// Repeats Compare's null handling without building an ECompareResult. The same reference
        /// or a null receiver counts as less or equal.
        /// </summary>
        public static bool IsLessOrEqualTo( this IComparable objValue1, object objValue2 )
        {
            if( objValue1 == objValue2 )
                return true;
            if( null == objValue1 )
                return true;

            return objValue1.CompareTo( objValue2 ) <= 0;
        }
        public static bool IsLargerThan( this IComparable objValue1, object objValue2 )
        {
            return Compare( objValue1, objValue2 ) == ECompareResult.Smallest2;
        }
        /// <summary>
        /// A null receiver is never larger or equal unless objValue2 is also null, a case the
        /// reference test catches first.
        /// </summary>
        public static bool IsLargerOrEqualTo( this IComparable objValue1, object objValue2 )
        {
            if( objValue1 == objValue2 )
                return true;
            if( null == objValue1 )
                return false;
            return objValue1.CompareTo( objValue2 ) >= 0;
        }
        /// <summary>
        /// Inclusive at both ends; value types are boxed to reach the non-generic IComparable. For
        /// float, double, int and long the typed overloads are more specific and take precedence.
        /// </summary>
        public static bool IsBetween<T>( this T objValue, T objMinimum, T objMaximum )
            where T : IComparable
        {
            return objValue.IsLargerOrEqualTo( objMinimum ) && objValue.IsLessOrEqualTo( objMaximum );
        }
        #endregion

        #region String compare
        /// <summary>
        /// With no options, string.Compare is culture-sensitive under the current culture and
        /// orders null before any string. ToCompareResult reduces its integer to a result.
        /// </summary>
        public static ECompareResult Compare( string strValue1, string strValue2 )
        {
            return ToCompareResult( string.Compare( strValue1, strValue2 ) );
        }
        public static ECompareResult Compare( string strValue1, string strValue2, bool bIgnoreCase, CultureInfo objCulture )
        {
            return ToCompareResult( string.Compare( strValue1, strValue2, bIgnoreCase, objCulture ) );
        }
        public static ECompareResult Compare( string strValue1, string strValue2, bool bIgnoreCase )
        {
            return ToCompareResult( string.Compare( strValue1, strValue2, bIgnoreCase ) );
        }
        public static ECompareResult Compare( string strValue1, string strValue2, StringComparison intOptions )
        {
            return ToCompareResult( string.Compare( strValue1, strValue2, intOptions ) );
        }
        public static ECompareResult Compare( string strValue1, string strValue2, CultureInfo objCulture, CompareOptions intOptions )
        {
            return ToCompareResult( string.Compare( strValue1, strValue2, objCulture, intOptions ) );
        }
        #endregion
        #region Single Character compare
        /// <summary>
        /// Compares UTF-16 code unit values, so 'B' is smaller than 'a'.
        /// </summary>
        public static ECompareResult Compare( char strValue1, char strValue2 )
        {
            if( strValue1 < strValue2 )
                return ECompareResult.Smallest1;
            if( strValue2 < strValue1 )
                return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }
        #endregion

        #region DateTime compare
        /// <summary>
        /// DateTime.Compare compares tick counts, so two values with the same ticks but a different
        /// Kind are reported as Equal.
        /// </summary>
        public static ECompareResult Compare( DateTime dtValue1, DateTime dtValue2 )
        {
            return ToCompareResult( DateTime.Compare( dtValue1, dtValue2 ) );
        }
        #endregion

        #region IComparer extensions
        /// <summary>
        /// Thin wrappers that test only the sign of the comparer's result. Nulls and type checks
        /// are left to the comparer.
        /// </summary>
        public static bool IsEqualTo( this System.Collections.IComparer objComparer, object objValue1, object objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) == 0;
        }
        public static bool IsLessThan( this System.Collections.IComparer objComparer, object objValue1, object objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) < 0;
        }
        public static bool IsLessOrEqualTo( this System.Collections.IComparer objComparer, object objValue1, object objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) <= 0;
        }
        public static bool IsLargerThan( this System.Collections.IComparer objComparer, object objValue1, object objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) > 0;
        }
        public static bool IsLargerOrEqualTo( this System.Collections.IComparer objComparer, object objValue1, object objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) >= 0;
        }

        /// <summary>
        /// Same sign tests for the generic comparer, with no boxing of value-type arguments.
        /// </summary>
        public static bool IsEqualTo<T>( this IComparer<T> objComparer, T objValue1, T objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) == 0;
        }
        public static bool IsLessThan<T>( this IComparer<T> objComparer, T objValue1, T objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) < 0;
        }
        public static bool IsLessOrEqualTo<T>( this IComparer<T> objComparer, T objValue1, T objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) <= 0;
        }
        public static bool IsLargerThan<T>( this IComparer<T> objComparer, T objValue1, T objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) > 0;
        }
        public static bool IsLargerOrEqualTo<T>( this IComparer<T> objComparer, T objValue1, T objValue2 )
        {
            return objComparer.Compare( objValue1, objValue2 ) >= 0;
        }
        #endregion

        #region IComparable<T> extensions
        /// <summary>
        /// Unlike the non-generic Compare, this has no reference or null check, so a null objValue1
        /// throws when CompareTo is called.
        /// </summary>
        public static ECompareResult Compare<T>( IComparable<T> objValue1, T objValue2 )
        {
            return ToCompareResult( objValue1.CompareTo( objValue2 ) );
        }
        public static bool IsEqualTo<T>( this IComparable<T> objValue1, T objValue2 )
        {
            return Compare( objValue1, objValue2 ) == ECompareResult.Equal;
        }
        public static bool IsLessThan<T>( this IComparable<T> objValue1, T objValue2 )
        {
            return Compare( objValue1, objValue2 ) == ECompareResult.Smallest1;
        }
        /// <summary>
        /// Calls CompareTo directly rather than going through Compare; the outcome is the same sign
        /// test.
        /// </summary>
        public static bool IsLessOrEqualTo<T>( this IComparable<T> objValue1, T objValue2 )
        {
            return objValue1.CompareTo( objValue2 ) <= 0;
        }
        public static bool IsLargerThan<T>( this IComparable<T> objValue1, T objValue2 )
        {
            return Compare( objValue1, objValue2 ) == ECompareResult.Smallest2;
        }
        public static bool IsLargerOrEqualTo<T>( this IComparable<T> objValue1, T objValue2 )
        {
            return objValue1.CompareTo( objValue2 ) >= 0;
        }
        #endregion

        #region IList/IComparer extensions

        /// <summary>
        /// Checks if the given list is sorted.
        /// If the list is empty or holds a single item, true is returned.
        /// </summary>
        public static bool IsSorted<T>( this IComparer<T> objComparer, IList<T> objList )
        {
            // Checks each adjacent pair and fails at the first item smaller than its predecessor,
            // so equal neighbours are allowed. For example, 1, 2, 2, 3 is sorted, while 2, 1 fails
            // at index 1.
            if( objList.Count > 1 )
            {
                for( var i = 1; i < objList.Count; i++ )
                {
                    if( objComparer.IsLessThan( objList[i], objList[i - 1] ) )
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Checks if the given list is sorted.
        /// If the list is empty or holds a single item, true is returned.
        /// </summary>
        public static bool IsSorted( this System.Collections.IComparer objComparer, System.Collections.IList objList )
        {
            // Same adjacent-pair scan, done through the non-generic comparer.
            if( objList.Count > 1 )
            {
                for( var i = 1; i < objList.Count; i++ )
                {
                    if( objComparer.IsLessThan( objList[i], objList[i - 1] ) )
                        return false;
                }
            }

            return true;
        }
        #endregion

    }
}
