/*
 * Represents a shape embedded in the text flow as a run of exactly one character that cannot be
 * split. Its length cannot be set, and its caret positions are 0 or the shape's width.
 */
using prop = System.Reflection.PropertyAttributes;

using SD = System.Drawing;
using SDD = System.Drawing.Drawing2D;
using SDT = System.Drawing.Text;
using SW = System.Windows;
using SG = System.Globalization;
using ST = System.Text;
using SR = System.Runtime;
using SL = System;
using SIO = System.IO;
using CM = System.ComponentModel;
using SCG = System.Collections.Generic;
using SRR = System.Runtime.Remoting;
using STH = System.Threading;
using SRS = System.Runtime.Serialization;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;

namespace Privivan.Diagram {
	public sealed class TomDisplayShapeRun: TomDisplayRun {
		public TomDisplayShapeRun(TomDisplayParagraph objOwner)
				: base(objOwner) {
		}

		public Shape Shape {
			get; set;
		}

		public sealed override int CharLength {
			get {
				return 1;
			}
			// Any assignment throws NotSupportedException, so code that changes lengths, such as a
			// merge, must not target this run.
			set {
				throw new System.NotSupportedException();
			}
		}
	
		public sealed override bool IsSplittable {
			get {
				return false;
			}
		}

		public override float GetPointFromCharOffset(SD::Graphics objGraphics, EScaleUnit intUnit, int intCharOffset) {
			if (intCharOffset > 0) {
				return Shape.Size.Width;
			}
			return 0f;
		}

		/// <summary>
		/// Snaps to whichever side of the shape's midpoint the x falls on.
		/// </summary>
		/// <summary>
		/// Paints the embedded shape at the run's place in the row: the graphics is moved to the
		/// run's bounds and the shape paints itself as on the page.
		/// </summary>
		public override void Paint(TomDisplayItemPaintArgs e, TomDisplayRow objRow) {
			Shape objShape = this.Shape;
			if (objShape == null || objShape.Visibility != ECanvasElementVisibility.Visible) {
				return;
			}

			SD::Graphics objGraphics = e.Context.Graphics;
			SD::RectangleF rcBounds = this.GetBounds();
			// Graphics.Transform returns a copy; it is put back afterwards and then disposed by
			// the using block.
			using (SDD::Matrix objOldTransform = objGraphics.Transform) {
				// Shifts the graphics so the shape's own Location lands on the run's top-left: a
				// shape at (50, 20) in a run at (10, 4) is moved by (-40, -16).
				objGraphics.TranslateTransform(rcBounds.X - objShape.Location.X, rcBounds.Y - objShape.Location.Y);
				if (objShape.SupportsTransform) {
					Matrix2D mxShapeTransform = objShape.GetTransform();
					// Because it is prepended, the shape's own transform applies in the shape's
					// coordinates before the shift to the run.
					objGraphics.MultiplyTransform(ref mxShapeTransform, SDD::MatrixOrder.Prepend);
				}
				objShape.FireOnPaint(new ShapePaintEventArgs(e.Context.PaintArgs, EShapePaintState.None));
				objGraphics.Transform = objOldTransform;
			}
		}

		/// <summary>
		/// For a run 20 wide, x 10 returns 1 and x 9.9 returns 0.
		/// </summary>
		public override int GetCharOffsetFromPoint(SD::Graphics objGraphics, EScaleUnit intUnit, float fltX, bool bClosests) {
			SD::SizeF size = Size;
			if (fltX >= size.Width / 2f) {
				return 1;
			}
			return 0;
		}
	}
}
