using System;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Globalization;


namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents an item and a category in an <see cref="ActiveMenu"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Derrive from this class to implement items and categories that can be
    /// placed into the <see cref="ActiveMenu"/>.
    /// </para>
    /// </remarks>
    public abstract class ActiveMenuObject : DisposableObject
    {
        /// <summary>
        /// Default <see cref="TooltipText"/> is <b>null</b>.
        /// </summary>
        protected const string DEFAULT_TOOLTIPTEXT = null;

        /// <summary>
        /// Default <see cref="Enabled"/> state is <b>true</b>.
        /// </summary>
        public const bool DefaultEnabled = true;


        /// <summary>
        /// <see cref="ActiveMenu"/> that contains this item.
        /// </summary>
        private ActiveMenu m_objControl = null;

        /// <summary>
        /// Tooltip text that is shown when the mouse cursor is over this
        /// <see cref="ActiveMenuObject"/>.
        /// </summary>
        /// <remarks>
        /// <b>Null</b> or <see cref="string.Empty"/> hide the tooltip.
        /// </remarks>
        private string m_strTooltipText;

        /// <summary>
        /// Bounds of this object.
        /// </summary>
        private RectangleF m_rcBounds;

        /// <summary>
        /// Current draw state of the <see cref="ActiveMenuObject"/>.
        /// </summary>
        private EActiveMenuItemDrawState m_intDrawState;


        /// <summary>
        /// Fires when the <see cref="TooltipText"/> is changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler TooltipTextChanged;

        /// <summary>
        /// Fires when the <see cref="Enabled"/> changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler EnabledChanged;


        /// <summary>
        /// Whether this <see cref="ActiveMenuObject"/> is enabled.
        /// </summary>
        private bool m_bEnabled = DefaultEnabled;


        /// <summary>
        /// Draws this <see cref="ActiveMenuObject"/>.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        /// <param name="objStyle"><see cref="ActiveMenuStyle"/> used to draw
        /// this <see cref="ActiveMenuObject"/>.</param>
        protected abstract void OnPaint(ControlDrawingContext e, ActiveMenuStyle objStyle);


        /// <summary>
        /// Initializes a new <see cref="ActiveMenuObject"/>.
        /// </summary>
        /// <param name="strTooltipText">Value of <see cref="TooltipText"/>.</param>
        protected ActiveMenuObject(string strTooltipText)
        {
            // Null or an empty string here starts the object with no tooltip.
            m_strTooltipText = strTooltipText;
        }


        #region Properties


        /// <summary>
        /// Gets or sets the tooltip text that is shown when the mouse cursor
        /// is over this <see cref="ActiveMenuObject"/>.
        /// </summary>
        /// <remarks>
        /// <b>Null</b> or <see cref="string.Empty"/> hide the tooltip.
        /// </remarks>
        public string TooltipText
        {
            get
            {
                return m_strTooltipText;
            }
            set
            {
                // Raises the event only on a real change; string inequality compares content, so
                // assigning equal text does not fire it.
                if (value != this.TooltipText)
                {
                    m_strTooltipText = value;
                    OnTooltipTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="TooltipTextChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnTooltipTextChanged(EventArgs e)
        {
            // Any subscriber can throw, and that exception reaches the code that set TooltipText.
            if (null != TooltipTextChanged) TooltipTextChanged(this, e);
        }


        /// <summary>
        /// Gets or sets whether this <see cref="ActiveMenuObject"/> is enabled.
        /// </summary>
        /// <remarks>
        /// If disabled, the item captions are shown faded monotone. There are no
        /// <see cref="ActiveMenu.ItemClick"/> events for disabled items.
        /// </remarks>
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                // Setting the same value again does nothing, so no repaint and no event happen.
                if (m_bEnabled != value)
                {
                    m_bEnabled = value;
                    // The repaint is requested before handlers run, so a handler that reads
                    // Enabled sees the new state.
                    Invalidate();

                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="EnabledChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (null != EnabledChanged) EnabledChanged(this, e);
        }


        /// <summary>
        /// Lets the owning menu run the protected OnPaint without making it public.
        /// </summary>
        internal void FireOnPaint(ControlDrawingContext e, ActiveMenuStyle objStyle)
        {
            OnPaint(e, objStyle);
        }
        #endregion


        #region Internal (do not use these)


        /// <summary>
        /// Gets or sets the bounds of this <see cref="ActiveMenuObject"/>.
        /// </summary>
        internal RectangleF Bounds
        {
            get
            {
                return m_rcBounds;
            }
            set
            {
                // Set by the owning menu's layout; the object only stores it.
                m_rcBounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the current draw state of the <see cref="ActiveMenuObject"/>.
        /// </summary>
        internal EActiveMenuItemDrawState DrawState
        {
            get
            {
                return m_intDrawState;
            }
            set
            {
                // Stored as given; the menu decides which state to draw.
                m_intDrawState = value;
            }
        }

        /// <summary>
        /// Changes owner <see cref="ActiveMenu"/>.
        /// </summary>
        internal virtual void SetControl(ActiveMenu objControl)
        {
            // Null detaches the object, after which Invalidate and PerformLayout do nothing.
            m_objControl = objControl;
        }
        #endregion


        #region Control management


        /// <summary>
        /// Gets the <see cref="ActiveMenu"/> that contains this item.
        /// </summary>
        public ActiveMenu Control
        {
            get
            {
                return m_objControl;
            }
        }

        /// <summary>
        /// Invalidates the <see cref="Control"/> and makes it repaint after an update.
        /// </summary>
        public void Invalidate()
        {
            // Does nothing while the object belongs to no menu.
            if (null != m_objControl)
                m_objControl.InvalidateObject(this);
        }

        /// <summary>
        /// Forces the <see cref="ActiveMenuObject"/> to use up-to-date layout infomation.
        /// </summary>
        public void PerformLayout()
        {
            // Read once into a local so the null and disposed checks and the calls all use the
            // same control.
            ActiveMenu objControl = this.Control;
            if (null != objControl &&
                !objControl.IsDisposed)
            {
                // Layout runs before Invalidate, so the repaint uses the new bounds.
                objControl.PerformLayout();
                objControl.Invalidate();
            }
        }
        #endregion


        /// <summary>
        /// Releases the resources used by the <see cref="ActiveMenuObject"/> object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// Indicates whether the method was called from <see cref="IDisposable.Dispose()"/>.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objControl = null;
                    m_strTooltipText = null;

                    // Clearing the events drops references to subscribers, so they are not kept
                    // alive by this object.
                    TooltipTextChanged = null;
                    EnabledChanged = null;
                }
            }


            base.Dispose(bIsDisposing);
        }
    }
}
