#region Using directives

using System;
using System.Drawing;

using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Ui;

#endregion

namespace Privivan.Diagram
{
    /// <summary>
    ///  Provides extension methods for <see cref="ICanvasElement"/> elements.
    /// </summary>
    /// <seealso cref="ICanvasElement"/>
    /// <seealso cref="CanvasPage"/>
    public static class CanvasElementUtility
    {
        /// <summary>
        ///  Gets the client transform of the element. If the element does not support a client transform, the method returns <b>false</b>.
        /// </summary>
        /// <param name="mxOutTransform">A <see cref="Matrix2D"/> that will be set to the client transform of the element.</param>
        /// <seealso cref="ICanvasElement.SupportsClientTransform"/>
        /// <seealso cref="ICanvasElement.GetClientTransform()"/>
        /// <returns><b>true</b> if the transform is available; otherwise <b>false</b>.</returns>
        /// <seealso cref="ICanvasElement.SupportsClientTransform"/>
        public static Boolean TryGetElementClientToElementTransform(this ICanvasElement objElement, out Matrix2D mxOutTransform)
        {
            if (objElement.SupportsClientTransform)
            {
                mxOutTransform = objElement.GetClientTransform();
                return (true);
            }
            mxOutTransform = new Matrix2D();
            return (false);
        }

        /// <summary>
        /// Returns the inverse of the client transform, mapping element coordinates into the
        /// element's client space. On false the output is reset to a fresh matrix, so callers must
        /// check the result.
        /// </summary>
        public static Boolean TryGetElementToElementClientTransform(this ICanvasElement objElement, out Matrix2D mxOutTransform)
        {
            // The out value is the forward client transform here and is inverted in place only
            // when it exists.
            if (TryGetElementClientToElementTransform(objElement, out mxOutTransform))
            {
                mxOutTransform.Invert();
                return (true);
            }
            mxOutTransform = new Matrix2D();
            return (false);
        }

        /// <summary>
        ///  Converts the value of the given x- and y-position from the specified element coordinate space into the specified parent coordinate space.
        /// </summary>
        public static Boolean ElementToParent(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, ref PointF pntInOutLocation)
        {
            Matrix2D mxTransform;
            if (TryGetElementToParentTransform(objElement, objParent, intOptions, out mxTransform))
            {
                mxTransform.TransformPointF(ref pntInOutLocation);
                return (true);
            }
            return (false);
        }

        /// <summary>
        ///  Converts the value of the given x- and y-position from the specified element coordinate space into the specified parent coordinate space.
        /// </summary>
        public static PointF ElementToParent(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, PointF pntLocation)
        {
            objElement.ElementToParent(objParent, intOptions, ref pntLocation);
            return (pntLocation);
        }

        /// <summary>
        /// Leaves the point unchanged and returns false when the element has no client transform.
        /// </summary>
        public static Boolean ElementToElementClient(this ICanvasElement objElement, ref PointF pntInOutLocation)
        {
            Matrix2D mxTransform;
            if (TryGetElementToElementClientTransform(objElement, out mxTransform))
            {
                mxTransform.TransformPointF(ref pntInOutLocation);
                return (true);
            }
            return (false);
        }

        public static PointF ElementToElementClient(this ICanvasElement objElement, PointF pntLocation)
        {
            objElement.ElementToElementClient(ref pntLocation);
            return (pntLocation);
        }

        /// <summary>
        ///  Converts the specified parent rectangle from parent coordinates to element local coordinates.
        /// </summary>
        public static Boolean ParentToElement(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, ref RectangleF rcRectangle)
        {
            Matrix2D mxTransform;
            if (TryGetParentToElementTransform(objElement, objParent, intOptions, out mxTransform))
            {
                mxTransform.TransformRectangleF(ref rcRectangle);
                return (true);
            }
            return (false);
        }

        /// <summary>
        ///  Converts the specified parent rectangle from parent coordinates to element local coordinates.
        /// </summary>
        public static RectangleF ParentToElement(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, RectangleF rcRectangle)
        {
            objElement.ParentToElement(objParent, intOptions, ref rcRectangle);
            return (rcRectangle);
        }

        /// <summary>
        /// The true argument is passed on to the ancestor search, so the element itself may count
        /// as the page.
        /// </summary>
        public static Boolean TryGetPage<TPage>(this IUIElement objElement, out TPage objOutPage)
            where TPage : CanvasPage
        {
            return (objElement.TryGetAncestorOfType<TPage>(true, out objOutPage));
        }

        public static TPage GetPage<TPage>(this IUIElement objElement)
            where TPage : CanvasPage
        {
            return (objElement.GetAncestorOfType<TPage>(true));
        }

        public static T GetDocument<T>(this IUIElement objElement)
            where T : CanvasDocument
        {
            return (objElement.GetAncestorOfType<T>(true));
        }

        /// <summary>
        /// Inverts the element-to-parent transform, so it fails under exactly the same conditions,
        /// such as an unreachable parent or suspended layout.
        /// </summary>
        public static Boolean TryGetParentToElementTransform(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, out Matrix2D mxOutTransform)
        {
            if (TryGetElementToParentTransform(objElement, objParent, intOptions, out mxOutTransform))
            {
                mxOutTransform.Invert();
                return (true);
            }
            mxOutTransform = new Matrix2D();
            return (false);
        }

