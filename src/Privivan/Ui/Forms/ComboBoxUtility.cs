using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// <see cref="ComboBoxUtility"/> is a static utility class for working with combo box controls.
    /// </summary>
    public static class ComboBoxUtility
    {
        #region Public Methods

        /// <summary>
        /// Sets the selected value in the specified <see cref="ComboBox"/>.
        /// </summary>
        /// <param name="objControl">A <see cref="ComboBox"/> to set the selected value on.</param>
        /// <param name="intValue">An enumeration value to set as the selected value.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="intValue"/> is not found in <paramref name="objControl"/>.</exception>
        public static void SetSelectedValue<TEnum>(this ComboBox objControl, TEnum intValue)
            where TEnum : unmanaged, Enum
        {
            // Items are scanned in order, so the first item whose enum value matches wins; a
            // duplicate value later in the list is never selected.
            for (int i = 0; i < objControl.Items.Count; i++)
            {
                // Items that don't carry an enum value of this exact type are skipped, so a mixed
                // list never throws for those entries.
                if ((objControl.Items[i] is IItemWithEnumValue<TEnum> objItem) && objItem.Value.Equals(intValue))
                {
                    objControl.SelectedIndex = i;
                    return;
                }
            }

            // Reached only when no item matched, including an empty list; the current selection is
            // left as it was.
            throw new ArgumentOutOfRangeException(nameof(intValue));
        }

        /// <summary>
        /// Sets the selected value in the specified <see cref="ToolStripComboBox"/>.
        /// </summary>
        /// <param name="objControl">A <see cref="ToolStripComboBox"/> to set the selected value on.</param>
        /// <param name="intValue">An enumeration value to set as the selected value.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="intValue"/> is not found in <paramref name="objControl"/>.</exception>
        public static void SetSelectedValue<TEnum>(this ToolStripComboBox objControl, TEnum intValue)
            where TEnum : unmanaged, Enum
        {
            // The ToolStrip variant delegates to its hosted ComboBox, so both share the same
            // lookup and failure rules.
            SetSelectedValue(objControl.ComboBox, intValue);
        }

        /// <summary>
        /// Gets the enumeration value associated with the currently selected item.
        /// </summary>
        /// <param name="objControl">A <see cref="ComboBox"/> to get the value of the currently selected item from.</param>
        /// <param name="intDefaultValue">An enumeration value to return if <paramref name="objControl"/> doesn't have a selected item.</param>
        /// <returns>The enumeration value associated with the currently selected item, or <paramref name="intDefaultValue"/> if <paramref name="objControl"/> doesn't have a selected item.</returns>
        public static TEnum GetSelectedValue<TEnum>(this ComboBox objControl, TEnum intDefaultValue)
            where TEnum : unmanaged, Enum
        {
            // No selection (SelectedItem null) and an item without an enum value both fall through
            // to the default.
            if (objControl.SelectedItem is IItemWithEnumValue<TEnum> objItem)
                return objItem.Value;

            return intDefaultValue;
        }

        /// <summary>
        /// Gets the enumeration value associated with the currently selected item.
        /// </summary>
        /// <param name="objControl">A <see cref="ToolStripComboBox"/> to get the value of the currently selected item from.</param>
        /// <param name="intDefaultValue">An enumeration value to return if <paramref name="objControl"/> doesn't have a selected item.</param>
        /// <returns>The enumeration value associated with the currently selected item, or <paramref name="intDefaultValue"/> if <paramref name="objControl"/> doesn't have a selected item.</returns>
        public static TEnum GetSelectedValue<TEnum>(this ToolStripComboBox objControl, TEnum intDefaultValue)
            where TEnum : unmanaged, Enum
        {
            // Same rules as the ComboBox overload, applied to the hosted control.
            return GetSelectedValue(objControl.ComboBox, intDefaultValue);
        }

        #endregion
    }
}
