/*
 * Exposes custom cursors as static properties. Each is loaded from resources on first read through
 * UIResourceManager.GetCursor, with typeof(CursorUtility) and a resource name, then cached in its
 * own static field. Later reads return that same Cursor object, so callers share it, and disposing
 * it would affect every later read. A null result is not kept as loaded, so the next read asks for
 * the resource again.
 */
using System.Windows.Forms;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
    public static class CursorUtility
    {
        /// <summary>
        /// One cache field per property; each stays null until its property is first read.
        /// </summary>
        private static Cursor s_objRotateCursor;
        private static Cursor s_objRotatingCursor;
        private static Cursor s_objMoveCursor;
        private static Cursor s_objMovePointerCursor;
        private static Cursor s_objZoomInCursor;
        private static Cursor s_objZoomOutCursor;
        private static Cursor s_objCropTopLeft;
        private static Cursor s_objCropTopCenter;
        private static Cursor s_objCropTopRight;
        private static Cursor s_objCropMiddleLeft;
        private static Cursor s_objCropMiddleRight;
        private static Cursor s_objCropBottomLeft;
        private static Cursor s_objCropBottomCenter;
        private static Cursor s_objCropBottomRight;
        private static Cursor s_objBlackSmallSizeNWSE;
        private static Cursor s_objBlackSmallSizeNESW;
        private static Cursor s_objBlackSmallSizeNS;
        private static Cursor s_objBlackSmallSizeWE;
        private static Cursor s_objPipette;

        /// <summary>
        /// For Rotate, Rotating, Move, MovePointer, ZoomIn, ZoomOut and Pipette, the resource name
        /// equals the property name.
        /// </summary>
        public static Cursor Rotate
        {
            get
            {
                if (s_objRotateCursor == null)
                    s_objRotateCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "Rotate");
                return s_objRotateCursor;
            }
        }

        /// <summary>
        /// A separate resource and cache field from Rotate, so switching between the two cursors
        /// never reloads either one.
        /// </summary>
        public static Cursor Rotating
        {
            get
            {
                if (s_objRotatingCursor == null)
                    s_objRotatingCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "Rotating");
                return s_objRotatingCursor;
            }
        }

        public static Cursor Move
        {
            get
            {
                if (s_objMoveCursor == null)
                    s_objMoveCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "Move");
                return s_objMoveCursor;
            }
        }

        /// <summary>
        /// Loads its own resource, independent of Move; each has its own cache field.
        /// </summary>
        public static Cursor MovePointer
        {
            get
            {
                if (s_objMovePointerCursor == null)
                    s_objMovePointerCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "MovePointer");
                return s_objMovePointerCursor;
            }
        }

        public static Cursor ZoomIn
        {
            get
            {
                if (s_objZoomInCursor == null)
                    s_objZoomInCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "ZoomIn");
                return s_objZoomInCursor;
            }
        }

        /// <summary>
        /// Paired with ZoomIn, but cached separately, so reading one does not load the other.
        /// </summary>
        public static Cursor ZoomOut
        {
            get
            {
                if (s_objZoomOutCursor == null)
                    s_objZoomOutCursor = UIResourceManager.GetCursor(typeof(CursorUtility), "ZoomOut");
                return s_objZoomOutCursor;
            }
        }

        /// <summary>
        /// Crop cursors load resources named Crop_ plus the position, which differ from the
        /// property names. Renaming a property therefore does not change the resource it loads, and
        /// renaming a resource needs the string here changed too.
        /// </summary>
        public static Cursor CropTopLeft
        {
            get
            {
                if (s_objCropTopLeft == null)
                    s_objCropTopLeft = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_TopLeft");
                return s_objCropTopLeft;
            }
        }

        public static Cursor CropTopCenter
        {
            get
            {
                if (s_objCropTopCenter == null)
                    s_objCropTopCenter = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_TopCenter");
                return s_objCropTopCenter;
            }
        }

        public static Cursor CropTopRight
        {
            get
            {
                if (s_objCropTopRight == null)
                    s_objCropTopRight = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_TopRight");
                return s_objCropTopRight;
            }
        }

        /// <summary>
        /// Middle positions exist only for the left and right sides; the top and bottom edges use
        /// the Center positions instead.
        /// </summary>
        public static Cursor CropMiddleLeft
        {
            get
            {
                if (s_objCropMiddleLeft == null)
                    s_objCropMiddleLeft = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_MiddleLeft");
                return s_objCropMiddleLeft;
            }
        }

        public static Cursor CropMiddleRight
        {
            get
            {
                if (s_objCropMiddleRight == null)
                    s_objCropMiddleRight = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_MiddleRight");
                return s_objCropMiddleRight;
            }
        }

        public static Cursor CropBottomLeft
        {
            get
            {
                if (s_objCropBottomLeft == null)
                    s_objCropBottomLeft = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_BottomLeft");
                return s_objCropBottomLeft;
            }
        }

        public static Cursor CropBottomCenter
        {
            get
            {
                if (s_objCropBottomCenter == null)
                    s_objCropBottomCenter = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_BottomCenter");
                return s_objCropBottomCenter;
            }
        }

        public static Cursor CropBottomRight
        {
            get
            {
                if (s_objCropBottomRight == null)
                    s_objCropBottomRight = UIResourceManager.GetCursor(typeof(CursorUtility), "Crop_BottomRight");
                return s_objCropBottomRight;
            }
        }

        /// <summary>
        /// The resource names here carry the Black_Small_ prefix with underscores, again differing
        /// from the property names.
        /// </summary>
        public static Cursor BlackSmallSizeNWSE
        {
            get
            {
                if (s_objBlackSmallSizeNWSE == null)
                    s_objBlackSmallSizeNWSE = UIResourceManager.GetCursor(typeof(CursorUtility), "Black_Small_SizeNWSE");
                return s_objBlackSmallSizeNWSE;
            }
        }

        public static Cursor BlackSmallSizeNESW
        {
            get
            {
                if (s_objBlackSmallSizeNESW == null)
                    s_objBlackSmallSizeNESW = UIResourceManager.GetCursor(typeof(CursorUtility), "Black_Small_SizeNESW");
                return s_objBlackSmallSizeNESW;
            }
        }

        /// <summary>
        /// Same lazy load-and-cache pattern as the diagonal cursors above, with its own field.
        /// </summary>
        public static Cursor BlackSmallSizeNS
        {
            get
            {
                if (s_objBlackSmallSizeNS == null)
                    s_objBlackSmallSizeNS = UIResourceManager.GetCursor(typeof(CursorUtility), "Black_Small_SizeNS");
                return s_objBlackSmallSizeNS;
            }
        }

        public static Cursor BlackSmallSizeWE
        {
            get
            {
                if (s_objBlackSmallSizeWE == null)
                    s_objBlackSmallSizeWE = UIResourceManager.GetCursor(typeof(CursorUtility), "Black_Small_SizeWE");
                return s_objBlackSmallSizeWE;
            }
        }

        /// <summary>
        /// Follows the plain pattern: the resource name equals the property name, and the first
        /// successful load is kept for every later read.
        /// </summary>
        public static Cursor Pipette
        {
            get
            {
                if (s_objPipette == null)
                    s_objPipette = UIResourceManager.GetCursor(typeof(CursorUtility), "Pipette");
                return s_objPipette;
            }
        }
    }
}
