/*
 * Extension methods on a canvas that convert rectangles and points between an element's own
 * coordinates and the canvas control's client coordinates. The element-to-client matrix chains
 * three transforms in order: element to page, then the selected page's transform, then the canvas
 * transform. The client-to-element matrix is the inverse of that chain. Each geometry kind comes
 * in a Try form that returns false when the matrix cannot be built, a form that throws on the same
 * failure, and for single values a form that returns a transformed copy.
 */
using System;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui.Forms;

#nullable enable

namespace Privivan.Diagram
{
	public static class CanvasUtility
	{
		/// <summary>
		/// Fails when the canvas has no selected page or the element cannot give a transform to
		/// that page. On failure the out matrix is reset to default so callers never get a partly
		/// built matrix.
		/// </summary>
		public static bool TryGetElementToClientTransform(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, out Matrix2D mxOutTransform)
		{
			CanvasPage? objPage = objCanvas.SelectedPage;
			if (objPage == null || objElement.TryGetElementToParentTransform(objPage, intOptions, out mxOutTransform) == false)
			{
				mxOutTransform = default;
				return false;
			}

			// The page transform is appended after the element-to-page transform, and the canvas
			// transform after that, so a point moves from element to page to client in that order.
			// The DPI provider may be null and is passed through to both transforms.
			Matrix2D mxPage = objPage.GetTransform(objDpiProvider);
			mxOutTransform.MultiplyAppend(ref mxPage);

			Matrix2D mxCanvas = objCanvas.GetTransform(objDpiProvider);
			mxOutTransform.MultiplyAppend(ref mxCanvas);

			return true;
		}

		/// <summary>
		/// Transforms the rectangle in place. When no matrix can be built, the rectangle is left
		/// unchanged and false is returned.
		/// </summary>
		public static bool TryElementToClientTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref RectangleF rcInOutRectangle)
		{
			if (objCanvas.TryGetElementToClientTransform(objElement, objDpiProvider, intOptions, out Matrix2D mxTransform) == false)
			{
				return false;
			}

			mxTransform.TransformRectangleF(ref rcInOutRectangle);
			return true;
		}

