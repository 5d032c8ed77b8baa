/*
 * Decides whether image-editing commands apply to a selection of shapes, and runs those commands.
 * Each command has a Can* check and an action. The action repeats the check itself, so it does
 * nothing when the check fails. The checks share two rules. One rule requires exactly one image in
 * the selection; the other requires every selected shape to be an image, with at least a minimum
 * count. Under both rules a crop shape or an image already being edited disqualifies the whole
 * selection. The Begin* actions hand the single image to its own interactive editor. The Reset*
 * actions restore picture-format values to their defaults for every selected image, inside one UI
 * transaction that is committed only after the loop finishes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Privivan.ComponentModel;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
    public static class ImageShapeUtility
    {
        #region Set Transparent Color

        /// <summary>
        /// Reuses the multi-image rule with a minimum of one. One non-image shape in the selection
        /// disables the command, even when images are also selected.
        /// </summary>
        public static bool CanSetTransparentColor<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditMultipleImages(objShapes, 1);
        }
        public static bool CanResetSetTransparentColor<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditMultipleImages(objShapes, 1);
        }

        /// <summary>
        /// Turns the transparent color key off and restores the default key color on each selected
        /// image that has a format. Images without a format are skipped silently.
        /// </summary>
        public static void ResetSetTransparentColor<TShape>(ShapePageView objPageView, IList<TShape> objShapes) where TShape : class, IShape
        {
            if ((objShapes.Count > 0) && CanResetSetTransparentColor(objShapes))
            {
                using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(objPageView).CreateTransaction("Reset SetTransparentColor"))
                {
                    for (int i = 0; i < objShapes.Count; i++)
                    {
                        if (objShapes[i] is ImageShape objImageShape && objImageShape.HasFormat)
                        {
                            // Values are written through the component-model descriptors, looked
                            // up by property name. If a property is renamed, the indexer returns
                            // null and the SetValue call that follows throws a
                            // NullReferenceException.
                            PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objImageShape.Format);
                            // A value is written only when it differs from its default. A format
                            // that is already at its defaults gets no property writes inside the
                            // transaction.
                            if (objImageShape.Format.UseTransparentColor)
                            {
                                objProperties["UseTransparentColor"].SetValue(objImageShape.Format, false);
                            }
                            if (objImageShape.Format.TransparentColor != PictureFormat.DefaultTransparentColor)
                            {
                                objProperties["TransparentColor"].SetValue(objImageShape.Format, PictureFormat.DefaultTransparentColor);
                            }
                        }
                    }
                    // Commit runs only after every shape has been processed. An exception partway
                    // through leaves the transaction to be disposed without a commit.
                    objTransaction.Commit();
                }
            }
        }
        #endregion Set Transparent Color

        #region Enhance

        /// <summary>
        /// Interactive correction needs exactly one image. Other non-image shapes may also be
        /// selected.
        /// </summary>
        public static bool CanCorrectImage<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditSingleImage(objShapes);
        }

        public static void BeginImageCorrections<TShape>(ShapePageView objPageView, IList<TShape> objShapes) where TShape : class, IShape
        {
            // The check has already proved that the list holds exactly one ImageShape, so the
            // typed lookup finds that image and the editor opens on it.
            if ((objShapes.Count > 0) && CanCorrectImage(objShapes) && ListUtility.TryGetItemByType<TShape, ImageShape>(objShapes, out ImageShape objImageShape))
            {
                objImageShape.BeginImageCorrections(objPageView);
            }
        }
        public static bool CanResetImageCorrections<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditMultipleImages(objShapes, 1);
        }

        /// <summary>
        /// Resets all nine colour adjustments that feed the format's colour matrix. Saturation
        /// returns to 1, not 0, because 1 is its neutral value.
        /// </summary>
        public static void ResetImageCorrections<TShape>(ShapePageView objPageView, IList<TShape> objShapes) where TShape : class, IShape
        {
            if ((objShapes.Count > 0) && CanResetImageCorrections(objShapes))
            {
                using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(objPageView).CreateTransaction("Reset Enhance"))
                {
                    for (int i = 0; i < objShapes.Count; i++)
                    {
                        if (objShapes[i] is ImageShape objImageShape && objImageShape.HasFormat)
                        {
                            PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objImageShape.Format);
                            if (objImageShape.Format.Brightness != PictureFormat.DefaultBrightness)
                            {
                                objProperties["Brightness"].SetValue(objImageShape.Format, PictureFormat.DefaultBrightness);
                            }
                            if (objImageShape.Format.Contrast != PictureFormat.DefaultContrastPercent)
                            {
                                objProperties["Contrast"].SetValue(objImageShape.Format, PictureFormat.DefaultContrastPercent);
                            }
                            if (objImageShape.Format.Hue != PictureFormat.DefaultHue)
                            {
                                objProperties["Hue"].SetValue(objImageShape.Format, PictureFormat.DefaultHue);
                            }
                            if (objImageShape.Format.Saturation != PictureFormat.DefaultSaturation)
                            {
                                objProperties["Saturation"].SetValue(objImageShape.Format, PictureFormat.DefaultSaturation);
                            }
                            if (objImageShape.Format.Temperature != PictureFormat.DefaultTemperature)
                            {
                                objProperties["Temperature"].SetValue(objImageShape.Format, PictureFormat.DefaultTemperature);
                            }
                            if (objImageShape.Format.Sepia != PictureFormat.DefaultSepia)
                            {
                                objProperties["Sepia"].SetValue(objImageShape.Format, PictureFormat.DefaultSepia);
                            }
                            if (objImageShape.Format.Negative != PictureFormat.DefaultNegative)
                            {
                                objProperties["Negative"].SetValue(objImageShape.Format, PictureFormat.DefaultNegative);
                            }
                            if (objImageShape.Format.GrayScale != PictureFormat.DefaultGrayScale)
                            {
                                objProperties["GrayScale"].SetValue(objImageShape.Format, PictureFormat.DefaultGrayScale);
                            }
                            if (objImageShape.Format.Transparency != PictureFormat.DefaultTransparency)
                            {
                                objProperties["Transparency"].SetValue(objImageShape.Format, PictureFormat.DefaultTransparency);
                            }
                        }
                    }
                    objTransaction.Commit();
                }
            }
        }
        #endregion Enhance

        #region Crop

        public static bool CanCrop<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditSingleImage(objShapes);
        }

        public static void BeginCrop<TShape>(ShapePageView objPageView, IList<TShape> objShapes) where TShape : class, IShape
        {
            if ((objShapes.Count > 0) && CanCrop(objShapes) && ListUtility.TryGetItemByType<TShape, ImageShape>(objShapes, out ImageShape objImageShape))
            {
                objImageShape.BeginCrop(objPageView);
            }
        }
        public static bool CanResetCrop<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            return CanEditMultipleImages(objShapes, 1);
        }

        /// <summary>
        /// Undoes a crop. The crop transform's bounds size is copied back onto the shape, keeping
        /// the shape's current location, and then the transform is cleared.
        /// </summary>
        public static void ResetCrop<TShape>(ShapePageView objPageView, IList<TShape> objShapes) where TShape : class, IShape
        {
            if ((objShapes.Count > 0) && CanResetCrop(objShapes))
            {
                using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(objPageView).CreateTransaction("Reset Crop"))
                {
                    for (int i = 0; i < objShapes.Count; i++)
                    {
                        ImageShape objImageShape = objShapes[i] as ImageShape;
                        if ((objImageShape != null) && objImageShape.HasFormat)
                        {
                            ElementTransform2D objTransform = objImageShape.Format.Transform;
                            if (objTransform != null)
                            {
                                // Example: the shape's normalized bounds are (10, 20, 50, 40) and
                                // the transform's normalized bounds are (0, 0, 200, 100). The
                                // shape's new bounds become (10, 20, 200, 100).
                                RectangleF objBounds = objTransform.NormalizedBounds;
                                RectangleF objOriginBounds = objImageShape.NormalizedBounds;
                                // If the transform's size has zero or negative width or height,
                                // the shape's bounds are left alone and only the transform is
                                // cleared.
                                if (objBounds.Width > 0 && objBounds.Height > 0)
                                {
                                    PropertyDescriptorUtility.SetPropertyValue(objImageShape, "Bounds", new RectangleF(objOriginBounds.Location, objBounds.Size));
                                }
                                // The transform is cleared whenever one exists, even when the
                                // bounds were not restored. Afterwards HasTransform on the format
                                // reports false.
                                PropertyDescriptorUtility.SetPropertyValue<ElementTransform2D>(objImageShape.Format, "Transform", null);
                            }
                        }
                    }
                    objTransaction.Commit();
                }
            }
        }
        #endregion Crop

        #region Helper Methods
        /// <summary>
        /// Returns true only when exactly one ImageShape appears. Non-image items are ignored.
        /// Examples: [rectangle, image] gives true, [image, image] gives false, and an empty list
        /// gives false. An image that is a crop shape or is being edited makes the result false at
        /// once.
        /// </summary>
        public static bool CanEditSingleImage<TShape>(IList<TShape> objShapes) where TShape : IShape
        {
            if (objShapes.Count > 0)
            {
                int intCount = 0;
                for (int i = 0; i < objShapes.Count; i++)
                {
                    if (objShapes[i] is ImageShape objImageShape)
                    {
                        if (objImageShape is CropImageShape)
                            return false;
                        if (objImageShape.IsEditing)
                            return false;

                        intCount++;
                        // Returns as soon as a second image is found, so items after it are never
                        // checked.
                        if (intCount > 1)
                            return false;
                    }
                }
                return (intCount == 1);
            }
            return false;
        }

        /// <summary>
        /// Unlike the single-image rule, any non-image item makes the result false. Example: with a
        /// minimum of 1, [image, image] gives true and [image, rectangle] gives false. An empty
        /// list is false for every minimum, including 0.
        /// </summary>
        public static bool CanEditMultipleImages<TShape>(IList<TShape> objShapes, int intMinimum) where TShape : IShape
        {
            if (objShapes.Count > 0)
            {
                int intCount = 0;
                for (int i = 0; i < objShapes.Count; i++)
                {
                    if (objShapes[i] is ImageShape objImageShape)
                    {
                        if (objImageShape is CropImageShape)
                            return false;
                        if (objImageShape.IsEditing)
                            return false;

                        intCount++;
                    }
                    else
                    {
                        // One non-image shape disqualifies the whole selection, however many
                        // images it also contains.
                        return false;
                    }
                }
                return (intCount >= intMinimum);
            }
            return false;
        }

        #endregion Helper Methods
    }
}
