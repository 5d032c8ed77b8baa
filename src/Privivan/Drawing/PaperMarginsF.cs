/*
 * Page margins in a scale unit, with conversion to another unit and orientation handled by
 * transposing the padding. SetOrientation changes this instance's Padding, while the other methods
 * return a PaperMarginsF built from it.
 */
using System;
using System.Diagnostics;

namespace Privivan.Drawing
{
	[DebuggerDisplay("{GetType().Name}, Unit = {" + nameof(Unit) + "}, {" + nameof(ToString) + "()}")]
	public class PaperMarginsF : ScaleUnitPaddingF
	{
		public PaperMarginsF(float fltLeft, float fltTop, float fltRight, float fltBottom, EScaleUnit intUnit) : base(fltLeft, fltTop, fltRight, fltBottom, intUnit)
		{
		}

		public PaperMarginsF(float fltAll, EScaleUnit intUnit) : this(fltAll, fltAll, fltAll, fltAll, intUnit)
		{
		}

		public PaperMarginsF(in PaddingF objPadding, EScaleUnit intUnit) : base(objPadding, intUnit)
		{
		}

		/// <summary>
		/// Converts through the base ConvertTo, passing a null provider on unchanged, and wraps the
		/// result in the new unit.
		/// </summary>
		public PaperMarginsF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
		{
			var objMargins = this.ConvertTo(intNewUnit, objDpiProvider);
			return new PaperMarginsF(objMargins, intNewUnit);
		}

		public new PaperMarginsF Clone() => (PaperMarginsF)base.Clone();

		protected override ScaleUnitPaddingF CloneCore() => new PaperMarginsF(Padding, Unit);

		/// <summary>
		/// Portrait does nothing. Each Landscape call transposes the current padding again, since
		/// no state records the orientation already applied.
		/// </summary>
		public void SetOrientation(EPaperOrientation intOrientation)
		{
			if( intOrientation == EPaperOrientation.Landscape)
			{
				Padding = Padding.TransposeF();
			}
		}
		public PaperMarginsF GetOrientation(EPaperOrientation intOrientation)
		{
			if (intOrientation == EPaperOrientation.Landscape)
			{
				var objPadding = Padding;
				objPadding = objPadding.TransposeF();
				return new PaperMarginsF(objPadding, Unit);
			}
			return Clone();
		}

		/// <summary>
		/// Converts only when the target unit differs, then transposes for Landscape; the result
		/// carries intUnit either way.
		/// </summary>
		public PaperMarginsF GetPaperMargins(IDpiProvider objDpiProvider, EScaleUnit intUnit, EPaperOrientation intOrientation)
		{
			var res = Padding;
			if( intUnit != this.Unit)
			{
				ScaleUnitUtility.Convert(ref res, Unit, intUnit, objDpiProvider);
			}
			if( intOrientation == EPaperOrientation.Landscape)
			{
				PaddingF.TransposeF(ref res);
			}
			return new PaperMarginsF(res, intUnit);
		}
	}
}
