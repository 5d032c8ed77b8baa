/*
 * Carries the details of a canvas element change that has already happened, reusing the
 * changing-event data with no state of its own.
 */
using System.Drawing;

namespace Privivan.Diagram
{
    public class CanvasElementChangedEventArgs : CanvasElementChangingEventArgs
    {
        #region Constructor

        /// <summary>
        /// 实例化对象。
        /// </summary>
        public CanvasElementChangedEventArgs(ECanvasElementChangeOptions intOptions,
            ECanvasElementChangeType intChangeType) : base(intOptions, intChangeType)
        {
        }

        /// <summary>
        /// The nullable invalidation rectangle is passed through to the base constructor unchanged
        /// and may be null.
        /// </summary>
        public CanvasElementChangedEventArgs(ECanvasElementChangeOptions intOptions,
            ECanvasElementChangeType intChangeType, in RectangleF? rcInvalidate) : base(intOptions, intChangeType, rcInvalidate)
        {
        }

        #endregion
    }
}
