/*
 * A combo box listing paper sizes, each drawn by PaperSizeF itself in the unit chosen by
 * DisplayUnit and in the current culture. Lookups first check whether the object itself is in the
 * list and then search for an entry with matching raw kind, kind, size and unit. This lets an
 * equivalent paper size from elsewhere select the matching entry. Setting the selection on a
 * non-empty list always ends with some item selected.
 */
using Privivan.Collections;
using Privivan.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
	public sealed class PaperSizeComboBox : CustomComboBox
    {
		public PaperSizeComboBox()
        {
			
        }

		protected override int GetItemHeight()
		{
			return Font.Height * 2 + Padding.Vertical;
		}

		private EScaleUnit
			m_intDisplayUnit = EScaleUnit.Inch;

		[DisplayName("Display Unit")]
		[DefaultValue(EScaleUnit.Inch)]
		public EScaleUnit DisplayUnit
		{
			get { return m_intDisplayUnit; }
			set
			{
				if (value != m_intDisplayUnit)
				{
					m_intDisplayUnit = value;
					// Repaints so the sizes are shown in the new unit.
					Invalidate();
				}
			}
		}

		public bool ContainsPaperSize(PaperSizeF objPaperSize, IDpiProvider objPrinterDpiProvider = null)
		{
			// An object already in the list counts at once; otherwise an equivalent entry is
			// searched for, using the printer DPI provider when one is given.
			if (Items.Contains(objPaperSize)) return true;
			PaperSizeF objFound;
			return PaperSizeF.TryGetPaperSize(Items, objPaperSize.RawKind, objPaperSize.Kind, objPrinterDpiProvider, objPaperSize.Size, objPaperSize.Unit, out objFound);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PaperSizeF SelectedPaperSize
        {
			get { return SelectedItem as PaperSizeF; }
			set
            {
				if (value != null && !Items.Contains(value))
				{
					// Replaces value with the matching item, or with null when none matches; this
					// lookup passes no DPI provider.
					if (!PaperSizeF.TryGetPaperSize(Items, value.RawKind, value.Kind, null, value.Size, value.Unit, out value))
						value = null;
				}
				if (Items.Count > 0)
                {
					// Falls back to the first item, so a null or unknown value still selects
					// something; with an empty list the setter does nothing.
					if (value == null || !Items.Contains(value)) value = (PaperSizeF)Items[0];
					SelectedItem = value;
				}
            }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PaperKind SelectedPaperKind
		{
			get { return ComboBoxUtility.GetSelectedValue(this, PaperKind.Letter); }
			set { ComboBoxUtility.SetSelectedValue(this, value); }
		}

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
			var g = e.Graphics;
			var intIndex = e.Index;
			e.DrawBackground();
			var state = e.State;
			var previousSmoothingMode = g.SmoothingMode;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// Smoothing is set for every index, and the focus rectangle and the restore below run
			// even when no item is drawn.
			if (CollectionUtility.IsIndexInBounds(Items, intIndex))
			{
				var objPaperSize = Items[intIndex] as PaperSizeF;
				if (objPaperSize != null)
				{
					var rcBounds = e.Bounds;
					var padding = Padding;
					// Shrinks the bounds by the padding and passes Padding.Left on to Draw.
					RectangleUtility.Deflate(ref rcBounds, ref padding);
					objPaperSize.Draw(g, rcBounds, padding.Left, Font, state, DisplayUnit, CurrentCulture);
				}

			}
			if ((state & DrawItemState.Focus) == DrawItemState.Focus)
			{
				e.DrawFocusRectangle();
			}
			g.SmoothingMode = previousSmoothingMode;
        }
    }
}
