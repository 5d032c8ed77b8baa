using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// "Copy special" of a shape canvas: puts the selected page on the clipboard as one image, in
	/// the format, scale and background the user picks.
	/// </summary>
	public class CanvasCopySpecialDialog : RendazoForm
	{
		#region Fields

		/// <summary>
		/// The formats offered: a bitmap, or a metafile that stays vector when pasted.
		/// </summary>
		private static readonly EImageFormat[] s_arrFormats = new EImageFormat[]
		{
			EImageFormat.Bitmap,
			EImageFormat.EnhMetafile,
			EImageFormat.EmfPlusDual
		};

		private ShapeCanvasControl m_objCanvasControl;

		private ComboBox m_cmbFormat;
		private NumericUpDown m_numScale;
		private CheckBox m_chkTransparent;
		private CheckBox m_chkConnectors;
		private Button m_cmdOK;
		private Button m_cmdCancel;

		#endregion

		public CanvasCopySpecialDialog()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// The format of the copied image.
		/// </summary>
		[Browsable(false)]
		public EImageFormat ImageFormat
		{
			get { return s_arrFormats[Math.Max(0, m_cmbFormat.SelectedIndex)]; }
		}

		/// <summary>
		/// The scale of the image against the page's size on screen, in percent.
		/// </summary>
		[Browsable(false)]
		public int ScalePercent
		{
			get { return (int)m_numScale.Value; }
		}

		/// <summary>
		/// Whether the image keeps a transparent background instead of a white one.
		/// </summary>
		[Browsable(false)]
		public bool TransparentBackground
		{
			get { return m_chkTransparent.Checked; }
		}

		/// <summary>
		/// Whether connectors are painted into the image.
		/// </summary>
		[Browsable(false)]
		public bool IncludeConnectors
		{
			get { return m_chkConnectors.Checked; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the canvas whose selected page is copied; must be called before the dialog is shown.
		/// </summary>
		public void Initialize(ShapeCanvasControl objCanvasControl)
		{
			m_objCanvasControl = objCanvasControl;
			if (objCanvasControl != null)
			{
				Font = objCanvasControl.Font;
			}
		}

		/// <summary>
		/// Renders the page with the chosen settings. The caller owns the image.
		/// </summary>
		public Image CreateImage(CanvasPage objPage)
		{
			Color intBackColor = TransparentBackground ? Color.Transparent : Color.White;
			EShapeExportPaintOptions intPaintOptions = IncludeConnectors ? EShapeExportPaintOptions.Connectors : EShapeExportPaintOptions.None;
			EImageFormat intFormat = ImageFormat;
			return CanvasPageUtility.ExportTo<Image>(objPage, ScalePercent / 100f, Font, intBackColor, intPaintOptions, EShapeParentBoundsScope.All,
				szImageSize => ImageUtility.CreateImageInstance(intFormat, szImageSize));
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// The dialog closes only when the image is on the clipboard; a failure is shown and the
		/// dialog stays open.
		/// </summary>
		private void cmdOK_Click(object sender, EventArgs e)
		{
			CanvasPage objPage = m_objCanvasControl != null ? m_objCanvasControl.SelectedPage : null;
			if (objPage == null)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			try
			{
				using (WaitCursor objWaitCursor = WaitCursor.Show(this))
				{
					using (Image objImage = CreateImage(objPage))
					{
						ClipboardUtility.SetImage(objImage);
					}
				}
				DialogResult = DialogResult.OK;
			}
			catch (Exception objException)
			{
				WindowsApplicationUtility.ShowExceptionDialog(this, objException, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region InitializeComponent()

		private void InitializeComponent()
		{
			Label lblFormat = new Label { Text = "&Format:", AutoSize = true, Location = new Point(12, 15) };
			m_cmbFormat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 12), Width = 180 };
			m_cmbFormat.Items.AddRange(new object[] { "Bitmap", "Enhanced metafile", "Enhanced metafile (EMF+)" });
			m_cmbFormat.SelectedIndex = 0;

			Label lblScale = new Label { Text = "&Scale (%):", AutoSize = true, Location = new Point(12, 47) };
			m_numScale = new NumericUpDown { Minimum = 10, Maximum = 800, Increment = 10, Value = 100, Location = new Point(120, 44), Width = 80 };

			m_chkTransparent = new CheckBox { Text = "&Transparent background", AutoSize = true, Location = new Point(12, 78) };
			m_chkConnectors = new CheckBox { Text = "Include &connectors", AutoSize = true, Checked = true, Location = new Point(12, 102) };

			m_cmdOK = new Button { Text = "OK", Location = new Point(144, 138), Size = new Size(75, 25) };
			m_cmdOK.Click += new EventHandler(cmdOK_Click);
			m_cmdCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 138), Size = new Size(75, 25) };

			SuspendLayout();
			Controls.AddRange(new Control[] { lblFormat, m_cmbFormat, lblScale, m_numScale, m_chkTransparent, m_chkConnectors, m_cmdOK, m_cmdCancel });
			AcceptButton = m_cmdOK;
			CancelButton = m_cmdCancel;
			ClientSize = new Size(312, 175);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Copy Special";
			Name = "CanvasCopySpecialDialog";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
