/*
 * Helpers over sequences: counting items up to a limit, comparing two sequences element by
 * element, concatenating several sequences lazily with optional filtering, and copying a
 * non-generic sequence into a typed list. The counting and comparing helpers dispose the
 * enumerators they open.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Collections
{
    public static class EnumerableUtility
    {
        #region CountMaximumIterations
        /// <summary>
        /// Counts items but stops after intMaximumIterations, so an endless sequence still returns.
        /// With 3 items and a limit of 5, MoveNext fails on the fourth try and 3 is returned. With
        /// 10 items the loop ends at 5.
        /// </summary>
        public static int CountMaximumIterations<T>( this IEnumerable<T> objEnumerable, int intMaximumIterations )
        {
            //NOTE
            // The only way to check the count is to actually
            // interate over all items in the enumerable
            if( intMaximumIterations > 0 )
            {
                using( var Iterator = objEnumerable.GetEnumerator() )
                {
                    var Count = 0;
                    for( ; Count < intMaximumIterations; Count++ )
                    {
                        if( !Iterator.MoveNext() )
                            break;
                    }
                    return Count;
                }
            }

            return 0;
        }
        #endregion

        #region SequenceEqual
        public static bool SequenceEqual<TSource>( System.Collections.Generic.IEnumerable<TSource> objFirst, System.Collections.Generic.IEnumerable<TSource> objSecond )
        {
            // The null comparer is replaced by EqualityComparer<TSource>.Default in the overload
            // below.
            return SequenceEqual( objFirst, objSecond, (IEqualityComparer<TSource>)null );
        }
        public static bool SequenceEqual<TSource>( System.Collections.Generic.IEnumerable<TSource> objFirst, System.Collections.Generic.IEnumerable<TSource> objSecond, System.Collections.Generic.IEqualityComparer<TSource> objComparer )
        {
            if( objComparer == null )
                objComparer = System.Collections.Generic.EqualityComparer<TSource>.Default;
            using( System.Collections.Generic.IEnumerator<TSource> Enumerator1 = objFirst.GetEnumerator() )
            {
                using( System.Collections.Generic.IEnumerator<TSource> Enumerator2 = objSecond.GetEnumerator() )
                {
                    // A shorter second sequence fails inside the loop when its MoveNext returns
                    // false, and a longer one is caught by the extra MoveNext afterwards. For
                    // example, 1, 2 against 1, 2, 3 matches both items, then the third MoveNext
                    // succeeds and false is returned.
                    while( Enumerator1.MoveNext() )
                    {
                        if( !Enumerator2.MoveNext() || !objComparer.Equals( Enumerator1.Current, Enumerator2.Current ) )
                            return false;
                    }
                    if( Enumerator2.MoveNext() )
                        return false;
                }
            }
            return true;
        }
        public static bool SequenceEqual( System.Collections.IEnumerable objFirst, System.Collections.IEnumerable objSecond )
        {
            return SequenceEqual( objFirst, objSecond, (System.Collections.IEqualityComparer)null );
        }
        public static bool SequenceEqual( System.Collections.IEnumerable objFirst, System.Collections.IEnumerable objSecond, System.Collections.IEqualityComparer objComparer )
        {
            // EqualityComparer<object>.Default also implements the non-generic IEqualityComparer,
            // so it serves as the fallback.
            if( objComparer == null )
                objComparer = System.Collections.Generic.EqualityComparer<object>.Default;
            var Enumerator1 = (System.Collections.IEnumerator)null;
            var Enumerator2 = (System.Collections.IEnumerator)null;
            // The non-generic IEnumerator is not IDisposable, so the finally block disposes only
            // enumerators that implement it. This also runs when the second GetEnumerator throws.
            try
            {
                Enumerator1 = objFirst.GetEnumerator();
                Enumerator2 = objSecond.GetEnumerator();
                while( Enumerator1.MoveNext() )
                {
                    if( !Enumerator2.MoveNext() || !objComparer.Equals( Enumerator1.Current, Enumerator2.Current ) )
                        return false;
                }
                if( Enumerator2.MoveNext() )
                    return false;
            }
            finally
            {
                ( Enumerator1 as System.IDisposable )?.Dispose();
                ( Enumerator2 as System.IDisposable )?.Dispose();
            }
            return true;
        }
        #endregion

        #region Merge
        public static IEnumerable<T> Merge<T>( bool bExcludeNull, params IEnumerable<T>[] arrLists )
        {
            // With bExcludeNull false every item passes; with true only non-null items pass.
            return Merge<T>( objItem => !bExcludeNull || ( bExcludeNull && null != objItem ), arrLists );
        }
        public static IEnumerable<T> Merge<T>( Predicate<T> objPredicate, params IEnumerable<T>[] arrLists )
        {
            // Runs lazily as an iterator, so no list is read until the result is enumerated. Null
            // entries in arrLists are skipped.
            for( var i = 0; i < arrLists.Length; i++ )
            {
                var objList = arrLists[i];
                if( null != objList )
                {
                    foreach( var objItem in objList )
                    {
                        if( objPredicate( objItem ) )
                            yield return objItem;
                    }
                }
            }
        }
        /// <summary>
        /// Plain concatenation in argument order with no filter; null lists are skipped.
        /// </summary>
        public static IEnumerable<T> Merge<T>( params IEnumerable<T>[] arrLists )
        {
            for( var i = 0; i < arrLists.Length; i++ )
            {
                var objList = arrLists[i];
                if( null != objList )
                {
                    foreach( var objItem in objList )
                    {
                        yield return objItem;
                    }
                }
            }
        }
        #endregion

        #region ToList
        public static List<T> ToList<T>( this IEnumerable objItems )
        {
            var Result = new List<T>();
            // Each item is cast to T one at a time, so the first incompatible item throws
            // InvalidCastException and the partly filled list is discarded.
            foreach( var Item in objItems )
                Result.Add( (T)Item );
            return Result;
        }
        #endregion

    }
}
