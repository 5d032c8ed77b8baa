using System;
using System.Drawing;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Application
{
	/// <summary>
	/// Edits the program's settings (<see cref="BritetecAppSettings"/>: unit of measurement and
	/// languages) in a property grid. Each change is an undoable command, so the caller's
	/// transaction keeps the changes on OK and takes them back on Cancel.
	/// </summary>
	public class OptionsDialog : RendazoForm
	{
		#region Designer Fields
		private PropertyGridEx objPropertyGrid;
		private Button cmdOk;
		private Button cmdCancel;
		#endregion

		public OptionsDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.objPropertyGrid = new PropertyGridEx();
			this.cmdOk = new Button();
			this.cmdCancel = new Button();
			this.SuspendLayout();
			//
			// objPropertyGrid
			//
			this.objPropertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.objPropertyGrid.Location = new Point(12, 12);
			this.objPropertyGrid.Name = "objPropertyGrid";
			this.objPropertyGrid.Size = new Size(400, 280);
			this.objPropertyGrid.TabIndex = 0;
			this.objPropertyGrid.ToolbarVisible = false;
			//
			// cmdOk
			//
			this.cmdOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdOk.DialogResult = DialogResult.OK;
			this.cmdOk.Location = new Point(256, 302);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new Size(75, 23);
			this.cmdOk.TabIndex = 1;
			this.cmdOk.Text = "OK";
			//
			// cmdCancel
			//
			this.cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.cmdCancel.Location = new Point(337, 302);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new Size(75, 23);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			//
			// OptionsDialog
			//
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new Size(424, 337);
			this.Controls.Add(this.objPropertyGrid);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.cmdCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(320, 240);
			this.Name = "OptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Options";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The settings shown and edited.
		/// </summary>
		public BritetecAppSettings AppSettings
		{
			get { return (BritetecAppSettings)objPropertyGrid.SelectedObject; }
			set { objPropertyGrid.SelectedObject = value; }
		}

		/// <summary>
		/// The renderer of the property grid's tool strip.
		/// </summary>
		public ToolStripRenderer ToolStripRenderer
		{
			get { return objPropertyGrid.Renderer; }
			set { objPropertyGrid.Renderer = value; }
		}
	}
}
