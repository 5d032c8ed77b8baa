#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using Privivan.Resource;
using Privivan.Ui.Forms;
using Privivan.Ui.Forms.Controls;
using Privivan.Ui.Serialization;

#endregion

namespace Privivan.Diagram.Shapes
{
    ///<summary>
    ///A static control of any shape, that allows creation of any windows
    ///control. A static control is a control that has no events and is not
    ///editable. This controls can only be used to overlay all other controls.
    ///Usually, this is used for groups that do not own an edit control, i.e.,
    ///are just labels.
    ///</summary>
    [Serializable]

    [ShapeDesigner(typeof(ControlShapeDesigner))]
    public abstract class ControlShape : Shape,
        IControlShape, IVisualElement
    {
        #region Protected Member Variables

        #region Fill

        /// <summary>
        /// This property stores information on the <b>Fill</b> property.
        /// </summary>
        private Brush2D m_objFill;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of a control shape.
        /// </summary>
        protected ControlShape()
        {
        } //ControlShape

        #region Serialization constructor

        /// <summary>
        /// Deserializes this object.
        /// </summary>
        /// <param name="objInfo"></param>
        /// <param name="objStreamingContext"></param>
        protected ControlShape(SerializationInfo objInfo,
                               StreamingContext objStreamingContext)
            : base(objInfo, objStreamingContext)
        {
        } //ControlShape

        #endregion
        #endregion
        #region Overrides

        //CreateGeometryInstance
        /// <summary>
        /// Should be implemented by the derived class to create a specific geometry.
        /// </summary>
        /// <param name="objTransform"></param>
        /// <returns></returns>
        protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
        {
            // The Geometry property casts base.Geometry to RectangleGeometry2D, so an override
            // returning any other geometry type makes that property throw InvalidCastException.
            return new RectangleGeometry2D(this, objTransform);
        }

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
                // Shifts coordinates by the bounds corner while fill and border are drawn; the
                // shift is undone before base painting.
                objGraphics.TranslateTransform(-rctBounds.X, -rctBounds.Y);

                // Fill is painted before the border so the border is drawn over it.
                Geometry.DrawFill(objGraphics, Fill);

                Geometry.DrawBorder(objGraphics);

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
                //Dispose of those resources that are going to be re-created at the
                //property accessors
                if (bIsDisposing)
                {
                    // Managed brushes are released only on the disposing path. The shape disposes
                    // whichever brush Fill holds now; the setter does not dispose a brush it
                    // replaces.
                    if (m_objFill != null)
                    {
                        m_objFill.Dispose();
                        // Cleared so the Fill getter no longer returns a disposed brush.
                        m_objFill = null;
                    } //if
                } //if
            } //if

            base.Dispose(bIsDisposing);
        } //Dispose

        #endregion
        #region IVisualElement

        //IsInside
        /// <summary>
        /// Checks whether the shape is inside the given rectangle.
        /// </summary>
        /// <param name="rcRectangle"></param>
        /// <returns></returns>
        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            // Forwards to the shape's own IsInside, passing the rectangle by readonly reference.
            return IsInside(in rcRectangle);
        } //IsInside

        //ParentAdded
        /// <summary>
        /// Raised when the shape is added to a parent.
        /// </summary>
        event Privivan.Ui.UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add
            {
                // Interface subscribers are added to the base event, so both routes share one
                // subscriber list.
                base.ParentAdded += value;
            } //add
            remove
            {
                base.ParentAdded -= value;
            } //remove
        } //ParentAdded

        #endregion
        #region Public properties

        //Geometry
        /// <summary>
        /// The geometry of this shape as a rectangle.
        /// </summary>
        [Browsable(false)]
        public new RectangleGeometry2D Geometry => (RectangleGeometry2D) base.Geometry;

        //Fill
        /// <summary>
        /// The fill to be used to paint the backgound of the shape.
        /// </summary>
        [Category("Appearance")]
        [UISerializableProperty(EUISerializationVisibility.Visible)]
        public virtual Brush2D Fill
        {
            get
            {
                return m_objFill;
            } //get
            set
            {
                // Skipping an equal value avoids change notifications. The comparison uses the
                // virtual getter, so a derived override of Fill decides what counts as current.
                if (value != Fill)
                {
                    // Listeners are told before the field changes and again after it, with
                    // Invalidate requested only on the second call.
                    OnPropertyChanging("Fill", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Misc);

                    m_objFill = value;

                    OnPropertyChanged("Fill", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Misc);
                } //if
            } //set
        } //Fill

        #endregion
    }
} //Privivan.Diagram.Shapes