        /// <summary>
        /// Throws NotSupportedException when no transform can be built. Use the Try variant where a
        /// failure is expected.
        /// </summary>
        public static Matrix2D GetParentToElementTransform(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions)
        {
            Matrix2D mxTransform;
            if (objElement.TryGetParentToElementTransform(objParent, intOptions, out mxTransform) == false)
            {
                throw (new NotSupportedException());
            }
            return (mxTransform);
        }

        /// <summary>
        ///  Notifies a canvas element of changes.
        /// </summary>
        public static void ElementChanging(this ICanvasElement objElement, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
        {
            objElement.ElementChanging(new CanvasElementChangingEventArgs(intOptions, intChangeType));
        }

        /// <summary>
        ///  Notifies a canvas element of changes.
        /// </summary>
        public static void ElementChanged(this ICanvasElement objElement, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
        {
            objElement.ElementChanged(new CanvasElementChangedEventArgs(intOptions, intChangeType));
        }

        /// <summary>
        ///  Notifies a canvas element it's looks has changed (an invalidate).
        /// </summary>
        public static void Invalidate(this ICanvasElement objElement)
        {
            objElement.ElementChanged(new CanvasElementChangedEventArgs(ECanvasElementChangeOptions.UpdateView, ECanvasElementChangeType.Apperance));
        }

        /// <summary>
        ///  Notifies a canvas element it's looks has changed (an invalidate).
        /// </summary>
        /// <param name="rcInvalidate">A logical rectangle that needs to be invalidated in logical unit coordinates.
        ///  If this rectangle is omitted (or null), the whole canvas element will be redrawn.</param>
        public static void Invalidate(this ICanvasElement objElement, RectangleF? rcInvalidate = null)
        {
            // A supplied rectangle with zero or negative width or height is dropped silently and
            // raises no change. Only a null rectangle invalidates the whole element.
            if ((rcInvalidate.HasValue == false) || ((rcInvalidate.Value.Width > 0.0F) && (rcInvalidate.Value.Height > 0.0F)))
            {
                objElement.ElementChanged(new CanvasElementChangedEventArgs(ECanvasElementChangeOptions.UpdateView, ECanvasElementChangeType.Apperance, rcInvalidate));
            }
        }

        /// <summary>
        ///  Converts the specified element rectangle from element coordinates to parent local coordinates.
        /// </summary>
        public static Boolean ElementToParent(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, ref RectangleF rcRectangle)
        {
            Matrix2D mxTransform;
            if (TryGetElementToParentTransform(objElement, objParent, intOptions, out mxTransform))
            {
                mxTransform.TransformRectangleF(ref rcRectangle);
                return (true);
            }
            return (false);
        }

        /// <summary>
        ///  Converts the specified element rectangle from element coordinates to parent local coordinates.
        /// </summary>
        public static RectangleF ElementToParent(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, RectangleF rcRectangle)
        {
            objElement.ElementToParent(objParent, intOptions, ref rcRectangle);
            return (rcRectangle);
        }

        /// <summary>
        /// Walks up the Parent chain from the element to objParent, appending each element's own
        /// transform and then each intermediate parent's client transform. It returns false when
        /// objParent is not an ancestor, and also when layout is suspended and CheckLayoutSuspended
        /// is set.
        /// </summary>
        public static Boolean TryGetElementToParentTransform(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, out Matrix2D mxOutTransform)
        {
            mxOutTransform = Matrix2D.Identity;
            // When the element is its own parent, only the ElementClient-only case yields a
            // non-identity result. Every other flag combination returns identity.
            if (ReferenceEquals(objElement, objParent) == true)
            {
                switch (intOptions & (ETransformOptions.ElementClient | ETransformOptions.ParentClient))
                {
                    case ETransformOptions.ElementClient | ETransformOptions.ParentClient:
                        return (true);

                    case ETransformOptions.None:
                        return (true);

                    case ETransformOptions.ElementClient:
                        AppendElementClientTransformInternal(ref mxOutTransform, objElement);
                        return (true);
                }
                return (true);
            }

            // The element's client transform is appended first, so points are read as client
            // coordinates of the element.
            if ((intOptions & ETransformOptions.ElementClient) == ETransformOptions.ElementClient)
            {
                AppendElementClientTransformInternal(ref mxOutTransform, objElement);
            }

            // This branch checks IsLayoutSuspended on each element before using its transform,
            // including the starting element. It stops at objParent without checking objParent
            // itself.
            if ((intOptions & ETransformOptions.CheckLayoutSuspended) == ETransformOptions.CheckLayoutSuspended)
            {
                while (objElement != null)
                {
                    if (objElement.IsLayoutSuspended == true)
                    {
                        return (false);
                    }

                    //  The ordering of these 2 transformations matters a lot in OpenGL and other 3D-rendering scenarios!
                    //  Do not change unless you know what you're doing!
                    if (objElement.SupportsTransform == true)
                    {
                        Matrix2D objOffset = objElement.GetTransform();

                        mxOutTransform.MultiplyAppend(ref objOffset);
                    }

                    ICanvasElement objParentElement = objElement.Parent;
                    // The client transform of objParent is not appended inside the loop. It is
                    // handled once after the loop, depending on ParentClient.
                    if (ReferenceEquals(objParent, objParentElement) == false)
                    {
                        AppendElementClientTransformInternal(ref mxOutTransform, objParentElement);
                    }

                    objElement = objElement.Parent;
                    if (objElement == null)
                    {
                        break;
                    }
                    if (ReferenceEquals(objElement, objParent) == true)
                    {
                        break;
                    }
                }
            }
            else
            {
                // A null objParent is never matched here, so the loop runs to the root and the
                // method then returns false.
                while ((objElement != null) && (ReferenceEquals(objElement, objParent) == false))
                {
                    //  The ordering of these 2 transformations matters a lot in OpenGL and other 3D-rendering scenarios!
                    //  Do not change unless you know what you're doing!
                    if (objElement.SupportsTransform == true)
                    {
                        Matrix2D objOffset = objElement.GetTransform();

                        mxOutTransform.MultiplyAppend(ref objOffset);
                    }

                    ICanvasElement objParentElement = objElement.Parent;
                    if (ReferenceEquals(objParent, objParentElement) == false)
                    {
                        AppendElementClientTransformInternal(ref mxOutTransform, objParentElement);
                    }

                    objElement = objElement.Parent;
                }
            }

            // Running off the root means objParent was not an ancestor of the element.
            if (objElement == null)
            {
                return (false);
            }

            if (ReferenceEquals(objElement, objParent) == false)
            {
                return (false);
            }

            // ParentClient unset appends the parent's client transform, which is inverted relative
            // to the flag name. Keep this mapping in sync with callers.
            if ((objParent != null) && ((intOptions & ETransformOptions.ParentClient) != ETransformOptions.ParentClient))
            {
                AppendElementClientTransformInternal(ref mxOutTransform, objParent);
            }
            return (true);
        }

        /// <summary>
        /// Gets the transform from the coordinates of objFrom to the coordinates of objTo, both
        /// taken as intFromOptions and intToOptions say, through their common ancestor
        /// objAncestor. It returns false when either element is not below objAncestor or the
        /// transform of objTo cannot be inverted.
        /// </summary>
        public static Boolean TryGetElementToElementTransform(this ICanvasElement objAncestor, ICanvasElement objFrom, ETransformOptions intFromOptions, ICanvasElement objTo, ETransformOptions intToOptions, out Matrix2D mxOutTransform)
        {
            Matrix2D mxTo;
            if (objFrom.TryGetElementToParentTransform(objAncestor, intFromOptions, out mxOutTransform) == true &&
                objTo.TryGetElementToParentTransform(objAncestor, intToOptions, out mxTo) == true &&
                mxTo.IsInvertible == true)
            {
                // From-element to ancestor, then ancestor back to the to-element.
                mxTo.Invert();
                mxOutTransform.MultiplyAppend(mxTo);
                return (true);
            }

            mxOutTransform = Matrix2D.Identity;
            return (false);
        }

        /// <summary>
        /// Does nothing when the element does not support a client transform, so such elements act
        /// as identity.
        /// </summary>
        private static void AppendElementClientTransformInternal(ref Matrix2D mxOutTransform, ICanvasElement objElement)
        {
            if ((objElement != null) && (objElement.SupportsClientTransform == true))
            {
                Matrix2D objOffset = objElement.GetClientTransform();

                mxOutTransform.MultiplyAppend(ref objOffset);
            }
        }

        /// <summary>
        ///  Returns the transformation matrix that maps the specified coordinate space of one element to the specified coordinate space of of the parent element.
        /// </summary>
        public static Matrix2D GetElementToParentTransform(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions)
        {
            Matrix2D mxTransform;
            if (objElement.TryGetElementToParentTransform(objParent, intOptions, out mxTransform) == false)
            {
                throw (new NotSupportedException());
            }
            return (mxTransform);
        }

        /// <summary>
        ///  Converts the value of the given x- and y-position from the specified parent coordinate space into the specified element coordinate space.
        /// </summary>
        public static Boolean ParentToElement(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, ref PointF pntInOutLocation)
        {
            Matrix2D mxInversedTransform;
            if (objElement.TryGetParentToElementTransform(objParent, intOptions, out mxInversedTransform))
            {
                mxInversedTransform.TransformPointF(ref pntInOutLocation);
                return (true);
            }
            return (false);
        }

        /// <summary>
        ///  Converts the value of the given x- and y-position from the specified parent coordinate space into the specified element coordinate space.
        /// </summary>
        public static PointF ParentToElement(this ICanvasElement objElement, ICanvasElement objParent, ETransformOptions intOptions, PointF pntLocation)
        {
            objElement.ParentToElement(objParent, intOptions, ref pntLocation);
            return (pntLocation);
        }
    }
}
