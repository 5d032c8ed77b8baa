/*
 * Describes a user-defined paper size on top of StandardPaperSizeF. Its constructors fill in a
 * default name and PaperKind.Custom where none is given, and it exposes Size and Unit with public
 * get and set. Landscape and ChangeUnitCore each build a new CustomPaperSizeF, which lets the
 * public ChangeUnit hand back this type instead of the base type.
 */
using System.Drawing;
using System.Drawing.Printing;
using Privivan.Resource;

namespace Privivan.Drawing
{
    public sealed class CustomPaperSizeF : StandardPaperSizeF
    {
        public const string DefaultCustomPaperSizeName = "Custom Size";

        public CustomPaperSizeF(string strPaperSizeName, float fltWidth, float fltHeight, EScaleUnit intUnit, PaperKind intKind) : base(strPaperSizeName, fltWidth, fltHeight, intUnit, intKind)
        {
        }

        public CustomPaperSizeF(string strPaperSizeName, float fltWidth, float fltHeight, EScaleUnit intUnit) : this(strPaperSizeName, fltWidth, fltHeight, intUnit, PaperKind.Custom)
        {
        }

        public CustomPaperSizeF(string strPaperSizeName, SizeF szSize, EScaleUnit intUnit, PaperKind intKind) : base(strPaperSizeName, in szSize, intUnit, intKind)
        {
        }

        public CustomPaperSizeF(string strPaperSizeName, SizeF szSize, EScaleUnit intUnit) : this(strPaperSizeName, szSize, intUnit, PaperKind.Custom)
        {
        }

        public CustomPaperSizeF(string strPaperSizeName, ScaleUnitSizeF objSize, PaperKind intKind) : base(strPaperSizeName, objSize, intKind)
        {
        }

        public CustomPaperSizeF(string strPaperSizeName, ScaleUnitSizeF objSize) : this(strPaperSizeName, objSize, PaperKind.Custom)
        {
        }

        /// <summary>
        /// Constructors without a name use DefaultCustomPaperSizeName, and those without a kind
        /// pass PaperKind.Custom, so the nameless constructors end up with both defaults.
        /// </summary>
        public CustomPaperSizeF(float fltWidth, float fltHeight, EScaleUnit intUnit) : this(DefaultCustomPaperSizeName, fltWidth, fltHeight, intUnit)
        {

        }

        public CustomPaperSizeF(SizeF szSize, EScaleUnit intUnit) : this(DefaultCustomPaperSizeName, szSize, intUnit)
        {

        }

        public CustomPaperSizeF(ScaleUnitSizeF objSize) : this(DefaultCustomPaperSizeName, objSize)
        {

        }

        #region ScaleUnitSizeF

        /// <summary>
        /// These are declared with new rather than override, so the public setters apply only
        /// through a CustomPaperSizeF reference; a reference typed as StandardPaperSizeF reaches
        /// the base declarations instead.
        /// </summary>
        public new SizeF Size
        {
            get => base.Size;
            set => base.Size = value;
        }

        public new EScaleUnit Unit
        {
            get => base.Unit;
            set => base.Unit = value;
        }

        #endregion

        #region IPortrailAndLandscapeProvider

        public override PaperSizeF Landscape
        {
            // Swaps height and width in the same unit and keeps Name, so 210 by 297 becomes 297 by
            // 210. The four-argument constructor used here sets PaperKind.Custom.
            get { return new CustomPaperSizeF(Name, Size.Height, Size.Width, Unit); }
        }

        #endregion

        #region PaperSizeF

        protected override PaperSizeF ChangeUnitCore(EScaleUnit intNewUnit, IDpiProvider objDpiProvider)
        {
            // ConvertTo supplies the dimensions already expressed in intNewUnit. The result keeps
            // Name and is built with PaperKind.Custom.
            return new CustomPaperSizeF(Name, ConvertTo(intNewUnit, objDpiProvider), intNewUnit);
        }

        public new CustomPaperSizeF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
        {
            // The cast succeeds only if the base ChangeUnit returns a CustomPaperSizeF, such as
            // the instance ChangeUnitCore creates; any other result throws InvalidCastException.
            return (CustomPaperSizeF)base.ChangeUnit(intNewUnit, objDpiProvider);
        }

        #endregion
    }
}
