/*
 * Shows a drop-down of webcam devices and a live preview of the selected one, but only after Start
 * is called. OnLoad fills and sorts the list from a device manager that is created on first use,
 * then selects the first entry. Selection changes go through StartSelectedDevice, which opens the
 * camera only while the started flag is set. Start and Stop set and clear that flag. Dispose
 * releases the designer container, and the device manager only if it was created.
 */
namespace Privivan.Ui.Forms {
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    public class WebSnapshotControl : DisposableUserControl {
        /// <summary>
        /// Set by Start and cleared by Stop; while false, selection changes leave the camera
        /// closed.
        /// </summary>
        private bool m_bIsStarted;
        /// <summary>
        /// Stays null until the DeviceManager property is first read.
        /// </summary>
        private WebCameraDeviceManager m_objDeviceManager;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDevices;
        private System.Windows.Forms.ComboBox cmbDevices;
        private WebCameraControl m_objWebCamera;


        public WebSnapshotControl() {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Created on first use; Dispose releases it only if it was created.
        /// </summary>
        private WebCameraDeviceManager DeviceManager {
            get {
                if (m_objDeviceManager == null) {
                    m_objDeviceManager = new WebCameraDeviceManager();
                }
                return m_objDeviceManager;
            }
        }

        #endregion

        #region Event handling methods

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Reading DeviceManager here creates the manager, so a loaded control always has one
            // for Dispose to release.
            foreach (WebCameraDevice objDevice in DeviceManager.Devices) {
                cmbDevices.Items.Add(objDevice);
            }
            // Sorting after filling reorders the existing items, so index 0 is the first name in
            // sorted order.
            cmbDevices.Sorted = true;
            // With no devices the list stays empty and nothing is selected, so StartSelectedDevice
            // later gets a null item and opens no camera.
            if (cmbDevices.Items.Count > 0) {
                cmbDevices.SelectedIndex = 0;
            }
        }

        protected override void OnLayout(LayoutEventArgs e) {
            base.OnLayout(e);
            Rectangle rcClient = ClientRectangle;
            // Stretches the combo box so its right margin matches the label's left edge, e.g. 761
            // - 14 - 82 = 665, ending at 747.
            cmbDevices.Width = rcClient.Width - lblDevices.Left - cmbDevices.Left;
            // Centres the preview horizontally, e.g. (761 - 320) / 2 = 220.
            m_objWebCamera.Left = (rcClient.Width - m_objWebCamera.Width) / 2;
        }

        #endregion

        #region Actions

        /// <summary>
        /// The list is filled only in OnLoad, so a Start call before load finds no selected item
        /// and shows nothing until a device is chosen.
        /// </summary>
        public void Start() {
            // Stopping first lets repeated Start calls restart cleanly.
            Stop();
            m_bIsStarted = true;

            StartSelectedDevice();
        }

        public void Stop() {
            // The flag is cleared before stopping, so selection changes after Stop keep the camera
            // off until Start runs again.
            m_bIsStarted = false;
            m_objWebCamera.Stop();
        }

        private void StartSelectedDevice() {
            // Selection changes restart the preview only after Start; the selection set during
            // load does not open a camera on its own.
            if (m_bIsStarted) {
                WebCameraDevice objDevice = cmbDevices.SelectedItem as WebCameraDevice;
                // The running device is stopped before the new one opens.
                m_objWebCamera.Stop();
                if (objDevice != null) {
                    try {
                        m_objWebCamera.Start(objDevice);
                    }
                    catch (Exception ex) {
                        // The failure is shown as a warning and the started state is kept, so
                        // choosing another device tries again.
                        MessageBox.Show(this, ex.Message, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        #endregion

        private void cmbDevices_SelectedIndexChanged(object sender, EventArgs e) {
            StartSelectedDevice();
        }


        public Bitmap Image {
            get {
                return null;
            }
        }

        #region Standard dispose and layout code

        protected override void Dispose(bool bIsDisposing) {
            // On a repeated call the owned objects are skipped, but base.Dispose still runs every
            // time.
            if (!this.IsDisposed) {
                if (bIsDisposing) {
                    if (components != null) {
                        components.Dispose();
                        components = null;
                    }
                    if (m_objDeviceManager != null) {
                        m_objDeviceManager.Dispose();
                        m_objDeviceManager = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// AutoScaleMode is None, so these pixel positions are used unscaled. OnLayout then
        /// recomputes the combo width and the preview's left edge from them.
        /// </summary>
        private void InitializeComponent() {
            this.lblDevices = new System.Windows.Forms.Label();
            this.cmbDevices = new System.Windows.Forms.ComboBox();
            this.m_objWebCamera = new Privivan.Ui.Forms.WebCameraControl();
            this.SuspendLayout();
            // 
            // lblDevices
            // 
            this.lblDevices.AutoSize = true;
            this.lblDevices.Location = new System.Drawing.Point(14, 17);
            this.lblDevices.Name = "lblDevices";
            this.lblDevices.Size = new System.Drawing.Size(62, 17);
            this.lblDevices.TabIndex = 0;
            this.lblDevices.Text = "Devices:";
            // 
            // cmbDevices
            // 
            this.cmbDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevices.FormattingEnabled = true;
            this.cmbDevices.Location = new System.Drawing.Point(82, 14);
            this.cmbDevices.Name = "cmbDevices";
            this.cmbDevices.Size = new System.Drawing.Size(284, 24);
            this.cmbDevices.TabIndex = 1;
            this.cmbDevices.SelectedIndexChanged += new System.EventHandler(this.cmbDevices_SelectedIndexChanged);
            // 
            // m_objWebCamera
            // 
            this.m_objWebCamera.BackColor = System.Drawing.Color.Black;
            this.m_objWebCamera.Location = new System.Drawing.Point(144, 107);
            this.m_objWebCamera.Name = "m_objWebCamera";
            this.m_objWebCamera.Size = new System.Drawing.Size(320, 240);
            this.m_objWebCamera.TabIndex = 2;
            // 
            // WebSnapshotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_objWebCamera);
            this.Controls.Add(this.cmbDevices);
            this.Controls.Add(this.lblDevices);
            this.Name = "WebSnapshotControl";
            this.Size = new System.Drawing.Size(761, 597);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
