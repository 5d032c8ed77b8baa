/*
 * A drop-down editor lists the standard values of a property's TypeConverter. EditValue gets the
 * editor service, fills an owner-drawn list box with each value wrapped with its converted text
 * and sizes the list to the widest text. It preselects the current value, waits in DropDownControl
 * until the drop-down closes and returns the selection if it differs. A mouse selection or Return
 * closes the drop-down. Other keys set a flag so the selection change they cause does not close
 * it. When the editor reports that it can paint, each item gets a preview drawn by the editor's
 * own PaintValue.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using Drawing;
    using Ui.Forms;

    #endregion

    public class StandardValuesEditor : UITypeEditor {
        #region Nested Types

        /// <summary>
        /// IntegralHeight is off so EditValue can set any height, not just whole items.
        /// </summary>
        private class StandardValuesListBox : ListBoxEx {
            #region Fields

            private ITypeDescriptorContext m_objContext;
            private UITypeEditor      m_objUIEditor;

            #endregion

            #region Construction

            public StandardValuesListBox(ITypeDescriptorContext objContext, UITypeEditor objUIEditor, TypeConverter objConverter) {
                m_objContext          = objContext;
                m_objUIEditor         = objUIEditor;
                BorderStyle            = BorderStyle.None;
                IntegralHeight         = false;
                DrawMode               = DrawMode.OwnerDrawVariable;
                DoubleBuffered = true;
                ItemHeight = this.Font.Height + 3;}

            #endregion

            /// <summary>
            /// The index guard skips drawing when the list is empty or the index is -1. The preview
            /// occupies 20 pixels starting 2 pixels in. The text then shifts by 25, which leaves a
            /// 3-pixel gap. EditValue adds the same 25 to the list width, so both numbers must
            /// change together.
            /// </summary>
            protected override void OnDrawItem(DrawItemEventArgs e) {
                e.DrawBackground();
                if (e.Index >= 0 && e.Index < Items.Count) {
                    Graphics      objGraphics      = e.Graphics;
                    ValueWrapper  objWrapper = (ValueWrapper)Items[e.Index];
                    Object        objValue      = objWrapper.Value;
                    Rectangle     rcValueImage;
                    Rectangle     rcText    = e.Bounds;
                    String        strDisplayText;

                    if (m_objUIEditor.GetPaintValueSupported(m_objContext)) {
                        rcValueImage = new Rectangle(rcText.X + 2, rcText.Y, 20, rcText.Height - 1);

                        // Graphics.Clip returns a copy. The saved region restores the original
                        // clip after PaintValue, which keeps a subclass's drawing from spilling
                        // into the text area.
                        using (Region objClipRegion = objGraphics.Clip) {
                            objGraphics.IntersectClip(rcValueImage);
                            m_objUIEditor.PaintValue(new PaintValueEventArgs(m_objContext, objValue, objGraphics, rcValueImage));
                            objGraphics.Clip = objClipRegion;
                        }

                        rcText.X += 25;
                        rcText.Width -= 25;
                    }

                    strDisplayText = objWrapper.Text;
                    if (String.IsNullOrEmpty(strDisplayText) == false) {
                        using (Brush objBrush = new SolidBrush(e.ForeColor)) {
                            using (StringFormat objStrFormat = StringFormatUtility.CreateTypographic()) {
                                objStrFormat.Alignment     = StringAlignment.Near;
                                objStrFormat.LineAlignment = StringAlignment.Center;
                                objStrFormat.Trimming      = StringTrimming.EllipsisCharacter;

                                objGraphics.DrawString(strDisplayText, Font, objBrush, rcText, objStrFormat);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a standard value with the text computed once in EditValue. ToString serves the
        /// ListBox wherever it needs an item's text, and gives empty text for a null Text.
        /// </summary>
        private sealed class ValueWrapper {
            public ValueWrapper(Object objValue, String strText) {
                Value = objValue;
                Text  = strText;
            }

            public Object Value { get; private set; }

            public String Text { get; private set; }

            public override String ToString() {
                return Text ?? String.Empty;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set on each EditValue call and read by the key and selection handlers, so an instance
        /// serves one edit at a time.
        /// </summary>
        private IWindowsFormsEditorService m_objEditorService;
        /// <summary>
        /// True after a non-Return key, so the selection change that key causes does not close the
        /// drop-down. The flag clears itself on the next selection change.
        /// </summary>
        private Boolean              m_bIgnoreNextSelectChange;

        #endregion

        #region Construction

        public StandardValuesEditor() {}

        #endregion

        #region Inherited Members

        public override Boolean IsDropDownResizable => true;

        /// <summary>
        /// Without a context, DropDown is reported. With a context, DropDown is reported only when
        /// the property's converter offers standard values; otherwise None.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext) {
            if (objContext != null) {
                TypeConverter objConverter = GetConverter(objContext);
                if (objConverter != null && objConverter.GetStandardValuesSupported(objContext))
                    return UITypeEditorEditStyle.DropDown;
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.DropDown;
        }

        protected static TypeConverter GetConverter(ITypeDescriptorContext objContext) {
            return objContext.PropertyDescriptor.Converter;
        }

        /// <summary>
        /// The handlers are attached before the list is filled, and the finally block detaches them
        /// even if filling or showing throws.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext objContext, IServiceProvider objProvider, Object value) {
            CultureInfo objCulture = CultureInfo.CurrentCulture;
            if (objProvider.TryGetService(out m_objEditorService)) {
                m_bIgnoreNextSelectChange = false;
                TypeConverter objConverter = GetConverter(objContext);
                using (StandardValuesListBox objListBox = new StandardValuesListBox(objContext, this, objConverter)) {
                    objListBox.SelectedIndexChanged += OnListBoxSelectedIndexChanged;
                    objListBox.KeyDown              += OnListKeyDown;
                    try {
                        TypeConverter.StandardValuesCollection objValues = null;

                        if (objConverter.GetStandardValuesSupported(objContext))
                            objValues = objConverter.GetStandardValues(objContext);

                        Font   font = objListBox.Font;
                        Int32  intMaxWidth = 0;

                        // Each value's display text comes from the converter in the current
                        // culture. The widest measured text sets the minimum list width.
                        if (objValues != null && objValues.Count > 0) {
                            using (Graphics objGraphics = objListBox.CreateGraphics()) {
                                for (Int32 i = 0; i < objValues.Count; i++) {
                                    Object objCurrentValue = objValues[i];
                                    String strItemDisplayText  = objConverter.ConvertToString(objContext, objCulture, objCurrentValue);
                                    intMaxWidth = (Int32)Math.Max(intMaxWidth, objGraphics.MeasureString(strItemDisplayText, font).Width);
                                    objListBox.Items.Add(new ValueWrapper(objCurrentValue, strItemDisplayText));
                                }
                            }
                            SetSelectedValue(objListBox, value);
                        }

                        if (GetPaintValueSupported(objContext)) {
                            intMaxWidth += 25;
                        }

                        // The height is kept between one text line plus 2 and 200 pixels. For
                        // example, a PreferredHeight of 350 gives 200, and an empty list gives
                        // font.Height + 2.
                        objListBox.Height = Math.Max(font.Height + 2, Math.Min(200, objListBox.PreferredHeight));
                        objListBox.Width  = Math.Max(intMaxWidth, objListBox.Width);

                        // Blocks until the drop-down closes, so the selection read next is the
                        // user's final choice.
                        m_objEditorService.DropDownControl(objListBox);
                        Object objSelectedValue = GetSelectedValue(objListBox, value);

                        // A changed selection returns the new value. An unchanged or empty
                        // selection falls through and returns the original instance.
                        if (Equals(objSelectedValue, value) == false) {return objSelectedValue;}

                    }
                    finally {
                        objListBox.SelectedIndexChanged -= OnListBoxSelectedIndexChanged;
                        objListBox.KeyDown              -= OnListKeyDown;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Selects the first item whose value Equals the current one. With no match nothing is
        /// selected, and GetSelectedValue then returns the original value.
        /// </summary>
        private void SetSelectedValue(ListBox objListBox, Object objValue) {
            for (int i = 0; i < objListBox.Items.Count; i++) {
                if (Equals(((ValueWrapper)objListBox.Items[i]).Value, objValue)) {
                    objListBox.SelectedIndex = i;
                    break;
                }
            }
        }

        private Object GetSelectedValue(ListBox objListBox, Object objOriginalValue) {
            ValueWrapper objWrapper = (ValueWrapper)objListBox.SelectedItem;
            return objWrapper != null ? objWrapper.Value : objOriginalValue;
        }

        #endregion

        /// <summary>
        /// Return clears the flag, closes the drop-down and marks the key handled. Any other key,
        /// such as Down, sets the flag so the list can move without closing.
        /// </summary>
        private void OnListKeyDown(Object sender, KeyEventArgs e) {
            if (e.KeyData == Keys.Return) {
                m_bIgnoreNextSelectChange = false;
                m_objEditorService.CloseDropDown();
                e.Handled = true;
            } else {
                m_bIgnoreNextSelectChange = true;
            }
        }

        /// <summary>
        /// A selection change with the flag clear, such as a mouse click, ends the edit at once.
        /// </summary>
        private void OnListBoxSelectedIndexChanged(Object sender, EventArgs e) {
            if (m_bIgnoreNextSelectChange) {
                m_bIgnoreNextSelectChange = false;
                return;
            }

            m_objEditorService.CloseDropDown();
        }
    }
}
