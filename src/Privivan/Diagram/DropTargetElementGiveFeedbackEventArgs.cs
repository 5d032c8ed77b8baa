/*
 * Drag-feedback event data for a canvas page view that lets a handler pick the cursor for the
 * current drag-drop effect. The constructor stores the effect and starts with default cursors on
 * and no custom cursor. The two shorter TryApplyEffectCursor overloads fill in the stored effect
 * and, for the first one, the page view's drop-target flag, then defer to the full overload.
 */
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    public class DropTargetElementGiveFeedbackEventArgs : DropTargetElementEventArgs
    {
        public DropTargetElementGiveFeedbackEventArgs(
            CanvasPageView objPageView,
            System.Drawing.Graphics objGraphics,
            DragDropEffects intEffect,
            bool bUseDefaultCursors,
            bool bIsHandled = false)
            : base(objPageView, objGraphics, bIsHandled)
        {
            this.Effect = intEffect;
            this.UseDefaultCursors = bUseDefaultCursors;
            this.Cursor = null;
        }
        
        public DragDropEffects Effect { get; private set; }
        public bool UseDefaultCursors { get; set; }
        public Cursor Cursor { get; set; }
        
        public bool TryApplyEffectCursor(bool bIgnoreHandled = true)
        {
            return this.TryApplyEffectCursor(this.Effect, this.PageView.IsDropTargetControl, bIgnoreHandled);
        }

        public bool TryApplyEffectCursor(bool bIsDropTarget, bool bIgnoreHandled = true)
        {
            return this.TryApplyEffectCursor(Effect, bIsDropTarget, bIgnoreHandled);
        }

        /// <summary>
        /// Returns true for None or Move and false for anything else; the switch matches exact
        /// values, so a combined value such as Move | Copy gives false. When the event is already
        /// handled and bIgnoreHandled is false, it returns false and changes nothing.
        /// </summary>
        public bool TryApplyEffectCursor(DragDropEffects intEffects, bool bIsDropTarget, bool bIgnoreHandled = true)
        {
            if (bIgnoreHandled == true || this.Handled == false)
            {
                switch (intEffects)
                {
                    case DragDropEffects.None:
                    {
                        return true;
                    }
                    case DragDropEffects.Move:
                    {
                        // A Move over a drop target switches to the Move cursor, turns default
                        // cursors off and marks the event handled; over anything else it still
                        // returns true but changes nothing.
                        if (bIsDropTarget)
                        {
                            this.UseDefaultCursors = false;
                            this.Cursor = CursorUtility.Move;
                            this.Handled = true;
                        }
                        return true;
                    }
                    default:
                        break;
                }
            }
            return false;
        }
    }
}
