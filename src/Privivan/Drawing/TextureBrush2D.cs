using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Ui.Serialization;

namespace Privivan.Drawing
{
    /// <summary>Encapsulates a <see cref="TextureBrush"/> which fills with an image.</summary>
    public sealed class TextureBrush2D : CachedTextureBrush2D
    {

        #region Constructors
        /// <summary>Initializes a new instance of <see cref="TextureBrush2D"/> class with specified image and wrap mode.</summary>
        /// <param name="objImage">The <see cref="Image"/> with which this <see cref="TextureBrush2D"/> fills interiors.</param>
        /// <param name="intWrapMode">The <see cref="WrapMode"/> enumeration that indicates the wrap mode for this <see cref="TextureBrush2D"/>. </param>
        public TextureBrush2D(Image objImage, WrapMode intWrapMode)
        {
            Image = objImage;
            WrapMode = intWrapMode;
        }
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Exposes the native serialization method for Visual Studio designer.</summary>
        /// <param name="objOutInstanceDescriptor"><see cref="InstanceDescriptor"/> used to serialize properties of control.</param>
        /// <returns>True if serialization succeed, else otherwise.</returns>
        protected override bool TryGetInstanceDescriptor(out System.ComponentModel.Design.Serialization.InstanceDescriptor objOutInstanceDescriptor)
        {
            objOutInstanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(TextureBrush2D).GetConstructor(new Type[] { typeof(Image), typeof(WrapMode) }), new object[] { Image, WrapMode }, true);
            return true;
        }
        /// <summary>Deeply clones this <see cref="TextureBrush2D"/>.</summary>
        /// <returns>The deeply-cloned instance of this <see cref="TextureBrush2D"/>.</returns>
        public TextureBrush2D Clone()
        {
            return (TextureBrush2D)base.Clone();
        }
        /// <summary>Implementation of <see cref="CloneableObject.Clone"/>.</summary>
        /// <returns>Return a deep-copy of this instance.</returns>
        protected override CloneableObject CloneCore()
        {
            Image objImage = Image;
            if (objImage != null)
            {
                // The source image is locked while it is copied, so a copy is never made while
                // another thread is using the same image.
                lock (objImage)
                {
                    return new TextureBrush2D(objImage != null ? ImageUtility.Clone(objImage) : null, WrapMode);
                }
            }
            // A fill without an image cannot be cloned and throws.
            throw new NotSupportedException();
        }
        #endregion
        #endregion

        #region Instance properties
        #region Public properties
        /// <summary>
        /// Gets the image that this fill fills interiors with
        /// </summary>
        [UISerializableProperty]
        public Image Image
        {
            get { return m_objImage; }
            private set { m_objImage = value; }
        }

        /// <summary>
        /// Gets the wrap mode that indicates the wrap mode for this texture
        /// </summary>
        /// <remarks><em />Values<em />: <stable value="BeforeStableVersion"/></remarks>
        [UISerializableProperty]
        public WrapMode WrapMode
        {
            get { return m_intWrapMode; }
            private set { m_intWrapMode = value; }
        }

        /// <summary>
        /// Image fills ignore opacity.
        /// </summary>
        protected internal override sealed bool SupportsOpacity
        {
            get { return false; }
        }
        #endregion
        #region Private properties
        private Image m_objImage;
        private WrapMode m_intWrapMode;
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Creates a <see cref="TextureBrush"/> from the image and wrap mode.</summary>
        /// <returns>Returns a new <see cref="TextureBrush"/>. The returned value is never <see langword="null"/>.</returns>
        protected override Brush CreateBrushInstance(float fltOuterOpacity)
        {
            // Opacity is not applied; the image is drawn as stored.
            return new TextureBrush(Image, WrapMode);
        }
        #endregion

        #endregion
    }
}
