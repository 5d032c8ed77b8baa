/*
 * A dialog asks for a new password twice and shows its strength while typing. The constructor
 * builds the controls and then stores the length limits. OnLoad applies the maximum length to both
 * text boxes, sizes the form to the content panel, keeps the strength label's designer text as a
 * format template and refreshes the strength display once. Each change to the first box feeds a
 * PasswordStrengthControl and reformats the label. OK checks the trimmed length and that both
 * entries match before storing Password and closing with DialogResult.OK.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Ui.Forms;

    #endregion

    public class PasswordEditorDialog : Form {
        #region Fields

        private Int32    m_intMinLength;
        private Int32    m_intMaxLength;
        /// <summary>
        /// Stays null unless OK passes both checks, so a cancelled dialog reports a null Password.
        /// </summary>
        private String   m_strNewPassword;
        /// <summary>
        /// Format template read from the label's designer text. Its placeholders {0}–{3} receive
        /// the strength text, the 1-based strength, the 1-based maximum and BitKey.
        /// </summary>
        private String   m_strStrengthTemplate;

        private IContainer components;
        private Button cmdOK;
        private Button cmdCancel;
        private HelpBox helpBox1;
        private Label label1;
        private Label label2;
        private TextBox txtNewPassword;
        private TextBox txtConfirmNewPassword;
        private Label label3;
        private PasswordStrengthControl objPasswordStrength;
        private ToolTip objTooltip;
        private Label lblStrength;
        private Panel pnlContent;
        protected ResourceStringContainer resourceStrings;
        private ResourceString resMessageMinLength;
        private ResourceString resMessageMinLengthTitle;
        private ResourceString resMessageNoMatch;
        private ResourceString resMessageNoMatchTitle;
        private ResourceString resToolTipTitle;
        #endregion

        /// <summary>
        /// The limits are only stored here and take effect in OnLoad, so they must be set before
        /// the dialog is shown.
        /// </summary>
        public PasswordEditorDialog(Int32 intMinLength, Int32 intMaxLength) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_intMinLength = intMinLength;
            m_intMaxLength = intMaxLength;
        }

        #region Properties

        public Int32 MaxLength => m_intMaxLength;

        public Int32 MinLength => m_intMinLength;

        #endregion

        #region Inherited Members

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Set the actual client size of the dialog normal
            SetClientSizeCore(pnlContent.Width, pnlContent.Height);

            CenterToParent();

            objTooltip.ToolTipTitle = resToolTipTitle;
            txtNewPassword.MaxLength = MaxLength;
            txtConfirmNewPassword.MaxLength = MaxLength;

            // The template must be captured before the handler below runs, because that handler
            // overwrites lblStrength.Text. Reading the text afterwards would give an already
            // formatted string.
            m_strStrengthTemplate = lblStrength.Text;
            txtNewPassword_TextChanged(txtNewPassword, EventArgs.Empty);
        }

        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            // Pinning the panel at the origin keeps it aligned with the client area that OnLoad
            // sized to the panel's dimensions.
            pnlContent.Location = new Point(0, 0);
        }

        public String Password => m_strNewPassword;

        protected override void Dispose(Boolean bIsDisposing) {
            if (IsDisposed == false) {
                // components owns the tooltip and the resource string container created in
                // InitializeComponent.
                if (bIsDisposing && components != null) {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Validation runs first. The minimum counts trimmed characters, but the stored password
        /// keeps its spaces. For example, with MinLength 6, "  abc  " trims to 3 and is rejected.
        /// The match test compares the untrimmed texts exactly. Either failure shows a warning and
        /// keeps the dialog open.
        /// </summary>
        private void cmdOK_Click(Object sender, EventArgs e) {
            ContainerControlUtility.PerformValidation(this);
            if ((txtNewPassword.Text     != null ? txtNewPassword.Text.Trim().Length : 0) < MinLength) {
                MessageBox.Show(this, String.Format(resMessageMinLength, MinLength), resMessageMinLengthTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (txtNewPassword.Text != txtConfirmNewPassword.Text) {
                MessageBox.Show(this, resMessageNoMatch, resMessageNoMatchTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_strNewPassword = txtNewPassword.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void txtNewPassword_TextChanged(Object sender, EventArgs e) {
            objPasswordStrength.Password = txtNewPassword.Text;
            // The byte casts and the +1 turn the strength and maximum into 1-based numbers. For
            // example, underlying values 2 and 4 show as 3 and 5.
            lblStrength.Text = String.Format(m_strStrengthTemplate, objPasswordStrength.StrengthText, (byte)objPasswordStrength.Strength + 1, (byte)objPasswordStrength.MaxStrength + 1, objPasswordStrength.BitKey);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The layout is suspended until every control is added to the panel. The ToolTipTitle set
        /// here is replaced in OnLoad by the resource string resToolTipTitle.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordEditorDialog));
            cmdOK = new Button();
            cmdCancel = new Button();
            label1 = new Label();
            label2 = new Label();
            txtNewPassword = new TextBox();
            txtConfirmNewPassword = new TextBox();
            label3 = new Label();
            objTooltip = new ToolTip(components);
            objPasswordStrength = new PasswordStrengthControl();
            lblStrength = new Label();
            helpBox1 = new HelpBox();
            pnlContent = new Panel();
            resourceStrings = new ResourceStringContainer(components);
            resMessageMinLength = new ResourceString();
            resMessageMinLengthTitle = new ResourceString();
            resMessageNoMatch = new ResourceString();
            resMessageNoMatchTitle = new ResourceString();
            resToolTipTitle = new ResourceString();
            pnlContent.SuspendLayout();
            SuspendLayout();
            // 
            // cmdOK
            // 
            resources.ApplyResources(cmdOK, "cmdOK");
            cmdOK.Name = "cmdOK";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cmdCancel, "cmdCancel");
            cmdCancel.Name = "cmdCancel";
            cmdCancel.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // txtNewPassword
            // 
            resources.ApplyResources(txtNewPassword, "txtNewPassword");
            txtNewPassword.Name = "txtNewPassword";
            txtNewPassword.UseSystemPasswordChar = true;
            txtNewPassword.TextChanged += txtNewPassword_TextChanged;
            // 
            // txtConfirmNewPassword
            // 
            resources.ApplyResources(txtConfirmNewPassword, "txtConfirmNewPassword");
            txtConfirmNewPassword.Name = "txtConfirmNewPassword";
            txtConfirmNewPassword.UseSystemPasswordChar = true;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // objTooltip
            // 
            objTooltip.AutomaticDelay = 600;
            objTooltip.IsBalloon = true;
            objTooltip.ShowAlways = true;
            objTooltip.ToolTipIcon = ToolTipIcon.Info;
            objTooltip.ToolTipTitle = "Password Strength";
            // 
            // objPasswordStrength
            // 
            resources.ApplyResources(objPasswordStrength, "objPasswordStrength");
            objPasswordStrength.Name = "objPasswordStrength";
            objPasswordStrength.TabStop = false;
            objTooltip.SetToolTip(objPasswordStrength, resources.GetString("objPasswordStrength.ToolTip"));
            // 
            // lblStrength
            // 
            resources.ApplyResources(lblStrength, "lblStrength");
            lblStrength.BackColor = SystemColors.Control;
            lblStrength.ForeColor = SystemColors.ControlDark;
            lblStrength.Name = "lblStrength";
            // 
            // helpBox1
            // 
            helpBox1.IconType = ESystemIconType.Information;
            resources.ApplyResources(helpBox1, "helpBox1");
            helpBox1.Name = "helpBox1";
            // 
            // pnlContent
            // 
            pnlContent.Controls.Add(helpBox1);
            pnlContent.Controls.Add(lblStrength);
            pnlContent.Controls.Add(cmdCancel);
            pnlContent.Controls.Add(objPasswordStrength);
            pnlContent.Controls.Add(cmdOK);
            pnlContent.Controls.Add(label3);
            pnlContent.Controls.Add(label1);
            pnlContent.Controls.Add(txtConfirmNewPassword);
            pnlContent.Controls.Add(label2);
            pnlContent.Controls.Add(txtNewPassword);
            resources.ApplyResources(pnlContent, "pnlContent");
            pnlContent.Name = "pnlContent";
            // 
            // resourceStrings
            // 
            resourceStrings.Items.Add(resMessageMinLength);
            resourceStrings.Items.Add(resMessageMinLengthTitle);
            resourceStrings.Items.Add(resMessageNoMatch);
            resourceStrings.Items.Add(resMessageNoMatchTitle);
            resourceStrings.Items.Add(resToolTipTitle);
            // 
            // resMessageMinLength
            // 
            resources.ApplyResources(resMessageMinLength, "resMessageMinLength");
            // 
            // resMessageMinLengthTitle
            // 
            resources.ApplyResources(resMessageMinLengthTitle, "resMessageMinLengthTitle");
            // 
            // resMessageNoMatch
            // 
            resources.ApplyResources(resMessageNoMatch, "resMessageNoMatch");
            // 
            // resMessageNoMatchTitle
            // 
            resources.ApplyResources(resMessageNoMatchTitle, "resMessageNoMatchTitle");
            // 
            // resToolTipTitle
            // 
            resources.ApplyResources(resToolTipTitle, "resToolTipTitle");
            // 
            // PasswordEditorDialog
            // 
            AcceptButton = cmdOK;
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = cmdCancel;
            resources.ApplyResources(this, "$this");
            Controls.Add(pnlContent);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PasswordEditorDialog";
            ShowInTaskbar = false;
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