		/// <summary>
		/// Throwing form for callers that treat a missing page or an unreachable element as an
		/// error; it raises ApplicationException.
		/// </summary>
		public static void ElementToClientTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref RectangleF rcInOutRectangle)
		{
			if (TryElementToClientTransformRectangleF(objCanvas, objElement, objDpiProvider, intOptions, ref rcInOutRectangle) == false)
			{
				throw new ApplicationException("Unable to transform retctangle!");
			}
		}

		/// <summary>
		/// The rectangle is taken by value, so the caller's copy is not touched and the transformed
		/// copy is returned.
		/// </summary>
		public static RectangleF ElementToClientTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, RectangleF rcRectangle)
		{
			objCanvas.ElementToClientTransformRectangleF(objElement, objDpiProvider, intOptions, ref rcRectangle);
			return rcRectangle;
		}

		public static bool TryElementToClientTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{
			if (objCanvas.TryGetElementToClientTransform(objElement, objDpiProvider, intOptions, out Matrix2D mxTransform) == false)
			{
				return false;
			}

			mxTransform.TransformPointF(ref pntInOutLocation);
			return true;
		}

		public static void ElementToClientTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{
			if (TryElementToClientTransformPointF(objCanvas, objElement, objDpiProvider, intOptions, ref pntInOutLocation) == false)
			{
				throw new ApplicationException("Unable to transform point!");
			}
		}

		public static PointF ElementToClientTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, PointF pntLocation)
		{
			objCanvas.ElementToClientTransformPointF(objElement, objDpiProvider, intOptions, ref pntLocation);
			return pntLocation;
		}

		/// <summary>
		/// An empty array succeeds without building a transform, so this returns true even when no
		/// page is selected.
		/// </summary>
		public static bool TryElementToClientTransformPointsF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, PointF[] arrPoints)
		{
			if (arrPoints.Length > 0)
			{
				if (objCanvas.TryGetElementToClientTransform(objElement, objDpiProvider, intOptions, out Matrix2D mxTransform) == false)
				{
					return false;
				}

				mxTransform.TransformPointsF(arrPoints);
			}

			return true;
		}

		/// <summary>
		/// Because of the empty check, an empty array never throws, which matches the Try form's
		/// success on empty input.
		/// </summary>
		public static void ElementToClientTransformPointsF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, PointF[] arrPoints)
		{
			if (arrPoints.Length > 0)
			{
				if (TryElementToClientTransformPointsF(objCanvas, objElement, objDpiProvider, intOptions, arrPoints) == false)
				{
					throw new ApplicationException("Unable to transform point!");
				}
			}
		}

		/// <summary>
		/// Builds the element-to-client matrix and inverts it, so client coordinates such as mouse
		/// or clip positions map back into element units.
		/// </summary>
		public static bool TryGetClientToElementTransform(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, out Matrix2D mxOutTransform)
		{
			if (TryGetElementToClientTransform(objCanvas, objElement, objDpiProvider, intOptions, out mxOutTransform) == false)
			{
				mxOutTransform = default;
				return false;
			}

			mxOutTransform.Invert();
			return true;
		}

		public static bool TryClientToElementTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref RectangleF rcInOutRectangle)
		{
			if (objCanvas.TryGetClientToElementTransform(objElement, objDpiProvider, intOptions, out Matrix2D mxTransform) == false)
			{
				return false;
			}

			mxTransform.TransformRectangleF(ref rcInOutRectangle);
			return true;
		}

		/// <summary>
		/// The input is copied into the out rectangle before it is transformed, so the readonly
		/// input stays as it was. On failure the out value equals the untransformed input.
		/// </summary>
		public static bool TryClientToElementTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, in RectangleF rcInRectangle, out RectangleF rcOutRectangle)
		{
			rcOutRectangle = rcInRectangle;
			return objCanvas.TryClientToElementTransformRectangleF(objElement, objDpiProvider, intOptions, ref rcOutRectangle);
		}

		public static void ClientToElementTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref RectangleF rcInOutRectangle)
		{
			if (objCanvas.TryClientToElementTransformRectangleF(objElement, objDpiProvider, intOptions, ref rcInOutRectangle) == false)
			{
				throw new ApplicationException("Unable to transform retctangle!");
			}
		}

		/// <summary>
		/// By-value form: the caller's rectangle is untouched and the mapped copy is returned, or
		/// ApplicationException is thrown.
		/// </summary>
		public static RectangleF ClientToElementTransformRectangleF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, RectangleF rcRectangle)
		{
			objCanvas.ClientToElementTransformRectangleF(objElement, objDpiProvider, intOptions, ref rcRectangle);
			return rcRectangle;
		}

		public static bool TryClientToElementTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{
			if (objCanvas.TryGetClientToElementTransform(objElement, objDpiProvider, intOptions, out Matrix2D mxTransform) == false)
			{
				return false;
			}

			mxTransform.TransformPointF(ref pntInOutLocation);
			return true;
		}

		public static void ClientToElementTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, ref PointF pntInOutLocation)
		{
			if (objCanvas.TryClientToElementTransformPointF(objElement, objDpiProvider, intOptions, ref pntInOutLocation) == false)
			{
				throw new ApplicationException("Unable to transform retctangle!");
			}
		}

		/// <summary>
		/// By-value form of the client-to-element point mapping; it throws when no transform can be
		/// built.
		/// </summary>
		public static PointF ClientToElementTransformPointF(this ICanvas objCanvas, ICanvasElement objElement, IDpiProvider? objDpiProvider, ETransformOptions intOptions, PointF pntLocation)
		{
			objCanvas.ClientToElementTransformPointF(objElement, objDpiProvider, intOptions, ref pntLocation);
			return pntLocation;
		}
	}
}
