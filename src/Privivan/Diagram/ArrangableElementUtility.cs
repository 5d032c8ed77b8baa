/*
 * Computes the combined bounding rectangle of the list elements that pass an optional filter, and
 * can map each element's bounds through a 2D matrix before merging them. The core TryGetBounds
 * starts the result from the first matching element and unions each later match into it. GetBounds
 * and the short TryGetBounds overload both call the core method. GetBounds returns an empty
 * rectangle when nothing matches, and the short overload passes no filter and the identity matrix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram {
	public static class ArrangableElementUtility {
		public static Boolean TryGetBounds<T>( this IList<T> objItems, EElementBoundType2D intBoundType,
			Predicate<T> objPredicate, in Matrix2D mxTransform, out RectangleF rcOutBounds )
			where T : IArrangableElement {

			rcOutBounds = default;
			// Checked once so that, under an identity matrix, no element pays for a transform.
			bool bIsMatrixIdentity = mxTransform.IsIdentity;
			Int32 intNumOfElements = 0;
			Matrix2D mxUsedTransform = mxTransform;
			for ( Int32 i = 0; i < objItems.Count; i++ ) {
				T objItem = objItems[ i ];
				if ( ( objPredicate == null ) || ( objPredicate( objItem ) == true ) ) {
					if ( intNumOfElements == 0 ) {
						rcOutBounds = objItem.GetBounds( intBoundType );
						if ( bIsMatrixIdentity == false ) {
							mxUsedTransform = mxTransform;
							mxUsedTransform.TransformRectangleF( ref rcOutBounds );
						}
					} else {
						RectangleF rcBounds = objItem.GetBounds( intBoundType );
						if ( bIsMatrixIdentity == false ) {
							mxUsedTransform = mxTransform;
							mxUsedTransform.TransformRectangleF( ref rcBounds );
						}
						RectangleUtility.UnionF( ref rcOutBounds, rcBounds );
					}

					intNumOfElements++;
				}
			}

			// False for an empty list or when no element matches; rcOutBounds then keeps its
			// default value.
			return ( intNumOfElements > 0 );
		}

		public static RectangleF GetBounds<T>( this IList<T> objItems, EElementBoundType2D intBoundType, Predicate<T> objPredicate = null,
			in Matrix2D mxTransform = default )
			where T : IArrangableElement {
			if ( objItems.TryGetBounds( intBoundType, objPredicate, in mxTransform, out RectangleF rcOutResult ) == true ) {
				return rcOutResult;
			}

			return new RectangleF();
		}

		public static Boolean TryGetBounds<T>( this IList<T> objItems, EElementBoundType2D intBoundType, out RectangleF rcOutBounds )
			where T : IArrangableElement {
			return objItems.TryGetBounds( intBoundType, null, Matrix2D.Identity, out rcOutBounds );
		}
	}
}
