/*
 * Holds the adjustable rendering settings of one image shape: a crop transform, a colour-key
 * transparency, and nine colour adjustments. Every setter follows the same pattern. It compares
 * the new value with the current one, raises the changing notification, stores the value, drops
 * the cached rendering objects it affects, and then raises a changed notification that invalidates
 * the element. The ImageAttributes property rebuilds its cache lazily. It composes the adjustments
 * into a colour matrix, and it wraps that matrix and the colour key in GDI+ ImageAttributes. When
 * nothing differs from neutral, it returns null. The format owns the cached ImageAttributes and
 * disposes it when a setting invalidates it, when the cache is rebuilt, or when the format is
 * disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
    [UIObjectName(typeof(PictureFormat), "DisplayName", Default = true)]
    [UIObjectName(typeof(PictureFormat), "DisplayNamePlural", Plural = true)]
    public class PictureFormat
        : ShapeStyle
    {
        #region Public Static Members
        /// <summary>
        /// This is static readonly rather than const because Color is a struct, and a C# const
        /// can't hold a struct value.
        /// </summary>
        public static readonly Color DefaultTransparentColor = Color.Transparent;
        #endregion Public Static Members

        #region Constant Variables
        /// <summary>
        /// These defaults are the neutral value of each adjustment. Each one leaves the image
        /// unchanged, which is why the matrix builder skips any adjustment still at its default.
        /// Saturation is the only one whose neutral value is 1.
        /// </summary>
        public const bool DefaultUseTransparentColor = false;
        public const float DefaultBrightness = 0f;
        public const float DefaultContrastPercent = 0f;
        public const float DefaultHue = 0f;
        public const float DefaultSaturation = 1f;
        public const float DefaultTemperature = 0f;
        public const float DefaultNegative = 0f;
        public const float DefaultSepia = 0f;
        public const float DefaultGrayScale = 0f;
        public const float DefaultTransparency = 0f;
        #endregion Constant Variables

        #region Variables
        /// <summary>
        /// A null transform means the image is not cropped. ResetCrop in ImageShapeUtility clears
        /// it by assigning null.
        /// </summary>
        private Drawing.Transform.ElementTransform2D m_objTransform;
        /// <summary>
        /// These initializers match the Default* constants, so a new format starts neutral.
        /// Saturation must start at 1, or a new image would render desaturated.
        /// </summary>
        private Color m_intTransparentColor = DefaultTransparentColor;
        private bool m_bUseTransparentColor;
        private float m_fltBrightness;
        private float m_fltContrast;
        private float m_fltHue;
        private float m_fltSaturation = 1f;
        private float m_fltTemperature;
        private float m_fltNegative;
        private float m_fltSepia;
        private float m_fltGrayScale;
        private float m_fltTransparency;
        /// <summary>
        /// The cached matrix and attributes each have an "updated" flag. The flags start false, so
        /// the first read of ImageAttributes builds both. A null cache with its flag true means the
        /// neutral result was already computed.
        /// </summary>
        private ColorMatrix m_objColorMatrix;
        private bool m_bIsColorMatrixUpdated;
        private ImageAttributes m_objImageAttributes;
        private bool m_bIsImageAttributesUpdated;
        #endregion Variables
        #region Constructors

        public PictureFormat(ImageShape objImageShape)
            : base(objImageShape)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// The constructor passes an ImageShape to the base class. The cast throws
        /// InvalidCastException if the base owner is anything else.
        /// </summary>
        [Browsable(false)]
        public new ImageShape Owner => (ImageShape)base.Owner;

        [Browsable(false)]
        public bool HasTransform => m_objTransform != null;
        [Browsable(false)]
        public Privivan.Drawing.Transform.ElementTransform2D Transform
        {
            get => m_objTransform;
            // The comparison is by reference, so assigning an equal but distinct transform still
            // raises notifications. No image cache is dropped here because the transform does not
            // take part in the colour matrix or the attributes.
            set
            {
                if (!ReferenceEquals(m_objTransform, value))
                {
                    OnPropertyChanging(nameof(Transform), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_objTransform = value;
                    OnPropertyChanged(nameof(Transform), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }

        [Browsable(false)]
        public Color TransparentColor
        {
            get => m_intTransparentColor;
            // Changing the key color rebuilds only the attributes. The cached colour matrix is
            // reused, because the key is applied separately from the matrix.
            set
            {
                if (value != m_intTransparentColor)
                {
                    OnPropertyChanging(nameof(TransparentColor), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_intTransparentColor = value;
                    UpdateImage(EUpdateImageOptions.ImageAttributes);
                    OnPropertyChanged(nameof(TransparentColor), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultUseTransparentColor)]
        [Browsable(false)]
        public bool UseTransparentColor
        {
            get => m_bUseTransparentColor;
            set
            {
                // Switching the colour key on or off changes whether attributes are needed at all.
                // When only this flag is on, the rebuilt attributes carry just the colour key.
                if (value != m_bUseTransparentColor)
                {
                    OnPropertyChanging(nameof(UseTransparentColor), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_bUseTransparentColor = value;
                    UpdateImage(EUpdateImageOptions.ImageAttributes);
                    OnPropertyChanged(nameof(UseTransparentColor), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }

        [DefaultValue(DefaultBrightness)]
        [Browsable(false)]
        public float Brightness
        {
            get => m_fltBrightness;
            set
            {
                // FloatUtility.Equals decides whether a write counts as a change, so a value equal
                // to the current one raises no notifications and keeps the cache. Any real change
                // drops the colour matrix, and the next ImageAttributes read rebuilds the matrix
                // and the attributes.
                if (!FloatUtility.Equals(m_fltBrightness, value))
                {
                    OnPropertyChanging(nameof(Brightness), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltBrightness = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Brightness), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultContrastPercent)]
        [Browsable(false)]
        public float Contrast
        {
            get => m_fltContrast;
            set
            {
                if (!FloatUtility.Equals(m_fltContrast, value))
                {
                    OnPropertyChanging(nameof(Contrast), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltContrast = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Contrast), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultHue)]
        [Browsable(false)]
        public float Hue
        {
            get => m_fltHue;
            set
            {
                if (!FloatUtility.Equals(m_fltHue, value))
                {
                    OnPropertyChanging(nameof(Hue), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltHue = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Hue), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }

        /// <summary>
        /// Saturation is multiplicative: 1 keeps the colours unchanged. Its field and its
        /// DefaultValue are 1 for that reason.
        /// </summary>
        [DefaultValue(DefaultSaturation)]
        [Browsable(false)]
        public float Saturation
        {
            get => m_fltSaturation;
            set
            {
                if (!FloatUtility.Equals(m_fltSaturation, value))
                {
                    OnPropertyChanging(nameof(Saturation), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltSaturation = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Saturation), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultTemperature)]
        [Browsable(false)]
        public float Temperature
        {
            get => m_fltTemperature;
            set
            {
                if (!FloatUtility.Equals(m_fltTemperature, value))
                {
                    OnPropertyChanging(nameof(Temperature), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltTemperature = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Temperature), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }

        [DefaultValue(DefaultNegative)]
        [Browsable(false)]
        public float Negative
        {
            get => m_fltNegative;
            set
            {
                if (!FloatUtility.Equals(m_fltNegative, value))
                {
                    OnPropertyChanging(nameof(Negative), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltNegative = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Negative), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultSepia)]
        [Browsable(false)]
        public float Sepia
        {
            get => m_fltSepia;
            set
            {
                if (!FloatUtility.Equals(m_fltSepia, value))
                {
                    OnPropertyChanging(nameof(Sepia), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltSepia = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Sepia), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }

        [DefaultValue(DefaultGrayScale)]
        [Browsable(false)]
        public float GrayScale
        {
            get => m_fltGrayScale;
            set
            {
                if (!FloatUtility.Equals(m_fltGrayScale, value))
                {
                    OnPropertyChanging(nameof(GrayScale), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltGrayScale = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(GrayScale), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        [DefaultValue(DefaultTransparency)]
        [Browsable(false)]
        public float Transparency
        {
            get => m_fltTransparency;
            set
            {
                if (!FloatUtility.Equals(m_fltTransparency, value))
                {
                    OnPropertyChanging(nameof(Transparency), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Changed);
                    m_fltTransparency = value;
                    UpdateImage(EUpdateImageOptions.ColorMatrix);
                    OnPropertyChanged(nameof(Transparency), ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
                }
            }
        }
        #endregion Properties
        #region Private Methods

        /// <summary>
        /// Flags tell UpdateImage which cache to drop. The colour adjustments pass ColorMatrix; the
        /// transparent-colour settings pass ImageAttributes.
        /// </summary>
        [Flags]
        private enum EUpdateImageOptions
            : byte
        {
            None = 0,
            ColorMatrix = 1,
            ImageAttributes = 2
        }
        /// <summary>
        /// Only marks caches stale; nothing is rebuilt here. Dropping the matrix does not dispose
        /// the attributes, because the getter's matrix branch rebuilds both. Dropping the
        /// attributes disposes them at once. After a transparent-colour change, any reference a
        /// caller still holds is therefore already disposed.
        /// </summary>
        private void UpdateImage(EUpdateImageOptions intOptions)
        {
            if ((intOptions & EUpdateImageOptions.ColorMatrix) == EUpdateImageOptions.ColorMatrix)
            {
                m_objColorMatrix = null;
                m_bIsColorMatrixUpdated = false;
            }
            if ((intOptions & EUpdateImageOptions.ImageAttributes) == EUpdateImageOptions.ImageAttributes)
            {
                if (m_objImageAttributes != null)
                {
                    m_objImageAttributes.Dispose();
                    m_objImageAttributes = null;
                }
                m_bIsImageAttributesUpdated = false;
            }
        }
        #endregion Private Methods

        #region Image Attributes
        /// <summary>
        /// Starts from the identity matrix and multiplies in one factor for each adjustment that is
        /// not neutral. Matrix products do not commute, so reordering these steps changes the
        /// rendered colours even for the same settings. Example: with only Brightness set to 0.2,
        /// the result is Identity multiplied by the brightness matrix, and every other step is
        /// skipped.
        /// </summary>
        private ColorMatrix CreateColorMatrixInternal()
        {
            ColorMatrix5x5 objColorMatrix5x5 = ColorMatrix5x5.Identity;
            if (!FloatUtility.Equals(Brightness, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateBrightness(Brightness);
            }
            if (!FloatUtility.Equals(Contrast, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateContrastPercent(Contrast);
            }
            if (!FloatUtility.Equals(Hue, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateHue(Hue);
            }
            // Compared against 1 rather than 0 because 1 is the neutral saturation.
            if (!FloatUtility.Equals(Saturation, 1f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateSaturation(Saturation);
            }
            if (!FloatUtility.Equals(Temperature, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateTemperature(Temperature);
            }
            if (!FloatUtility.Equals(Negative, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateInvert(Negative);
            }
            if (!FloatUtility.Equals(Sepia, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateSepia(Sepia);
            }
            if (!FloatUtility.Equals(GrayScale, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateGrayScaleBt601(GrayScale);
            }
            if (!FloatUtility.Equals(Transparency, 0f))
            {
                objColorMatrix5x5 *= ColorMatrix5x5.CreateTransparency(Transparency);
            }
            // Returns null when the product comes out as identity. This covers the all-defaults
            // case and any combination whose factors cancel. A null matrix lets
            // CreateImageAttributesInternal skip SetColorMatrix, or skip creating attributes
            // altogether.
            return objColorMatrix5x5.IsIdentity ? null : objColorMatrix5x5.ToColorMatrix();
        }

        /// <summary>
        /// The result may be null when no adjustment is active and the colour key is off. The
        /// instance stays owned by this format. Callers must not dispose it, and must not keep it
        /// across property changes, because a later rebuild or Dispose disposes it.
        /// </summary>
        public ImageAttributes ImageAttributes
        {
            get
            {
                // A stale matrix forces the attributes to be rebuilt as well, since the attributes
                // embed the matrix. Both flags are set together, so the next read returns the
                // cache unchanged.
                if (!m_bIsColorMatrixUpdated)
                {
                    m_objColorMatrix = CreateColorMatrixInternal();
                    if (m_objImageAttributes != null)
                    {
                        m_objImageAttributes.Dispose();
                        m_objImageAttributes = null;
                    }
                    m_objImageAttributes = CreateImageAttributesInternal(m_objColorMatrix);
                    m_bIsImageAttributesUpdated = true;
                    m_bIsColorMatrixUpdated = true;
                }
                else if (!m_bIsImageAttributesUpdated)
                {
                    // Only the attributes are stale here, for example after a TransparentColor
                    // change. The cached matrix is reused, which skips up to nine matrix products.
                    if (m_objImageAttributes != null)
                    {
                        m_objImageAttributes.Dispose();
                        m_objImageAttributes = null;
                    }
                    m_objImageAttributes = CreateImageAttributesInternal(m_objColorMatrix);
                    m_bIsImageAttributesUpdated = true;
                }
                return m_objImageAttributes;
            }
        }

        /// <summary>
        /// Creates attributes only when there is a matrix or an active colour key. Otherwise it
        /// returns null. Each later call that dereferences objImageAttributes runs only under the
        /// same condition that created it.
        /// </summary>
        private ImageAttributes CreateImageAttributesInternal(ColorMatrix objColorMatrix)
        {
            ImageAttributes objImageAttributes = null;
            if (objColorMatrix != null || this.UseTransparentColor)
            {
                if (objImageAttributes == null)
                    objImageAttributes = new ImageAttributes();
            }
            if (objColorMatrix != null)
                objImageAttributes.SetColorMatrix(objColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Default);
            if (this.UseTransparentColor)
            {
                Color intColor = this.TransparentColor;
                // Passing the same color as the low and high bounds of the key range makes only
                // that exact color transparent.
                objImageAttributes.SetColorKey(intColor, intColor);
            }
            return objImageAttributes;
        }

        #endregion Image Attributes

        #region Dispose Design Pattern
        /// <summary>
        /// The IsDisposed guard lets Dispose run more than once. Managed resources are released
        /// only on the disposing path, and the base class is always called so that it can finish
        /// its own cleanup.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objImageAttributes != null)
                    {
                        m_objImageAttributes.Dispose();
                        m_objImageAttributes = null;
                    }
                    m_objColorMatrix = null;
                    m_objTransform = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion Dispose Design Pattern
    }
}
