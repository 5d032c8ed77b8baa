/*
 * A drop-down list of DateInfo<T> items that is read and set by the wrapped value rather than by
 * index. The list style is fixed in the constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    public abstract class DateInfoComboBox<T> : ComboBox where T : struct
    {
        public DateInfoComboBox()
        {
            base.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            // Assignments are discarded, so the list style set in the constructor cannot be
            // changed through this type.
            set {}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public T SelectedInfoValue
        {
            get
            {
                DateInfo<T> dateInfo = SelectedItem as DateInfo<T>;
                // With no selection, or a selected item that is not a DateInfo<T>, this gives
                // default(T), which can equal a real value such as DayOfWeek.Sunday.
                return dateInfo != null ? dateInfo.Value : default(T);
            }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    DateInfo<T> dateInfo = Items[i] as DateInfo<T>;
                    // Selects the first item whose value equals the given one; with no match the
                    // selection is left unchanged.
                    if (dateInfo != null && object.Equals(dateInfo.Value, value))
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }
    }
}
