using System;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Drawing
{
    /// <summary>Encapsulates a <see cref="SolidBrush"/>.</summary>
    public sealed class SolidBrush2D : Brush2D
    {
        #region Constructors
        /// <summary>Initializes a new instance of <see cref="SolidBrush2D"/> class with given color.</summary>
        /// <param name="intColor">Color used by this <see cref="Brush2D"/> to fill area.</param>
        public SolidBrush2D(Color intColor)
        {
            Color = intColor;
        }

        #region PrivateMembers
        private Color m_intColor = SolidBrush2D.DefaultColor;
        #endregion
        #endregion

        #region Static properties
        #region Public properties
        /// <summary>
        /// Name of the default color for clear <see cref="SolidBrush"/>.
        /// </summary>
        public const string DefaultColorString = "Black";
        /// <summary>
        /// Default color for clear <see cref="SolidBrush"/>.
        /// </summary>
        public readonly static Color DefaultColor = Color.Black;
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Exposes the native serialization method for Visual Studio designer.</summary>
        /// <param name="objOutInstanceDescriptor"><see cref="InstanceDescriptor"/> used to serialize properties of control.</param>
        /// <returns>True if serialization succeed, else otherwise.</returns>
        protected override bool TryGetInstanceDescriptor(out System.ComponentModel.Design.Serialization.InstanceDescriptor objOutInstanceDescriptor)
        {
            // The designer rebuilds the fill from its colour alone through the public constructor,
            // so Color must be the only state.
            objOutInstanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(SolidBrush2D).GetConstructor(new Type[] { typeof(Color) }), new object[] {Color});
            return true;
        }

        /// <summary>Deeply clones this <see cref="SolidBrush2D"/>.</summary>
        /// <returns>The deeply-cloned instance of this <see cref="SolidBrush2D"/>.</returns>
        public SolidBrush2D Clone()
        {
            return (SolidBrush2D)base.Clone();
        }
        /// <summary>Implementation of <see cref="CloneableObject.Clone"/>.</summary>
        /// <returns>Return a deep-copy of this instance.</returns>
        protected override CloneableObject CloneCore()
        {
            // The base clone is cast back to this type, and the colour is copied onto it.
            SolidBrush2D objClone = (SolidBrush2D)base.CloneCore();
            objClone.Color = Color;
            return objClone;
        }
        #endregion
        #endregion

        #region Instance properties
        #region Public properties
        /// <summary>Gets if this <see cref="Brush2D"/> is semi-transparent.</summary>
        public override bool IsSemiTransparent
        {
            get
            {
                if (ColorUtility.IsSemiTransparent(Color)) { return true; }
                return base.IsSemiTransparent;
            }
        }
        /// <summary>Gets the <see cref="Color"/> used to fill.</summary>
        [DefaultValue(typeof(Color), "Black")]
        [Ui.Serialization.UISerializableProperty]
        public Color Color { get { return m_intColor; } private set { m_intColor = value; } }
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Creates a <see cref="SolidBrush"/> of the fill color with the applied opacity.</summary>
        /// <returns>Returns a new <see cref="SolidBrush"/> which the caller must dispose. The returned value is never <see langword="null"/>.</returns>
        protected override Brush GetBrushCore(Graphics objGraphics, in RectangleF rcBounds, float fltOuterOpacity, out bool bOutDisposeBrush)
        {
            // Fill opacity and outer opacity multiply. For example 0.5 times 0.5 applies a quarter
            // opacity to the colour.
            float fltValidOpacity = Opacity * fltOuterOpacity;
            Color intValidColor = ColorUtility.SetOpacity(Color, fltValidOpacity);
            // A new SolidBrush is made on every call, so the caller must always dispose it.
            bOutDisposeBrush = true;
            return new SolidBrush(intValidColor);
        }
        #endregion
        #endregion
    }
}
