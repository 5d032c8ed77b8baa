/*
 * Hosts a ZoomSliderControl on a tool strip or status strip and forwards its properties, methods
 * and events to that control, so the hosted control holds the range, value and step state. Through
 * IZoomProvider and IZoomProviderControl it can act as a zoom source or target, for example for
 * ToolStripZoomTextBox.LoadFrom and ApplyTo. LoadFrom sets the range and the value inside one
 * BeginInit/EndInit bracket.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    [DefaultProperty("Value")]
    [DefaultEvent("Scroll")]
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class ToolStripZoomSlider : ToolStripControlHost, IZoomProviderControl, IZoomProvider, ISupportInitialize
    {
        public ToolStripZoomSlider() : base(CreateControlInstance())
        {

        }

        /// <summary>
        /// The method is static because it runs as the base constructor's argument, before this
        /// instance exists. AutoSize is off so the tool strip host sizes the control, and the back
        /// colour is transparent.
        /// </summary>
        private static ZoomSliderControl CreateControlInstance()
        {
            ZoomSliderControl objControl = new ZoomSliderControl()
            {
                AutoSize = false,
                BackColor = Color.Transparent,
            };

            return objControl;
        }

        /// <summary>
        /// Typed view of the hosted control that hides the base property. The as-cast would give
        /// null for any other control, but the constructor hosts a ZoomSliderControl.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ZoomSliderControl Control
        {
            get { return base.Control as ZoomSliderControl; }
        }

        public void BeginInit()
        {
            this.Control.BeginInit();
        }

        public void EndInit()
        {
            this.Control.EndInit();
        }

        public void SetRange(int intMinimum, int intMiddle, int intMaximum)
        {
            this.Control.SetRange(intMinimum, intMiddle, intMaximum);
        }

        public void SetRangeF(float fltMinimum, float fltMiddle, float fltMaximum)
        {
            this.Control.SetRangeF(fltMinimum, fltMiddle, fltMaximum);
        }

        /// <summary>
        /// Reads only the provider's ZoomFactor; its AutoZoomType is ignored.
        /// </summary>
        public void LoadFrom(float fltMinimum, float fltMiddle, float fltMaximum, IAutoZoomProvider objZoomProvider)
        {
            this.LoadFrom(fltMinimum, fltMiddle, fltMaximum, objZoomProvider.ZoomFactor);
        }

        /// <summary>
        /// The range is set before the value, so the value is assigned once the new range is in
        /// place, and both steps sit in one init bracket. Example: LoadFrom(0.1f, 1f, 5f, 2f) sets
        /// the range 0.1, 1, 5 and then ValueF 2.
        /// </summary>
        public void LoadFrom(float fltMinimum, float fltMiddle, float fltMaximum, float fltZoomFactor)
        {
            this.BeginInit();
            this.SetRangeF(fltMinimum, fltMiddle, fltMaximum);
            this.ValueF = fltZoomFactor;
            this.EndInit();
        }

        [DefaultValue(EZoomSliderThumbStyle.Wide)]
        public EZoomSliderThumbStyle ThumbStyle
        {
            get { return this.Control.ThumbStyle; }
            set { this.Control.ThumbStyle = value; }
        }

        /// <summary>
        /// These DefaultValue attributes serve designer serialization and reset only; the actual
        /// starting values come from ZoomSliderControl.
        /// </summary>
        [DefaultValue(10)]
        public int Minimum
        {
            get { return this.Control.Minimum; }
            set { this.Control.Minimum = value; }
        }

        [DefaultValue(100)]
        public int Middle
        {
            get { return this.Control.Middle; }
            set { this.Control.Middle = value; }
        }

        [DefaultValue(500)]
        public int Maximum
        {
            get { return this.Control.Maximum; }
            set { this.Control.Maximum = value; }
        }

        [DefaultValue(100)]
        public int Value
        {
            get { return this.Control.Value; }
            set { this.Control.Value = value; }
        }

        [DefaultValue(1.00F)]
        public float ValueF
        {
            get { return this.Control.ValueF; }
            set { this.Control.ValueF = value; }
        }

        public void SetScrollValueF(float fltValue)
        {
            this.Control.SetScrollValueF(fltValue);
        }

        [DefaultValue(10)]
        public int ZoomInChange
        {
            get { return Control.ZoomInChange; }
            set
            {
                // The setters here and in ZoomOutChange write to the control only when the value
                // differs.
                if (value != this.ZoomInChange)
                {
                    Control.ZoomInChange = value;
                }
            }
        }

        [DefaultValue(-10)]
        public int ZoomOutChange
        {
            get { return Control.ZoomOutChange; }
            set
            {
                if (value != ZoomOutChange)
                {
                    Control.ZoomOutChange = value;
                }
            }
        }

        /// <summary>
        /// Add and remove go straight to the hosted control, so handlers are stored on it.
        /// </summary>
        public event ZoomSliderControlValueChangedEventHandler ValueChanged
        {
            add { this.Control.ValueChanged += value; }
            remove { this.Control.ValueChanged -= value; }
        }

        public event ZoomSliderControlScrollEventHandler Scroll
        {
            add { this.Control.Scroll += value; }
            remove { this.Control.Scroll -= value; }
        }
        
        public void ZoomIn()
        {
            Control.ZoomIn();
        }

        public void ZoomOut()
        {
            Control.ZoomOut();
        }

        public void Zoom(EZoomDirection intDirection)
        {
            Control.Zoom(intDirection);
        }

        public void Zoom(int intIncrement)
        {
            Control.Zoom(intIncrement);
        }

        /// <summary>
        /// Keeps the width at 100 pixels or more: a base width of 60 becomes 100, while 150 stays
        /// 150.
        /// </summary>
        public override Size GetPreferredSize(Size szConstrainingSize)
        {
            Size szPreferredSize = base.GetPreferredSize(szConstrainingSize);

            szPreferredSize.Width = Math.Max(szPreferredSize.Width, 100);
            return szPreferredSize;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new ToolStripZoomSliderAccessibleObject(this);
        }

        #region IZoomProvider Members

        /// <summary>
        /// Explicit, so this factor is exposed only through IZoomProvider; it reports ValueF.
        /// </summary>
        float IZoomProvider.ZoomFactor
        {
            get { return this.ValueF; }
        }

        #endregion

        #region IZoomProviderControl Members

        /// <summary>
        /// Bracket methods of IZoomProviderControl, forwarded to the hosted control.
        /// ToolStripZoomTextBox.ApplyTo calls them around its Zoom call.
        /// </summary>
        public void BeginUpdate()
        {
            Control.BeginUpdate();
        }

        public void EndUpdate()
        {
            Control.EndUpdate();
        }

        public void SuspendLayout()
        {
            Control.SuspendLayout();
        }

        public void ResumeLayout()
        {
            Control.ResumeLayout();
        }

        /// <summary>
        /// Explicit, so a caller holding IZoomProviderControl sets a factor with options here,
        /// while the public Zoom overloads step by direction or by increment.
        /// </summary>
        void IZoomProviderControl.Zoom(float fltZoomFactor, EZoomOptions intOptions)
        {
            this.Control.Zoom(fltZoomFactor, intOptions);
        }
        #endregion
        
        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }

        #region ToolStripZoomSliderAccessibleObject class

        /// <summary>
        /// Reports the owner's AccessibleRole when one is set; otherwise it reports Slider.
        /// </summary>
        sealed class ToolStripZoomSliderAccessibleObject : ToolStripItem.ToolStripItemAccessibleObject
        {
            readonly ToolStripZoomSlider m_objOwner;
            public ToolStripZoomSliderAccessibleObject(ToolStripZoomSlider objOwner)
                : base(objOwner)
            {
                this.m_objOwner = objOwner;
            }

            public override AccessibleRole Role
            {
                get
                {
                    if (this.m_objOwner != null)
                    {
                        AccessibleRole intRole = this.m_objOwner.AccessibleRole;

                        if (intRole != AccessibleRole.Default)
                        {
                            return intRole;
                        }
                    }

                    return AccessibleRole.Slider;
                }
            }
        }
        #endregion
    }
}
