/*
 * A Windows Forms dialog that suggests paper sizes for printing a canvas. It lists each paper size
 * the printer offers, plus computed custom sizes that fit the content, once per orientation. Each
 * row shows how many pages and how much paper area the content would take, and the rows are sorted
 * best fit first. The caller sets Printer, ContentBoundsInScaleUnits, MarginsInScaleUnits,
 * PageScale, PagePaperSize and DisplayUnit before showing the dialog, because OnLoad builds the
 * grid from them. After OK, GetSelectedPaperSize returns the chosen size and orientation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.EntityModel.Forms;
using Privivan.ComponentModel;
using Privivan.Resource;

namespace Privivan.Diagram;

public class CanvasPaperSizeDialog : RendazoForm
{
	/// <summary>
	/// Defaults used when the caller leaves them unset: millimetres for display and a page scale of
	/// 1.
	/// </summary>
	EScaleUnit m_intDisplayUnit = EScaleUnit.Millimeter;
	float m_fltPageScale = 1f;

	ICultureManager m_objCultureManager;
	Printer m_objPrinter;
	PaperSizeF m_objPagePaperSize;
	ScaleUnitRectangleF m_objContentBoundsInScaleUnits;
	PaperMarginsF m_objMarginsInScaleUnits;

	IContainer components;
	Panel panel1;
	DataGridView m_gridPaperSizes;
	Button cmdOK;
	Button cmdCancel;
	DataGridViewPaperSizeColumn objNameColumn;
	DataGridViewTextBoxColumn objOrientationColumn;
	DataGridViewTextBoxColumn objTotalPagesColumn;
	DataGridViewTextBoxColumn objPaperUsage;
	DataGridViewTextBoxColumn objFillColumn;

	public CanvasPaperSizeDialog()
	{
		InitializeComponent();
	}

	[DisplayName("Printer")]
	public Printer Printer
	{
		get => m_objPrinter;
		set
		{
			if(!ReferenceEquals(value, m_objPrinter))
			{
				m_objPrinter = value;
			}
		}
	}

	[DisplayName("Page Paper Size")]
	public PaperSizeF PagePaperSize
	{
		get => m_objPagePaperSize;
		set
		{
			if(value != m_objPagePaperSize)
			{
				m_objPagePaperSize = value;
			}
		}
	}

	[DisplayName("Display Unit")]
	public EScaleUnit DisplayUnit
	{
		get => m_intDisplayUnit;
		set
		{
			if(value != m_intDisplayUnit)
			{
				m_intDisplayUnit = value;
			}
		}
	}


	[DisplayName("Content Bounds")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ScaleUnitRectangleF ContentBoundsInScaleUnits
	{
		get => m_objContentBoundsInScaleUnits;
		set
		{
			if(value != m_objContentBoundsInScaleUnits)
			{
				m_objContentBoundsInScaleUnits = value;
			}
		}
	}

	[DisplayName("Margins")]
	public PaperMarginsF MarginsInScaleUnits
	{
		get => m_objMarginsInScaleUnits;
		set
		{
			if(!ReferenceEquals(value, m_objMarginsInScaleUnits))
			{
				m_objMarginsInScaleUnits = value;
			}
		}
	}

	[DisplayName("Page Scale")]
	public float PageScale
	{
		get => m_fltPageScale;
		set
		{
			if(value != m_fltPageScale)
			{
				m_fltPageScale = value;
			}
		}
	}

	/// <summary>
	/// Before OnLoad assigns the culture manager, names are formatted with the default culture.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	CultureInfo CurrentCulture => m_objCultureManager == null ? CultureManagerUtility.DefaultCulture : CultureManagerUtility.GetRequiredCulture(m_objCultureManager);

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	CultureInfo CurrentUICulture => CultureInfo.CurrentUICulture;

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);

		WindowsApplicationUtility.SetApplicationIcon(this);
		this.CenterToParent();

		m_objCultureManager = CultureManagerUtility.GetRequiredCultureManager(UiService);

		// Two text lines plus padding per row; for example, a font height of 13 gives 13*2+20 = 46
		// pixels.
		int intRowHeight = (m_gridPaperSizes.Font.Height * 2) + 20;

		DataGridViewUtility.InitializeListViewLayout(m_gridPaperSizes);
		m_gridPaperSizes.BorderStyle = BorderStyle.None;
		m_gridPaperSizes.RowHeadersVisible = true;
		m_gridPaperSizes.AllowUserToResizeRows = false;
		m_gridPaperSizes.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;
		m_gridPaperSizes.RowTemplate = new DataGridViewNumberedRow()
		{
			Resizable = DataGridViewTriState.False,
			Height = intRowHeight,
			MinimumHeight = intRowHeight,
		};

		// Keeps the name column in the same unit as the UsedAreaString text of each row.
		objNameColumn.DisplayUnit = DisplayUnit;

		// Stays disabled until SelectionChanged reports a selected row.
		cmdOK.Enabled = false;

		LoadPaperSizes(Printer);
	}

	/// <summary>
	/// Rebuilds the grid rows for one printer; if the printer yields no sizes at all, the grid is
	/// left empty.
	/// </summary>
	void LoadPaperSizes(Printer objPrinter)
	{
		m_gridPaperSizes.SuspendLayout();
		try
		{
			// Detaching first drops the previous rows, so an early exit below leaves no stale
			// list.
			m_gridPaperSizes.DataSource = null;

			PaperMarginsF objOriginalMarginsInScaleUnits = MarginsInScaleUnits;
			// The portrait margins supply the top margin that is added to the custom heights
			// below.
			PaperMarginsF objMarginsInScaleUnits = objOriginalMarginsInScaleUnits.GetOrientation(EPaperOrientation.Portrait);

			ScaleUnitRectangleF objContentBoundsInScaleUnits = ContentBoundsInScaleUnits;
			ScaleUnitSizeF objPrintableDocumentSizeInScaleUnits = PageUtility.GetPrintableDocumentSizeInScaleUnits(objContentBoundsInScaleUnits, objOriginalMarginsInScaleUnits, PageScale, EPaperOrientation.Portrait, false);

			ScaleUnitSizeF objMaximumPaperSizeInScaleUnits = objPrinter.MaximumPaperSize;
			ScaleUnitSizeF objMinimumPaperSizeInScaleUnits = objPrinter.MinimumPaperSize;

			using(PrinterDeviceContext objPrinterDeviceContext = objPrinter.CreateInformationContext())
			{
				// Printer limits and margins are moved into the content's unit through the printer
				// information context, so all the size comparisons use one unit.
				ScaleUnitSizeF objMaximumPaperSize = objMaximumPaperSizeInScaleUnits.ChangeUnit(objContentBoundsInScaleUnits.Unit, objPrinterDeviceContext);
				ScaleUnitSizeF objMinimumPaperSize = objMinimumPaperSizeInScaleUnits.ChangeUnit(objContentBoundsInScaleUnits.Unit, objPrinterDeviceContext);
				PaddingF objMarginsTopInScaleUnits = objMarginsInScaleUnits.ConvertTo(objContentBoundsInScaleUnits.Unit, objPrinterDeviceContext);

				List<PrinterPaperSizeF> objPaperSizes = objPrinter.PaperSizes.ToList();

				// Computed canvas sizes are offered only when the printer accepts custom sizes and
				// is not a network printer.
				if(objPrinter.SupportsCustomPaperSizes && !objPrinter.IsNetwork)
				{
					// A custom page size already set on the canvas is offered both ways round;
					// TryAddCustomPaperSize keeps whichever is portrait-shaped.
					if(PagePaperSize != null && PagePaperSize.RawKind == PaperKind.Custom)
					{
						SizeF objFitCSizeF = PagePaperSize.ConvertTo(objContentBoundsInScaleUnits.Unit, null);
						TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Paper W x H]", objFitCSizeF.Width, objFitCSizeF.Height, objContentBoundsInScaleUnits.Unit));
						TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Paper H x W]", objFitCSizeF.Height, objFitCSizeF.Width, objContentBoundsInScaleUnits.Unit));
					}

					TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Max Paper W x H]", objMaximumPaperSize));
					TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Doc W x H]", PageUtility.GetPrintableDocumentSizeInScaleUnits(objContentBoundsInScaleUnits, objOriginalMarginsInScaleUnits, PageScale, EPaperOrientation.Portrait, true)));
					TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Doc H x W]", PageUtility.GetPrintableDocumentSizeInScaleUnits(objContentBoundsInScaleUnits, objOriginalMarginsInScaleUnits, PageScale, EPaperOrientation.Landscape, true)));
					// Full printer width with the document height plus the top margin, so that the
					// content fits one page high.
					TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Max Paper W x Doc H]", new ScaleUnitSizeF(objMaximumPaperSize.Width, objPrintableDocumentSizeInScaleUnits.Height + objMarginsTopInScaleUnits.Top, objContentBoundsInScaleUnits.Unit)));
					TryAddCustomPaperSize(objPaperSizes, objMinimumPaperSize, objMaximumPaperSize, new CustomPaperSizeF("[Canvas: Max Paper W x Doc W]", new ScaleUnitSizeF(objMaximumPaperSize.Width, objPrintableDocumentSizeInScaleUnits.Width + objMarginsTopInScaleUnits.Top, objContentBoundsInScaleUnits.Unit)));
				}

				if(objPaperSizes.Count > 0)
				{
					CultureInfo objCurrentCulture = CurrentCulture;
					CultureInfo objCurrentUICulture = CurrentUICulture;
					EScaleUnit intDisplayScaleUnit = DisplayUnit;
					List<PaperSizeWrapper> objList = new List<PaperSizeWrapper>(objPaperSizes.Count * PaperOrientation.DefaultArray.Length);

					// One row per paper size and orientation, so the pair count is the size count
					// times the orientation count.
					for(int i = 0; i < objPaperSizes.Count; i++)
					{
						PrinterPaperSizeF objPaperSize = objPaperSizes[i];

						for(int j = 0; j < PaperOrientation.DefaultArray.Length; j++)
						{
							EPaperOrientation intOrientation = PaperOrientation.OrientationArray[j];
							SizeF objPaperSizeInPixels = objPaperSize.ConvertTo(EScaleUnit.Pixel, objPrinterDeviceContext);
							// Rounds up to whole device pixels before pages are counted, so a
							// fractional size is never treated as smaller than the paper.
							SizeUtility.CeilingF(ref objPaperSizeInPixels);

							PaperSizeF objPaperSizeInPixels2 = new PaperSizeF(ref objPaperSizeInPixels, EScaleUnit.Pixel, objPaperSize.RawKind);

							int intUsedPages = PageUtility.GetUsedPages(objPrinterDeviceContext, objPaperSizeInPixels2, intOrientation, objContentBoundsInScaleUnits, objOriginalMarginsInScaleUnits, PageScale, out int intPagesPerWidth, out int intPagesPerHeight);

							objList.Add(new PaperSizeWrapper(objPaperSize, intOrientation, objCurrentCulture, objCurrentUICulture)
							{
								DisplayUnit = intDisplayScaleUnit,
								TotalPages = intUsedPages,
								UsedArea = PageUtility.GetUsedPaperArea(objPrinterDeviceContext, objPaperSize, objContentBoundsInScaleUnits.Unit, intUsedPages),
							});
						}
					}
					// Uses PaperSizeWrapper.CompareTo, so the sizes that need the fewest pages
					// come first.
					objList.Sort();
					m_gridPaperSizes.DataSource = objList;
				}
			}
		}
		finally
		{
			// Runs even if a conversion or page count throws, so the grid never stays with its
			// layout suspended.
			m_gridPaperSizes.ResumeLayout();
		}
	}

	/// <summary>
	/// Adds the size only if it is portrait-shaped (width &lt;= height) and lies within the
	/// printer's minimum and maximum on both axes. For example, 300 x 200 is rejected while 200 x
	/// 300 is accepted if in range; a square passes in both orders.
	/// </summary>
	bool TryAddCustomPaperSize(List<PrinterPaperSizeF> objPaperSizes, ScaleUnitSizeF objMinimumPaperSizeInScaleUnits, ScaleUnitSizeF objMaximumPaperSizeInScaleUnits, CustomPaperSizeF objCustomPaperSize)
	{
		if(objCustomPaperSize.Width <= objCustomPaperSize.Height && objCustomPaperSize.Width >= objMinimumPaperSizeInScaleUnits.Width && objCustomPaperSize.Width <= objMaximumPaperSizeInScaleUnits.Width && objCustomPaperSize.Height >= objMinimumPaperSizeInScaleUnits.Height && objCustomPaperSize.Height <= objMaximumPaperSizeInScaleUnits.Height)
		{
			objPaperSizes.Add(objCustomPaperSize);
			return true;
		}
		return false;
	}


	/// <summary>
	/// Row object for the grid; the columns bind to PaperSize, OrientationString, TotalPages and
	/// UsedAreaString by property name.
	/// </summary>
	private class PaperSizeWrapper: PaperSizeAndOrientationF, IComparable<PaperSizeWrapper>
	{
		public PaperSizeWrapper(PrinterPaperSizeF objPaperSize, EPaperOrientation intOrientation, CultureInfo objPaperSizeCulture, CultureInfo objOrientationCulture): base(objPaperSize, intOrientation)
		{
			this.PaperSizeCulture = objPaperSizeCulture;
			this.OrientationCulture = objOrientationCulture;
		}


		[Browsable(false)]
		public CultureInfo PaperSizeCulture
		{
			get;
			private set;
		}

		[Browsable(false)]
		public CultureInfo OrientationCulture
		{
			get;
			private set;
		}

		public EScaleUnit DisplayUnit
		{
			get;
			set;
		}

		public string Name => PaperSize.GetName(this.PaperSizeCulture);

		/// <summary>
		/// Localised orientation text, taken from the enum value's resource in the UI culture.
		/// </summary>
		public string OrientationString => EnumValueResourceManagerUtility.GetString(Orientation, this.OrientationCulture, EStringResourceOptions.None);

		public int TotalPages
		{
			get;
			set;
		}

		public ScaleUnitValueF UsedArea
		{
			get;
			set;
		}

		/// <summary>
		/// Formats the area to one decimal place in the dialog's display unit, or shows "(error)"
		/// when no area was computed.
		/// </summary>
		public string UsedAreaString
		{
			get
			{
				ScaleUnitValueF objUsedArea = UsedArea;
				if(objUsedArea != null)
				{
					return objUsedArea.ToString(this.PaperSizeCulture, this.DisplayUnit, "0.0", this.PaperSizeCulture);
				}
				return "(error)";
			}
		}

		/// <summary>
		/// The sort order is fewest total pages, then least used paper area, then orientation, then
		/// name. For example, a 1-page row sorts before a 2-page row whatever its area. A null
		/// other row sorts first.
		/// </summary>
		public int CompareTo(PaperSizeWrapper objOther)
		{
			if(ReferenceEquals(this, objOther))
			{
				return 0;
			}
			if(objOther == null)
			{
				return +1;
			}

			ECompareResult intResult = CompareUtility.Compare(TotalPages, objOther.TotalPages);
			if(intResult == ECompareResult.Equal)
			{
				intResult = CompareUtility.Compare(UsedArea.Value, objOther.UsedArea.Value);
				if(intResult == ECompareResult.Equal)
				{
					intResult = CompareUtility.Compare(Orientation, objOther.Orientation);
					if(intResult == ECompareResult.Equal)
					{
						intResult = CompareUtility.Compare(Name, objOther.Name);
					}
				}
			}
			return (int)intResult;
		}
	}

	/// <summary>
	/// Returns the row object behind the selected row; MultiSelect is off, so there is at most one,
	/// and the result is null when nothing is selected.
	/// </summary>
	public PaperSizeAndOrientationF GetSelectedPaperSize()
	{
		return m_gridPaperSizes.SelectedRows.GetDataBoundItem<PaperSizeWrapper>(EDataBoundItemOptions.IgnoreDataSourceTypeMismatch);
	}

	private void m_gridPaperSizes_SelectionChanged(object sender, EventArgs e)
	{
		cmdOK.Enabled = m_gridPaperSizes.SelectedRows.Count > 0;
	}

	/// <summary>
	/// RowIndex is -1 for the column header, so only double-clicks on data rows accept; they go
	/// through the same check as the OK button.
	/// </summary>
	private void m_gridPaperSizes_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
	{
		if(e.RowIndex >= 0)
		{
			cmdOK_Click(cmdOK, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Setting DialogResult closes the modal dialog with OK; without a selection the dialog stays
	/// open.
	/// </summary>
	private void cmdOK_Click(object sender, EventArgs e)
	{
		if(GetSelectedPaperSize() == null)
		{
			MessageBox.Show(this, "Please select a paper size!", "Paper Size", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else
		{
			this.DialogResult = DialogResult.OK;
		}
	}


	/// <summary>
	/// Drops the references to caller-supplied objects; the IsDisposed check keeps a second call
	/// from repeating this work.
	/// </summary>
	protected override void Dispose(bool bIsDisposing)
	{
		if(!IsDisposed)
		{
			if(bIsDisposing)
			{
				if(components != null)
				{
					components.Dispose();
					components = null;
				}

				m_objCultureManager = null;
				m_objPagePaperSize = null;
				m_objPrinter = null;
				m_objContentBoundsInScaleUnits = null;
				m_objMarginsInScaleUnits = null;
			}
		}
		base.Dispose(bIsDisposing);
	}

	/// <summary>
	/// Builds a read-only, single-selection grid above a bottom panel with OK and Cancel. Enter
	/// routes to cmdOK_Click and Escape returns Cancel. The last column only fills the leftover
	/// width.
	/// </summary>
	private void InitializeComponent()
	{
		DataGridViewCellStyle objTotalPagesCellStyle = new DataGridViewCellStyle();
		DataGridViewCellStyle objPaperUsageCellStyle = new DataGridViewCellStyle();
		this.panel1 = new Panel();
		this.cmdOK = new Button();
		this.cmdCancel = new Button();
		this.m_gridPaperSizes = new DataGridView();
		this.objNameColumn = new DataGridViewPaperSizeColumn();
		this.objOrientationColumn = new DataGridViewTextBoxColumn();
		this.objTotalPagesColumn = new DataGridViewTextBoxColumn();
		this.objPaperUsage = new DataGridViewTextBoxColumn();
		this.objFillColumn = new DataGridViewTextBoxColumn();
		this.panel1.SuspendLayout();
		((ISupportInitialize)this.m_gridPaperSizes).BeginInit();
		this.SuspendLayout();
		// 
		// panel1
		// 
		this.panel1.BackColor = System.Drawing.Color.Transparent;
		this.panel1.Controls.Add(this.cmdOK);
		this.panel1.Controls.Add(this.cmdCancel);
		this.panel1.Dock = DockStyle.Bottom;
		this.panel1.Location = new System.Drawing.Point(0, 399);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(784, 51);
		this.panel1.TabIndex = 0;
		// 
		// cmdOK
		// 
		this.cmdOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.cmdOK.Location = new System.Drawing.Point(616, 15);
		this.cmdOK.Name = "cmdOK";
		this.cmdOK.Size = new System.Drawing.Size(75, 23);
		this.cmdOK.TabIndex = 2;
		this.cmdOK.Text = "&OK";
		this.cmdOK.UseVisualStyleBackColor = true;
		this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
		// 
		// cmdCancel
		// 
		this.cmdCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.cmdCancel.DialogResult = DialogResult.Cancel;
		this.cmdCancel.Location = new System.Drawing.Point(697, 15);
		this.cmdCancel.Name = "cmdCancel";
		this.cmdCancel.Size = new System.Drawing.Size(75, 23);
		this.cmdCancel.TabIndex = 3;
		this.cmdCancel.Text = "&Cancel";
		this.cmdCancel.UseVisualStyleBackColor = true;
		// 
		// m_gridPaperSizes
		// 
		this.m_gridPaperSizes.AllowUserToAddRows = false;
		this.m_gridPaperSizes.AllowUserToDeleteRows = false;
		this.m_gridPaperSizes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.m_gridPaperSizes.Columns.AddRange(new DataGridViewColumn[] {
			this.objNameColumn,
			this.objOrientationColumn,
			this.objTotalPagesColumn,
			this.objPaperUsage,
			this.objFillColumn});
		this.m_gridPaperSizes.Dock = DockStyle.Fill;
		this.m_gridPaperSizes.Location = new System.Drawing.Point(0, 0);
		this.m_gridPaperSizes.MultiSelect = false;
		this.m_gridPaperSizes.Name = "m_gridPaperSizes";
		this.m_gridPaperSizes.ReadOnly = true;
		this.m_gridPaperSizes.Size = new System.Drawing.Size(784, 399);
		this.m_gridPaperSizes.TabIndex = 1;
		this.m_gridPaperSizes.CellDoubleClick += new DataGridViewCellEventHandler(this.m_gridPaperSizes_CellDoubleClick);
		this.m_gridPaperSizes.SelectionChanged += new EventHandler(this.m_gridPaperSizes_SelectionChanged);
		// 
		// objNameColumn
		// 
		this.objNameColumn.DataPropertyName = "PaperSize";
		this.objNameColumn.Frozen = true;
		this.objNameColumn.HeaderText = "Name";
		this.objNameColumn.Name = "objNameColumn";
		this.objNameColumn.ReadOnly = true;
		this.objNameColumn.Resizable = DataGridViewTriState.True;
		this.objNameColumn.Width = 200;
		// 
		// objOrientationColumn
		// 
		this.objOrientationColumn.DataPropertyName = "OrientationString";
		this.objOrientationColumn.HeaderText = "Orientation";
		this.objOrientationColumn.Name = "objOrientationColumn";
		this.objOrientationColumn.ReadOnly = true;
		// 
		// objTotalPagesColumn
		// 
		this.objTotalPagesColumn.DataPropertyName = "TotalPages";
		objTotalPagesCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
		objTotalPagesCellStyle.WrapMode = DataGridViewTriState.False;
		this.objTotalPagesColumn.DefaultCellStyle = objTotalPagesCellStyle;
		this.objTotalPagesColumn.HeaderText = "Total Pages";
		this.objTotalPagesColumn.Name = "objTotalPagesColumn";
		this.objTotalPagesColumn.ReadOnly = true;
		// 
		// objPaperUsage
		// 
		this.objPaperUsage.DataPropertyName = "UsedAreaString";
		objPaperUsageCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
		this.objPaperUsage.DefaultCellStyle = objPaperUsageCellStyle;
		this.objPaperUsage.HeaderText = "Paper Usage";
		this.objPaperUsage.Name = "objPaperUsage";
		this.objPaperUsage.ReadOnly = true;
		// 
		// objFillColumn
		// 
		this.objFillColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		this.objFillColumn.HeaderText = "";
		this.objFillColumn.Name = "objFillColumn";
		this.objFillColumn.ReadOnly = true;
		// 
		// CanvasPaperSizeDialog
		// 
		this.AcceptButton = this.cmdOK;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cmdCancel;
		this.ClientSize = new System.Drawing.Size(784, 450);
		this.Controls.Add(this.m_gridPaperSizes);
		this.Controls.Add(this.panel1);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "CanvasPaperSizeDialog";
		this.SizeGripStyle = SizeGripStyle.Show;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = "Best Fit - Paper Size";
		this.panel1.ResumeLayout(false);
		((ISupportInitialize)this.m_gridPaperSizes).EndInit();
		this.ResumeLayout(false);
	}
}
