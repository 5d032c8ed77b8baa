/*
 * Edits a flags enum property through a drop-down checked list. EditValue builds a DropDownControl
 * for the property's type, loads the current value into its check boxes, shows it through the
 * editor service and turns the checked members back into an enum value. Members whose numeric
 * value is zero are not listed, so clearing every box yields zero. Without an editor service, the
 * value passes through unchanged.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    #endregion

    public class FlagsEditor : UITypeEditor {
        #region Nested Types

        private class DropDownControl : UITypeEditorDropDownControl {
            #region Fields

            private Type     m_objFlagType;
            private CheckedListBox m_objListBox;

            #endregion

            #region Construction

            /// <summary>
            /// Zero members are skipped because the all-bits test in the Value setter would show
            /// them checked for every value, since 0 &amp; x == 0 holds for any x. The remaining
            /// members appear in the order Enum.GetValues returns.
            /// </summary>
            public DropDownControl(Type objFlagType) {
                m_objFlagType = objFlagType;
                m_objListBox = new CheckedListBox { CheckOnClick = true, Dock = DockStyle.Fill };
                Controls.Add(m_objListBox);

                m_objListBox.Items.Clear();

                foreach (Object objCurrent in Enum.GetValues(FlagType)) {
                    if (Convert.ToUInt64(objCurrent) == 0) continue;
                    m_objListBox.Items.Add(objCurrent);
                }
            }

            #endregion

            #region Properties

            public Type FlagType => m_objFlagType;

            /// <summary>
            /// The getter ORs together every checked member. For example, checking Read = 1 and
            /// Write = 2 gives the enum value 3.
            /// </summary>
            public Object Value {
                get {
                    UInt64 intValue = 0;
                    foreach (Object objCurrent in m_objListBox.CheckedItems)
                        intValue |= Convert.ToUInt64(objCurrent);

                    return Enum.ToObject(FlagType, intValue);
                }
                set {
                    Object[] arrItems = new Object[m_objListBox.Items.Count];
                    m_objListBox.Items.CopyTo(arrItems, 0);

                    // A member is checked when all of its bits are set in the value, so a combined
                    // member shows as checked only when every one of its bits is set.
                    UInt64 intSelectedHashCode = Convert.ToUInt64(value);
                    foreach (Object objCurrentEnum in arrItems) {
                        int  i         = m_objListBox.Items.IndexOf(objCurrentEnum);
                        UInt64 intMember = Convert.ToUInt64(objCurrentEnum);
                        // For example, with value 3, a combined member ReadWrite = 3 is checked
                        // because 3 & 3 == 3. A member Exec = 4 is unchecked because 4 & 3 == 0.
                        Boolean bIsChecked = (intMember & intSelectedHashCode) == intMember;
                        m_objListBox.SetItemChecked(i, bIsChecked);
                    }
                }
            }

            #endregion

            /// <summary>
            /// The IsDisposed check means a second Dispose call does not touch the fields again.
            /// </summary>
            protected override void Dispose(Boolean bIsDisposing) {
                if (IsDisposed == false) {
                    if (bIsDisposing) {
                        m_objFlagType = null;
                        m_objListBox = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
        }

        #endregion

        #region Construction

        public FlagsEditor() {}

        #endregion

        #region Methods

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// The context must carry a PropertyDescriptor, because its PropertyType picks the enum
        /// type. DropDownControl returns only when the drop-down closes, so Value is read after the
        /// user has finished checking boxes.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext objContext, IServiceProvider provider, Object value) {
            IWindowsFormsEditorService objService;
            if (provider.TryGetService(out objService)) {
                using (DropDownControl objControl = new DropDownControl(objContext.PropertyDescriptor.PropertyType)) {
                    objControl.Value = value;
                    objService.DropDownControl(objControl);
                    return Enum.ToObject(objContext.PropertyDescriptor.PropertyType, objControl.Value);
                }
            }
            return value;
        }

        /// <summary>
        /// Returning false means no preview is painted beside the value in the property grid.
        /// </summary>
        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context) {
            return false;
        }

        #endregion
    }
}
