/*
 * Event data given to drop target elements during drag-and-drop: the dragged data, key and mouse
 * state, screen and page positions, and the allowed and chosen effects. One constructor takes a
 * ready EKeyState, and the other builds it from Windows Forms mouse buttons and modifier keys.
 * Effect is the only settable property, so a handler reports its chosen effect back through it.
 * The Allow properties each test one flag of AllowedEffect.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram {
	public class DropTargetElementDragEventArgs : DropTargetElementEventArgs {
		public DropTargetElementDragEventArgs( CanvasPageView objPageView, Graphics objGraphics,
			IDataObject objDataObject, EKeyState intKeyState,
			Point pntScreenLocation, PointF pntPageLocation, DragDropEffects intAllowedEffect, DragDropEffects intEffect,
			bool bIsHandled = false ) : base( objPageView, objGraphics, bIsHandled ) {
			Data = objDataObject;
			KeyState = intKeyState;
			ScreenLocation = pntScreenLocation;
			PageLocation = pntPageLocation;
			AllowedEffect = intAllowedEffect;
			Effect = intEffect;
		}
		public DropTargetElementDragEventArgs( CanvasPageView objPageView, Graphics objGraphics,
			IDataObject objDataObject, MouseButtons intMouseButtons, Keys intKeys,
			Point pntScreenLocation, PointF pntPageLocation, DragDropEffects intAllowedEffect, DragDropEffects intEffect,
			bool bIsHandled = false ) : base( objPageView, objGraphics, bIsHandled ) {
			Data = objDataObject;
			ScreenLocation = pntScreenLocation;
			PageLocation = pntPageLocation;
			AllowedEffect = intAllowedEffect;
			Effect = intEffect;

			// Each pressed mouse button and modifier key adds its own flag; for example, the left
			// button with Control held gives MouseLeft | Control.
			EKeyState intKeyState = EKeyState.None;
			if ( (intMouseButtons & MouseButtons.Left) == MouseButtons.Left ) {
				intKeyState |= EKeyState.MouseLeft;
			}
			if ( (intMouseButtons & MouseButtons.Middle) == MouseButtons.Middle ) {
				intKeyState |= EKeyState.MouseMiddle;
			}
			if ( (intMouseButtons & MouseButtons.Right) == MouseButtons.Right ) {
				intKeyState |= EKeyState.MouseRight;
			}
			// Control, Shift and Alt are modifier bits in Keys, so these masks still match when a
			// regular key code is also set.
			if ( (intKeys & Keys.Control) == Keys.Control ) {
				intKeyState |= EKeyState.Control;
			}
			if ( (intKeys & Keys.Shift) == Keys.Shift ) {
				intKeyState |= EKeyState.Shift;
			}
			if ( (intKeys & Keys.Alt) == Keys.Alt ) {
				intKeyState |= EKeyState.Alt;
			}

			KeyState = intKeyState;
		}

		public DragDropEffects AllowedEffect { get; private set; }

		public IDataObject Data { get; private set; }

		public DragDropEffects Effect { get; set; }

		public EKeyState KeyState { get; private set; }

		public Point ScreenLocation { get; private set; }

		[TypeConverter( typeof( PointFConverter ) )]
		public PointF PageLocation { get; private set; }

		public bool AllowCopy => (AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy;

		public bool AllowMove => (AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move;

		public bool AllowLink => (AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link;

		public bool AllowScroll => (AllowedEffect & DragDropEffects.Scroll) == DragDropEffects.Scroll;

		/// <summary>
		/// True only when the source allows copying and Control is held; AllowedEffect Copy|Move
		/// without Control gives false.
		/// </summary>
		public bool ShouldCopy => AllowCopy && (KeyState & EKeyState.Control) == EKeyState.Control;
	}
}
