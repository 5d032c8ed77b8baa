#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui.Serialization;

#endregion

namespace Privivan.Diagram.Shapes

{
    /// <summary>
    /// A shape, where the fill interior and the border can be defined.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", 
         Justification = "This is not a collection")]
    public class ContainerWithBorderShape : ContainerShape
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of a container with border.
        /// </summary>
        public ContainerWithBorderShape()
        {
        } //ContainerWithBorderShape

        #region Serialization constructor

        /// <summary>
        /// Deserializes this object.
        /// </summary>
        /// <param name="objInfo"></param>
        /// <param name="objStreamingContext"></param>
        protected ContainerWithBorderShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
            : base(objInfo, objStreamingContext)
        {
        } //ContainerWithBorderShape

        #endregion
        #endregion
        #region Public methods

        //GetInvalidateRectangle
        /// <summary>
        /// Return the rectangle requested to update the area.
        /// </summary>
        /// <param name="objDpiProvider"></param>
        /// <param name="objPageView"></param>
        /// <returns></returns>
        public override RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView)
        {
            // The base area covers only the shape, but a border stroke can reach past it, so the
            // area is grown below when a border is set.
            var objBase = base.GetInvalidateRectangle(objDpiProvider, objPageView);

            // Without a border the base rectangle is returned unchanged.
            if (Border != null)
            {
                var objPenValue = Border.GetPenWidth();

                //Enlarge the rectangle by the pen width
                objBase.X -= objPenValue;
                objBase.Y -= objPenValue;
                // Width and height grow by twice the pen width, once per side: pen width 2 turns
                // (10, 10, 100, 50) into (8, 8, 104, 54).
                objBase.Width += objPenValue * 2;
                objBase.Height += objPenValue * 2;
            }

            return objBase;
        } //GetInvalidateRectangle

        #endregion
        #region Protected methods

        //OnPaint
        /// <summary>
        /// Paints the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            var objGraphics = e.Graphics;
            var rctBounds = NormalizedBounds;

            // A zero or negative size skips fill and border, but base painting still runs.
            if ( rctBounds.Width > 0 && rctBounds.Height > 0)
            {
                // Shifts coordinates so the bounds corner lands on the current origin while fill
                // and border are drawn.
                objGraphics.TranslateTransform(-rctBounds.X, -rctBounds.Y);

                Geometry.DrawFill(objGraphics, Fill);

                Geometry.DrawBorder(objGraphics);

                // Undoes the shift before base painting, so base.OnPaint gets the transform as it
                // was received.
                objGraphics.TranslateTransform(rctBounds.X, rctBounds.Y);
            }

            base.OnPaint(e);
        } //OnPaint

        //Dispose
        /// <summary>
        /// Disposes of the resources (other than memory) used by the object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged 
        /// resources.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
            } //if

            base.Dispose(bIsDisposing);
        } //Dispose

        #endregion
        #region Public properties

        //Border
        /// <summary>
        /// The border to be used to paint the control borders.
        /// </summary>
        [Category("Appearance")]
        [UISerializableProperty(EUISerializationVisibility.Visible)]
        public RectangleBorder2D Border
        {
            get
            {
                return Geometry.Border;
            } //get
            set
            {
                // Skipping an equal value avoids change notifications and a needless relayout.
                if (value != Border)
                {
                    OnPropertyChanging("Border", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Misc);

                    // The border is held by the geometry, not in a field of this shape.
                    Geometry.Border = value;
                    // Layout runs once the geometry holds the new border and before listeners get
                    // the Invalidate notification.
                    PerformLayout();

                    OnPropertyChanged("Border", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Misc);
                } //if
            } //set
        } //Border

        #endregion
    } //ContainerWithBorderShape
} //Privivan.Diagram.Shapes
