using Privivan.Drawing;
using Privivan.Drawing.Printing;

namespace Privivan.Diagram
{
    /// <summary>
    /// Provides functionality to show a page on a device.
    /// </summary>
    public class ShapePagePrintDocument : CanvasPagePrintDocument
    {
        protected ShapePagePrintDocument()
        { }

        /// <summary>
        /// Initializes an instance of a <see cref="ShapePagePrintDocument"/> class.
        /// </summary>
        /// <param name="objPage"></param>
        public ShapePagePrintDocument(ShapePage objPage)
            : base(objPage)
        { }

        /// <summary>
        /// Hides the base property with the narrower type; the cast holds because the only public
        /// constructor takes a ShapePage.
        /// </summary>
        public new ShapePage Page
        {
            get { return (ShapePage)base.Page; }
        }

        /// <summary>
        /// Defers entirely to the base clone, which carries the page reference across.
        /// </summary>
        protected override CloneableObject CloneCore()
        {
            return base.CloneCore();
        }
    }
}
