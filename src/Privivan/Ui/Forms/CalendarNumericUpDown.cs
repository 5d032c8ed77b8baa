/*
 * Caps the control's Minimum at 1. The constructor sets the base value, and the hiding property
 * below only reads it, so setting Minimum through this type has no effect.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public class CalendarNumericUpDown : NumericUpDownEx
	{
		public CalendarNumericUpDown()
		{
			((NumericUpDown)this).Minimum = Decimal.One;
		}

		[Obsolete]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(1)]
		public new decimal Minimum
		{
			get
			{
				return ((NumericUpDown)this).Minimum;
			}
			// The empty setter stops designers and callers from changing the minimum. Only a cast
			// to NumericUpDown reaches the base setter.
			set
			{
			}
		}
	}
}
