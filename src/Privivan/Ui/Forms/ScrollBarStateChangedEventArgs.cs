using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a scroll bar state.
    /// </summary>
    public class ScrollBarStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates whether the <see cref="ScrollBar"/> is visible.
        /// </summary>
        private bool m_bIsVisible;

        /// <summary>
        /// The minimum value of the <see cref="ScrollBar"/>.
        /// </summary>
        private Int32 m_intMinimum;

        /// <summary>
        /// The maximum value of the <see cref="ScrollBar"/>.
        /// </summary>
        private Int32 m_intMaximum;

        /// <summary>
        /// The small change of the <see cref="ScrollBar"/>.
        /// </summary>
        private Int32 m_intSmallChange;

        /// <summary>
        /// The large change of the <see cref="ScrollBar"/>.
        /// </summary>
        private Int32 m_intLargeChange;

        /// <summary>
        /// The value of the <see cref="ScrollBar"/>.
        /// </summary>
        private Int32 m_intValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollBarStateChangedEventArgs"/>
        /// class with the specified values.
        /// </summary>
        /// <param name="intScrollBarType">
        /// The <see cref="EScrollBarType"/> that identifies the instance.
        /// </param>
        public ScrollBarStateChangedEventArgs(EScrollBarType intScrollBarType)
        {
            // Every other constructor chains here, so the type is set before any property setter
            // records a change flag.
            ScrollBarType = intScrollBarType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollBarStateChangedEventArgs"/>
        /// class with the specified values.
        /// </summary>
        /// <param name="intScrollBarType">
        /// The <see cref="EScrollBarType"/> that identifies the instance.
        /// </param>
        /// <param name="objScrollBarState">
        /// The values of the <see cref="ScrollBar"/>.
        /// </param>
        public ScrollBarStateChangedEventArgs(EScrollBarType intScrollBarType, ScrollBarState objScrollBarState, EScrollBarStateChangedOptions intChanged)
            : this(intScrollBarType)
        {
            // The assignment both copies the visibility and sets the Visible change flag; range
            // values are only converted when the source state is visible, so a hidden state
            // carries no range flags.
            if (Visible = objScrollBarState.Visible)
            {
                // Minimum
                if ((intChanged & EScrollBarStateChangedOptions.Minimum) == EScrollBarStateChangedOptions.Minimum)
                {
                    // Source values are divided by Delta to get integer scroll-bar units. For
                    // example, Minimum 2.5 with Delta 0.5 gives 5. Floor keeps the minimum from
                    // rising above the source value.
                    Minimum = (Int32)System.Math.Floor(objScrollBarState.Minimum / objScrollBarState.Delta);
                }

                // Maximum
                if ((intChanged & EScrollBarStateChangedOptions.Maximum) == EScrollBarStateChangedOptions.Maximum)
                {
                    // Ceiling keeps the maximum from falling below the source value. For example,
                    // 10.2 with Delta 1 gives 11.
                    Maximum = (Int32)System.Math.Ceiling(objScrollBarState.Maximum / objScrollBarState.Delta);
                }

                // SmallChange
                if ((intChanged & EScrollBarStateChangedOptions.SmallChange) == EScrollBarStateChangedOptions.SmallChange)
                {
                    SmallChange = (Int32)System.Math.Ceiling(objScrollBarState.SmallChange / objScrollBarState.Delta);
                }

                // LargeChange
                if ((intChanged & EScrollBarStateChangedOptions.LargeChange) == EScrollBarStateChangedOptions.LargeChange)
                {
                    LargeChange = (Int32)System.Math.Ceiling(objScrollBarState.LargeChange / objScrollBarState.Delta);
                }

                // Value
                if ((intChanged & EScrollBarStateChangedOptions.Value) == EScrollBarStateChangedOptions.Value)
                {
                    // The state object converts Value itself, so Delta is applied the same way as
                    // when the value is read back.
                    Value = objScrollBarState.GetScrollBarValueFromFloat(objScrollBarState.Value);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollBarStateChangedEventArgs"/>
        /// class with the specified values.
        /// </summary>
        /// <param name="intScrollBarType">
        /// The <see cref="EScrollBarType"/> that identifies the instance.
        /// </param>
        /// <param name="bVisible">
        /// The visible flag of the <see cref="ScrollBar"/>.
        /// </param>
        public ScrollBarStateChangedEventArgs(EScrollBarType intScrollBarType, Boolean bVisible)
            : this(intScrollBarType)
        {
            Visible = bVisible;
        }

        /// <summary>
        /// A <see cref="EScrollBarType"/> that identifies the instance.
        /// </summary>
        public EScrollBarType ScrollBarType
        {
            get;
            private set;
        }

        /// <summary>
        /// Defines which values have changed.
        /// </summary>
        public EScrollBarStateChangedOptions Changed
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicates whether the <see cref="ScrollBar"/> is visible.
        /// </summary>
        public virtual Boolean Visible
        {
            get
            {
                return m_bIsVisible;
            }

            set
            {
                m_bIsVisible = value;
                // Every setter ORs its flag into Changed, so a flag stays set once assigned, even
                // if the value is unchanged.
                Changed |= EScrollBarStateChangedOptions.Visible;
            }
        }

        /// <summary>
        /// The minimum value of the <see cref="ScrollBar"/>.
        /// </summary>
        public virtual Int32 Minimum
        {
            get
            {
                return m_intMinimum;
            }

            set
            {
                m_intMinimum = value;
                Changed |= EScrollBarStateChangedOptions.Minimum;
            }
        }

        /// <summary>
        /// The maximum value of the <see cref="ScrollBar"/>.
        /// </summary>
        public virtual Int32 Maximum
        {
            get
            {
                return m_intMaximum;
            }

            set
            {
                m_intMaximum = value;
                Changed |= EScrollBarStateChangedOptions.Maximum;
            }
        }

        /// <summary>
        /// The small change of the <see cref="ScrollBar"/>.
        /// </summary>
        public virtual Int32 SmallChange
        {
            get
            {
                return m_intSmallChange;
            }

            set
            {
                m_intSmallChange = value;
                Changed |= EScrollBarStateChangedOptions.SmallChange;
            }
        }

        /// <summary>
        /// The large change of the <see cref="ScrollBar"/>.
        /// </summary>
        public virtual Int32 LargeChange
        {
            get
            {
                return m_intLargeChange;
            }

            set
            {
                m_intLargeChange = value;
                Changed |= EScrollBarStateChangedOptions.LargeChange;
            }
        }

        /// <summary>
        /// The value of the <see cref="ScrollBar"/>.
        /// </summary>
        public virtual Int32 Value
        {
            get
            {
                return m_intValue;
            }

            set
            {
                m_intValue = value;
                Changed |= EScrollBarStateChangedOptions.Value;
            }
        }

        /// <summary>
        /// Validates the instance.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate()
        {
            // Minimum
            if (HasChanged(EScrollBarStateChangedOptions.Minimum))
            {
                if (Minimum < 0)
                {
                    throw new ApplicationException("Minimum is less than zero!");
                }
            }

            // Maximum
            if (HasChanged(EScrollBarStateChangedOptions.Maximum))
            {
                if (Maximum < 0)
                {
                    throw new ApplicationException("Maximum is less than zero!");
                }
            }

            // Minimum / Maximum
            if (HasChanged(EScrollBarStateChangedOptions.Minimum | EScrollBarStateChangedOptions.Maximum))
            {
                if (Minimum > Maximum)
                {
                    throw new ApplicationException("The minimum is larger than maximum!");
                }
            }

            // Value
            if (HasChanged(EScrollBarStateChangedOptions.Value))
            {
                if (Value < 0)
                {
                    throw new ApplicationException("The value is less than zero!");
                }
            }

            // Minimum / Value
            if (HasChanged(EScrollBarStateChangedOptions.Minimum | EScrollBarStateChangedOptions.Value))
            {
                if (Value < Minimum)
                {
                    throw new ArgumentException("The value is less than minimum!", "Value");
                }
            }

            // Maximum / Value
            if (HasChanged(EScrollBarStateChangedOptions.Maximum | EScrollBarStateChangedOptions.Value))
            {
                if (Value > Maximum)
                {
                    throw new ApplicationException("The value is larger than maximum!");
                }
            }
        }

        /// <summary>
        /// Determines whether the specified option has been changed.
        /// </summary>
        /// <param name="intOptions">
        /// The option to test.
        /// </param>
        /// <returns>
        /// True if the specified option has been changed, false otherwise.
        /// </returns>
        public Boolean HasChanged(EScrollBarStateChangedOptions intOptions)
        {
            // True only when every bit in intOptions is set. An empty mask always returns true.
            return ((Changed & intOptions) == intOptions);
        }

        /// <summary>
        /// Validates a changed option.
        /// </summary>
        /// <param name="intOptions">
        /// The changed options.
        /// </param>
        [Conditional("DEBUG")]
        private void ValidateChanged(EScrollBarStateChangedOptions intOptions)
        {
            if (!HasChanged(intOptions))
            {
                throw new InvalidOperationException("The property has not changed!");
            }
        }

        /// <summary>
        /// Applies the values to the specified <see cref="ScrollBar"/>.
        /// </summary>
        /// <param name="objScrollBar">
        /// The <see cref="ScrollBar"/> to apply the values to.
        /// </param>
        /// <param name="bIsScrollBarAlwaysVisible">
        /// True, if the <see cref="ScrollBar"/> is always visible, false otherwise.
        /// </param>
        public virtual void Apply(ScrollBar objScrollBar, Boolean bIsScrollBarAlwaysVisible)
        {
            // Layout is suspended while several range properties change one after another. The
            // finally block resumes it even when a check below throws.
            objScrollBar.SuspendLayout();
            try
            {
                // Minimum
                if (HasChanged(EScrollBarStateChangedOptions.Minimum))
                {
                    if (objScrollBar.Minimum != Minimum)
                    {
                        objScrollBar.Minimum = Minimum;
                    }
                }

                // Maximum
                if (HasChanged(EScrollBarStateChangedOptions.Maximum))
                {
                    var intMaximum = Maximum;
                    if (HasChanged(EScrollBarStateChangedOptions.SmallChange | EScrollBarStateChangedOptions.LargeChange))
                    {
                        // Adds LargeChange minus SmallChange when both change flags are set. For
                        // example, Maximum 100, LargeChange 10 and SmallChange 1 give 109.
                        intMaximum += LargeChange - SmallChange;
                    }

                    if (objScrollBar.Maximum != intMaximum)
                    {
                        objScrollBar.Maximum = Maximum;
                    }
                }

                // SmallChange
                if (HasChanged(EScrollBarStateChangedOptions.SmallChange))
                {
                    if (objScrollBar.SmallChange != SmallChange)
                    {
                        objScrollBar.SmallChange = SmallChange;
                    }
                }

                // LargeChange
                if (HasChanged(EScrollBarStateChangedOptions.LargeChange))
                {
                    if (objScrollBar.LargeChange != LargeChange)
                    {
                        objScrollBar.LargeChange = LargeChange;
                    }

                    // Reaching this branch with LargeChange marked but SmallChange unmarked
                    // throws, so callers must mark both together.
                    if (HasChanged(EScrollBarStateChangedOptions.SmallChange | EScrollBarStateChangedOptions.LargeChange))
                    {
                        var intMaximum = Maximum + (LargeChange - SmallChange);
                        if (HasChanged(EScrollBarStateChangedOptions.Maximum) && (objScrollBar.Maximum != intMaximum))
                        {
                            objScrollBar.Maximum += LargeChange - SmallChange;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("LargeChange and SmallChange not marked!");
                    }
                }

                // Value
                if (HasChanged(EScrollBarStateChangedOptions.Value))
                {
                    // These bounds are read from the scroll bar after the range updates above, not
                    // from this instance.
                    if (Value < objScrollBar.Minimum)
                    {
                        throw new ApplicationException("The value is less than minimum!");
                    }

                    if (Value > objScrollBar.Maximum)
                    {
                        throw new ApplicationException("The value is larger than maximum!");
                    }

                    // When the target already equals the current value, the value is first moved
                    // one step and then set back, so that setting it actually changes the value.
                    // The step is upward unless the value is at Maximum, then downward; at a
                    // single-point range no step happens.
                    if (objScrollBar.Value == Value)
                    {
                        if (Value < objScrollBar.Maximum)
                        {
                            objScrollBar.Value = Math.Min(Math.Max(objScrollBar.Value + 1, objScrollBar.Minimum), objScrollBar.Maximum);
                        }
                        else if (Value > objScrollBar.Minimum)
                        {
                            objScrollBar.Value = Math.Min(Math.Max(objScrollBar.Value - 1, objScrollBar.Minimum), objScrollBar.Maximum);
                        }
                    }

                    objScrollBar.Value = Value;
                    // Throws if the control did not take the value, for example because it was
                    // clamped.
                    if (objScrollBar.Value != Value)
                    {
                        throw new ApplicationException("Value not set as expected!");
                    }
                }
            }
            finally
            {
                // Resume Layout
                objScrollBar.ResumeLayout();
            }

            // Visible
            if (HasChanged(EScrollBarStateChangedOptions.Visible))
            {
                // Determine the value
                var bVisible = Visible || bIsScrollBarAlwaysVisible;

                var objParentControl = objScrollBar.Parent;
                // By operator precedence this reads (parent exists and is hidden) or (visibility
                // differs). A hidden parent makes the control's Visible read false, so it is
                // assigned anyway to keep the requested value.
                if ((objParentControl != null) && (!objParentControl.Visible) || (objScrollBar.Visible != bVisible))
                {
                    objScrollBar.Visible = bVisible;
                }
            }
        }
    }
}
