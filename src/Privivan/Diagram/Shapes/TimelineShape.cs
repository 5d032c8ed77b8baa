using System;
using System.Windows.Forms;
using System.Drawing;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Implements a Timeline Shape
    /// </summary>
    [ShapeDesigner(typeof(TimelineShapeDesigner))]
    [Serializable]
    public class TimelineShape : RectangleShape, ITimelineShape
    {
        #region CTor

        /// <summary>
        /// Constructs me
        /// </summary>
        public TimelineShape()
        {
        }

        /// <summary>
        /// Constructs me from serialiation
        /// </summary>
        /// <param name="objInfo">Holds the serialized data</param>
        /// <param name="objStreamingContext">The source and destination of a given serialized stream</param>
        protected TimelineShape(System.Runtime.Serialization.SerializationInfo objInfo, System.Runtime.Serialization.StreamingContext objStreamingContext) : base(objInfo, objStreamingContext)
        {
        }

        #endregion


        #region ClientArea

        private Font m_objFont;

        /// <summary>
        /// Gets the font for the shape
        /// </summary>
        public virtual Font Font
        {
            get
            {
                // A null font falls back to Control.DefaultFont, so this getter never returns
                // null.
                return m_objFont ?? Control.DefaultFont;
            }
            set
            {
                // This is a reference comparison, so assigning the same instance raises no
                // notifications and does no layout.
                if (m_objFont != value)
                {
                    // Changing is raised before the field is assigned and Changed after layout,
                    // and only Changed carries the Layout option.
                    OnPropertyChanging("Font", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Paint);
                    m_objFont = value;
                    PerformLayout();
                    OnPropertyChanged("Font", ECanvasElementChangeOptions.Layout, ECanvasElementChangeType.Paint);
                }
            }
        }

        private StringFormat CreateTextFormat()
        {
            StringFormat m_objTextFormat = Drawing.StringFormatUtility.CreateTypographic();
            m_objTextFormat.Alignment = StringAlignment.Center;
            m_objTextFormat.LineAlignment = StringAlignment.Center;
            // NoWrap with LineLimit keeps the text on one line and shows only whole lines.
            m_objTextFormat.FormatFlags = m_objTextFormat.FormatFlags | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
            // Text that is too wide is cut with an ellipsis instead of wrapping.
            m_objTextFormat.Trimming = StringTrimming.EllipsisCharacter;
            return m_objTextFormat;
        }

        #endregion


        #region Design Members

        /// <summary>
        /// Creates the geometry instance
        /// </summary>
        /// <param name="objTransform">The transformation</param>
        /// <returns>The geometry</returns>
        protected override Drawing.Geometry.ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
        {
            return new Drawing.Geometry.RectangleGeometry2D(this, objTransform);
        }


        /// <summary>
        /// Gets the geometry as a RectangeGeometry2D
        /// </summary>
        protected new Privivan.Drawing.Geometry.RectangleGeometry2D Geometry
        {
            get
            {
                // The cast holds only while CreateGeometryInstance returns a RectangleGeometry2D.
                return base.Geometry;
            }
        }

        #endregion


        #region DropTarget Events
        /// <summary>
        /// Handles the DragEnter event
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnDragEnter(DropTargetElementDragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        /// <summary>
        /// Handles the DragOver event
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            base.OnDragOver(e);
        }

        /// <summary>
        /// Handles the DragDrop event
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnDragDrop(DropTargetElementDragEventArgs e)
        {
            base.OnDragDrop(e);
        }

        /// <summary>
        /// Handles the DragLeave event
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnDragLeave(DropTargetElementEventArgs e)
        {
            base.OnDragLeave(e);
        }

        #endregion


        #region Paint

        /// <summary>
        /// Handles the Paint event
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            Graphics objGraphics = e.Graphics;

            //we work on the normalized geometry
            RectangleF objNormalized = NormalizedBounds;

            #region Fill
            // Shift the origin by the negative normalized offset so the geometry's fill lands
            // inside the normalized bounds.
            objGraphics.TranslateTransform(-objNormalized.X, -objNormalized.Y);

            Geometry.DrawFill(objGraphics, Fill);
            // Undo the shift before painting the client area, so it sees the transform the caller
            // passed in.
            objGraphics.TranslateTransform(objNormalized.X, objNormalized.Y);

            #endregion

            PaintClientArea(e);

            #region Border
            // The border is drawn after the client area so it stays on top of it, with the same
            // shift and undo as the fill.
            objGraphics.TranslateTransform(-objNormalized.X, -objNormalized.Y);
            Geometry.DrawBorder(objGraphics);
            objGraphics.TranslateTransform(objNormalized.X, objNormalized.Y);
            #endregion

        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Ensures that the unmanaged resources are freed when the element is garbage collected
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // The font is only dropped here, not disposed.
                    m_objFont = null;
                }
            }
            // The base class is called on every call, even when this shape is already disposed.
            base.Dispose(bIsDisposing);
        }
        #endregion


        #region IVisualElement Members

        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            // The explicit interface member forwards to the public IsInside.
            return IsInside(in rcRectangle);
        }

        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add
            {
                // Subscriptions made through the interface go to the base event.
                base.ParentAdded += value;
            }
            remove
            {
                base.ParentAdded -= value;
            }
        }

        #endregion
    }
}
