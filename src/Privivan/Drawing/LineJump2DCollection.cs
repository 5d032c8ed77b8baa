/*
 * Collection of line jumps that remembers how it was last sorted. Sort runs the comparer only when
 * the list is unsorted or the requested directions differ from the last sort. Every insertion
 * through InsertCore marks the list unsorted again.
 */
using Privivan.Collections;
using System;

namespace Privivan.Drawing
{
    public class LineJump2DCollection : CollectionBase<LineJump2D>
    {
        public LineJump2DCollection()
        {
        }

        public void Sort(bool bIsLeftToRight, bool bIsTopToBottom)
        {
            if (!this.IsSorted || this.IsLeftToRight != bIsLeftToRight || this.IsTopToBottom != bIsTopToBottom)
            {
                this.Sort(new LineJumpComparer2D(bIsLeftToRight, bIsTopToBottom));
                this.IsLeftToRight = bIsLeftToRight;
                this.IsTopToBottom = bIsTopToBottom;
                this.IsSorted = true;
            }
        }
        public bool IsLeftToRight { get; private set; }
        public bool IsTopToBottom { get; private set; }
        public bool IsSorted { get; private set; }

        protected override void InsertCore(int intIndex, LineJump2D objItem)
        {
            base.InsertCore(intIndex, objItem);
            this.IsSorted = false;
        }
    }
}
