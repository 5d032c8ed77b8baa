/*
 * Implements a diagram shape that lays out a grid of cell shapes from its row and column header
 * collections and paints header bands, grid lines and a shared corner. It also lets the user drag
 * header splitters to resize rows and columns. All cells live in one row-major child collection,
 * and its Core methods keep that flat list in step with each row's and column's own cell lists
 * whenever a header is inserted, removed or moved. A mouse press runs HitTestItems and stores an
 * edit mode and index, and each move during the drag repaints a guide drawn from OnPaint. Release
 * snaps the pointer to the grid, writes the new header Size and calls PerformLayout, which
 * recomputes every cell's bounds in OnLayout. Header band thickness comes from measuring header
 * text, and GetColumnHeaderBounds and GetRowHeaderBounds place each band according to the two
 * alignment properties.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;
using Privivan.Undo;
using Privivan.Resource;
using Privivan.Collections;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Drawing.Geometry;

#endregion

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A table is a container whose children are exclusively TableCellShape instances, created and
	/// positioned by the table itself; users cannot scroll it, drop onto the table as a whole, or
	/// insert children directly.
	/// </summary>
	[Serializable]
	[ShapeDesignerAttribute(typeof(TableShapeDesigner))]
	[UIObjectName(typeof(TableShape), "DisplayName", Default=true)]
	[UIObjectName(typeof(TableShape), "DisplayNamePlural", Plural=true)]
	public class TableShape: ContainerWithBorderShape, ITableShape
	{
		/// <summary>
		/// Matches the initial value of m_intRowHeaderAlignment and the DefaultValue attribute on
		/// RowHeaderAlignment, so a new table shows row headers on the left.
		/// </summary>
		public const EShapeHeaderHAlignment DefaultRowHeaderAlignment = EShapeHeaderHAlignment.Left;
		/// <summary>
		/// Matches the initial value of m_intColumnHeaderAlignment and the DefaultValue attribute
		/// on ColumnHeaderAlignment, so a new table shows column headers on top.
		/// </summary>
		public const EShapeHeaderVAlignment DefaultColumnHeaderAlignment = EShapeHeaderVAlignment.Top;

		public sealed override bool SupportsScrolling
		{
			// Cell bounds are clamped to the client area in OnLayout, so there is no overflow for
			// the shape to scroll.
			get {return false;}
		}

		public sealed override bool AllowDrop
		{
			// Drops are handled by individual cells, which CreateTableCellShapeInstance creates
			// with AllowDrop set to true; the table itself never accepts them.
			get {return false;}
			// The setter ignores every value, so AllowDrop cannot be switched on from a property
			// grid or code.
			set {}
		}

		public override bool SupportsChildren
		{
			// Children are the table cells, so this must stay true for Cells and the Core methods
			// of TableShapeChildCollection to work.
			get {return true;}
		}

		#region Table & Headers Functions

		/// <summary>
		/// Convenience overload for callers such as GetCursor that only need the kind of item under
		/// the point and discard the index.
		/// </summary>
		public ETableShapeHitTestType HitTestItems(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
		{
			int intOutItemIndex = -1;
			return this.HitTestItems(
				objPageView, objGraphics, pntShapeLocation, out intOutItemIndex);
		}

		/// <summary>
		/// Classifies a point in shape coordinates as a column splitter, column header, row
		/// splitter, row header, top-left corner or none, reporting the header index through
		/// intOutItemIndex. Column headers are tested first, then row headers, then the corner, so
		/// a point that falls in both bands is reported as a column item.
		/// </summary>
		public ETableShapeHitTestType HitTestItems(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation, out int intOutItemIndex)
		{
			// Stays -1 whenever the result is None or TopLeft, which lets callers tell that no
			// header was hit.
			intOutItemIndex = -1;
			RectangleF rcClient = this.ClientRectangle;

			// A collapsed client area has no headers to hit, so the method falls through to None.
			if (rcClient.Width > 0 && rcClient.Height > 0)
			{
				if (this.ColumnHeadersVisible || this.RowHeadersVisible)
				{
					CanvasControl objCC = (CanvasControl)objPageView.CanvasControl;

					RectangleF rcLayout;
					float fltOldTransformScaleX;

					// When the view cannot supply a layout rectangle and scale, nothing is
					// hit-tested and the result is None.
					if (objPageView.TryGetLayout(objGraphics, this, out rcLayout, out fltOldTransformScaleX))
					{
						// First, determine the dimensions of the table column headers
						PointF pntHeaderBorderStart = PointF.Empty, pntHeaderBorderEnd = PointF.Empty;

						// Both band thicknesses are measured from header text, and each one is
						// needed by both bound calculations because each band is offset by the
						// other.
						float fltColumnHeaderHeight = this.GetColumnHeaderHeight(
							objGraphics, objPageView, rcClient.Size);

						float fltRowHeaderHeight = this.GetRowHeaderHeight(
							objGraphics, objPageView, rcClient.Size);

						RectangleF rcColumnsHeaderBounds = RectangleF.Empty;
						RectangleF rcRowsHeaderBounds = RectangleF.Empty;

						if (this.ColumnHeadersVisible)
						{
							// The header band is computed in layout space and then scaled by the
							// old transform's X scale so it can be compared with pntShapeLocation.
							rcColumnsHeaderBounds = RectangleUtility.ScaleF(this.GetColumnHeaderBounds(
								in rcLayout, fltRowHeaderHeight,
								fltColumnHeaderHeight, 0, out pntHeaderBorderStart,
								out pntHeaderBorderEnd), fltOldTransformScaleX);

							// The Splitter option widens every column but the last by half a
							// splitter on its right edge, so a point just past the boundary still
							// resolves to the column on its left.
							if (this.TryGetColumnFromPoint(objPageView, objGraphics,
								rcColumnsHeaderBounds, pntShapeLocation,
								ETableShapeHitTestOptions.Splitter,
								out TableShapeColumn objColumn, out intOutItemIndex, out RectangleF rcColumnBounds))
							{
								// Within the widened column bounds, a hit in the last
								// splitter-width before the right edge counts as the splitter; any
								// other hit counts as the header.
								if (this.IsColumnSplitter(objPageView, objGraphics,
									pntShapeLocation, intOutItemIndex, rcColumnBounds))
								{
									return ETableShapeHitTestType.ColumnSplitter;
								}
								else
								{
									return ETableShapeHitTestType.ColumnHeader;
								}
							}
						}

						if (this.RowHeadersVisible)
						{
							rcRowsHeaderBounds = RectangleUtility.ScaleF(this.GetRowHeaderBounds(
								in rcLayout, fltRowHeaderHeight,
								fltColumnHeaderHeight, 0, out pntHeaderBorderStart,
								out pntHeaderBorderEnd, out _), fltOldTransformScaleX);

							// Mirrors the column test on the vertical axis using the row header
							// band, with each row widened downward by half a splitter.
							if (this.TryGetRowFromPoint(objPageView, objGraphics,
								rcRowsHeaderBounds, pntShapeLocation,
								ETableShapeHitTestOptions.Splitter,
								out TableShapeRow objOutRow, out intOutItemIndex, out RectangleF rcOutRowBounds))
							{
								if (this.IsRowSplitter(objPageView, objGraphics,
									pntShapeLocation, intOutItemIndex, rcOutRowBounds))
								{
									return ETableShapeHitTestType.RowSplitter;
								}
								else
								{
									return ETableShapeHitTestType.RowHeader;
								}
							}
						}

						// Check if the point is inside the top left cell
						if (this.RowHeadersVisible && this.ColumnHeadersVisible)
						{
							// The corner takes its X extent from the row band and its Y extent
							// from the column band, so it only makes sense when both bands are
							// visible.
							RectangleF rcTopLeftBounds = new RectangleF(
								rcRowsHeaderBounds.Left, rcColumnsHeaderBounds.Top,
								rcRowsHeaderBounds.Width, rcColumnsHeaderBounds.Height);

							if (rcTopLeftBounds.Contains(pntShapeLocation))
							{
								return ETableShapeHitTestType.TopLeft;
							}
						}
					}
				}
			}

			return ETableShapeHitTestType.None;
		}

		/// <summary>
		/// A left press on a splitter enters resize mode and keeps that mode until OnMouseUp;
		/// presses on headers or elsewhere just pass through to the base class.
		/// </summary>
		protected override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ShapePageView objPageView = (ShapePageView)e.PageView;
				Graphics objGraphics = e.Graphics;

				int intOutItemIndex;

				switch (this.HitTestItems(objPageView, objGraphics,
					e.Location, out intOutItemIndex))
				{
					case ETableShapeHitTestType.None:
						break;

					case ETableShapeHitTestType.ColumnSplitter:

						// TableEditMode and TableEditIndex are the shared drag state read by
						// OnMouseMove, OnMouseUp, GetCursor and OnPaint.
						this.TableEditMode = ETableShapeEditMode.ResizeColumn;
						this.TableEditIndex = intOutItemIndex;

						// Capturing the mouse keeps move and release events flowing to this shape
						// even when the pointer leaves it during the drag.
						objPageView.SetMouseCapture(this, true);
						objPageView.StartAutoScroll();
						// Repainting right away lets OnPaint draw the resize guide at the current
						// pointer position.
						objPageView.InvalidateCanvas(this);
						e.Handled = true;

						break;

					case ETableShapeHitTestType.RowSplitter:

						this.TableEditMode = ETableShapeEditMode.ResizeRow;
						this.TableEditIndex = intOutItemIndex;

						objPageView.SetMouseCapture(this, true);
						objPageView.StartAutoScroll();
						objPageView.InvalidateCanvas(this);
						e.Handled = true;

						break;
				}
			}

			// The base handler runs for every button and hit result, including presses that
			// started a resize.
			base.OnMouseDown(e);
		}

		/// <summary>
		/// During a resize drag this only repaints; the guide position is read again from the
		/// pointer in OnPaint, and no size is stored until OnMouseUp.
		/// </summary>
		protected override void OnMouseMove(CanvasElementMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (this.TableEditMode != ETableShapeEditMode.None)
				{
					CanvasPageView objPageView = e.PageView;

					switch (this.TableEditMode)
					{
						case ETableShapeEditMode.ResizeColumn:

							objPageView.InvalidateCanvas(this);
							e.Handled = true;

							break;

						case ETableShapeEditMode.ResizeRow:

							objPageView.InvalidateCanvas(this);
							e.Handled = true;

							break;
					}
				}
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Completes a resize drag: it snaps the pointer to the page grid, turns it into a new
		/// header size, applies that size and relayouts the table, and then always clears the drag
		/// state.
		/// </summary>
		protected override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (this.TableEditMode != ETableShapeEditMode.None)
				{
					ShapePageView objPageView = (ShapePageView)e.PageView;
					ShapePage objPage = objPageView.Page;
					Graphics objGraphics = e.Graphics;

					// Get mousepoint relative to shape
					PointF pntShapeLocation = e.Location;
					// The pointer goes through page coordinates so that grid snapping uses the
					// page grid, and is then mapped back into shape coordinates.
					PointF pntPageLocation = objPage.ElementToPage(
						this, ETransformOptions.None, pntShapeLocation);
					objPage.SnapToGrid(ref pntPageLocation, ESnapToGridMode.Round);
					pntShapeLocation = objPage.PageToElement(
						this, ETransformOptions.None, pntPageLocation);

					CanvasControl objCC = (CanvasControl)objPageView.CanvasControl;

					RectangleF rcLayout;
					float fltOldTransformScaleX;

					if (objPageView.TryGetLayout(objGraphics, this, out rcLayout,
						out fltOldTransformScaleX))
					{
						RectangleF rcClient = this.ClientRectangle;

						// First, determine the dimensions of the table column headers
						PointF pntHeaderBorderStart = PointF.Empty, pntHeaderBorderEnd = PointF.Empty;

						float fltColumnHeaderHeight = this.GetColumnHeaderHeight(
							objGraphics, objPageView, rcClient.Size);

						float fltRowHeaderHeight = this.GetRowHeaderHeight(
							objGraphics, objPageView, rcClient.Size);

						switch (this.TableEditMode)
						{
							case ETableShapeEditMode.ResizeColumn:

								// Auto scroll and mouse capture are released first, so the drag
								// ends even though the size calculation follows.
								objPageView.StopAutoScroll();
								objPageView.SetMouseCapture(this, false);

								int intIndex = this.TableEditIndex;

								RectangleF rcHeaderBounds = RectangleUtility.ScaleF(this.GetColumnHeaderBounds(
									in rcLayout, fltRowHeaderHeight,
									fltColumnHeaderHeight, 0, out pntHeaderBorderStart,
									out pntHeaderBorderEnd), fltOldTransformScaleX);

								// The column's left edge comes from the sum of all preceding
								// column sizes plus cell borders, measured within the header band.
								RectangleF rcColumnBounds = this.GetColumnBounds(
									objPage, rcHeaderBounds, intIndex);

								TableShapeColumn objColumn = this.Columns[intIndex];

								float fltMinimumWidth = objColumn.GetMinimumSizeInScaleUnits(
									 objPageView, objGraphics).Width;

								// The new width is the distance from the column's left edge to the
								// snapped pointer, never below the column's minimum. For example,
								// with the left edge at 50, a pointer at 130 and a minimum of 20
								// the width becomes 80, while a pointer at 60 gives 10, which is
								// raised to 20.
								float fltPageWidth = Math.Max(
									pntShapeLocation.X - rcColumnBounds.Left, fltMinimumWidth);

								// The size is written through the component-model property
								// descriptor rather than the property itself, so the change takes
								// the same path as an edit made in a property grid.
								TypeDescriptor.GetProperties(objColumn)["Size"].SetValue(
									objColumn, fltPageWidth);

								// Cell bounds only follow header sizes after OnLayout runs, so the
								// relayout has to follow the size change.
								this.PerformLayout();

								e.Handled = true;

								break;

							case ETableShapeEditMode.ResizeRow:

								objPageView.StopAutoScroll();
								objPageView.SetMouseCapture(this, false);

								int intIndex2 = this.TableEditIndex;

								RectangleF rcHeaderBounds2 = RectangleUtility.ScaleF(this.GetRowHeaderBounds(
									in rcLayout, fltRowHeaderHeight,
									fltRowHeaderHeight, 0, out pntHeaderBorderStart,
									out pntHeaderBorderEnd, out _), fltOldTransformScaleX);

								RectangleF rcRowBounds = this.GetRowBounds(
									objPage, rcHeaderBounds2, intIndex2);

								TableShapeRow objRow = this.Rows[intIndex2];

								float fltMinimumHeight = objRow.GetMinimumSizeInScaleUnits(
									objPageView, objGraphics).Height;

								// Rows mirror columns: the height is the distance from the row's
								// top to the snapped pointer, never below the row's minimum
								// height.
								float fltPageHeight = Math.Max(
									pntShapeLocation.Y - rcRowBounds.Top, fltMinimumHeight);

								TypeDescriptor.GetProperties(objRow)["Size"].SetValue(
									objRow, fltPageHeight);

								this.PerformLayout();

								e.Handled = true;

								break;
						}
					}

					// The drag state is cleared even when TryGetLayout fails, so a failed layout
					// cannot leave the table stuck in resize mode.
					this.TableEditMode = ETableShapeEditMode.None;
					this.TableEditIndex = -1;
					objPageView.InvalidateCanvas(this);
				}
			}

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Visibility is not stored separately; setting RowHeaderAlignment to None is what hides
		/// the row headers.
		/// </summary>
		[Browsable(false)]
		public bool RowHeadersVisible
		{
			get
			{
				return this.RowHeaderAlignment != EShapeHeaderHAlignment.None;
			}
		}

		/// <summary>
		/// Visibility is not stored separately; setting ColumnHeaderAlignment to None is what hides
		/// the column headers.
		/// </summary>
		[Browsable(false)]
		public bool ColumnHeadersVisible
		{
			get
			{
				return this.ColumnHeaderAlignment != EShapeHeaderVAlignment.None;
			}
		}

		[DefaultValue(EShapeHeaderHAlignment.Left)]
		[DisplayName("Row Header Alignment")]
		[Category("Rows")]
		public EShapeHeaderHAlignment RowHeaderAlignment
		{
			get
			{
				return m_intRowHeaderAlignment;
			}
			// The setter raises Changing, stores the value, relayouts and then raises Changed with
			// RefreshView; setting the same value again does nothing.
			set
			{
				if (value != m_intRowHeaderAlignment)
				{
					this.OnPropertyChanging(nameof(this.RowHeaderAlignment), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Layout);
					m_intRowHeaderAlignment = value;
					this.PerformLayout();
					this.OnPropertyChanged(nameof(this.RowHeaderAlignment), ECanvasElementChangeOptions.RefreshView, ECanvasElementChangeType.Layout);
				}
			}
		}

		[DefaultValue(EShapeHeaderVAlignment.Top)]
		[DisplayName("Column Header Alignment")]
		[Category("Columns")]
		public EShapeHeaderVAlignment ColumnHeaderAlignment
		{
			get
			{
				return m_intColumnHeaderAlignment;
			}
			// Follows the same Changing, store, relayout, Changed order as RowHeaderAlignment, and
			// likewise ignores a repeated value.
			set
			{
				if (value != m_intColumnHeaderAlignment)
				{
					this.OnPropertyChanging(nameof(this.ColumnHeaderAlignment), ECanvasElementChangeOptions.None, ECanvasElementChangeType.Layout);
					m_intColumnHeaderAlignment = value;
					this.PerformLayout();
					this.OnPropertyChanged(nameof(this.ColumnHeaderAlignment), ECanvasElementChangeOptions.RefreshView, ECanvasElementChangeType.Layout);
				}
			}
		}

		/// <summary>
		/// Created lazily on first access with this table as owner, so it is never null until
		/// Dispose clears the field.
		/// </summary>
		[Category("Rows")]
		[PropertyGridExpandedProperty(true)]
		[MergableProperty(false)]
		public TableShapeRowCollection Rows
		{
			get
			{
				if (m_objRows == null)
				{
					m_objRows = new TableShapeRowCollection(this);
				}

				return m_objRows;
			}
		}

		/// <summary>
		/// Created lazily on first access with this table as owner, so it is never null until
		/// Dispose clears the field.
		/// </summary>
		[Category("Columns")]
		[PropertyGridExpandedProperty(true)]
		[MergableProperty(false)]
		public TableShapeColumnCollection Columns
		{
			get
			{
				if (m_objColumns == null)
				{
					m_objColumns = new TableShapeColumnCollection(this);
				}

				return m_objColumns;
			}
		}

		/// <summary>
		/// Called when a column is added so that the table's flat cell list, each row's cell list
		/// and the column's own cells gain one cell per row; the work is done by InsertColumnCore.
		/// </summary>
		internal void InsertColumnInternal(int intColumnIndex, TableShapeColumn objColumn, EUndoRedoMode intUndoState)
		{
			UIManager objUIManager = this.GetRequiredUIManager();
			this.Cells.InsertColumnCore(objUIManager, intColumnIndex, objColumn, intUndoState);
		}

		/// <summary>
		/// Removes the column's cell from every row and from the flat cell list; unlike insert and
		/// move, it needs no UIManager because no cell is created or initialised.
		/// </summary>
		internal void RemoveColumnInternal(int intColumnIndex, EUndoRedoMode intUndoState)
		{
			this.Cells.RemoveColumnCore(intColumnIndex, intUndoState);
		}

		internal void MoveColumnInternal(int intOldColumnIndex, int intNewColumnIndex, TableShapeColumn objColumn, EUndoRedoMode intUndoState)
		{
			UIManager objUIManager = this.GetRequiredUIManager();
			this.Cells.MoveColumnCore(objUIManager, intOldColumnIndex, intNewColumnIndex, objColumn, intUndoState);
		}

		internal void InsertRowInternal(int intRowIndex, TableShapeRow objRow, EUndoRedoMode intUndoState)
		{
			UIManager objUIManager = this.GetRequiredUIManager();
			this.Cells.InsertRowCore(objUIManager, intRowIndex, objRow, intUndoState);
		}

		internal void RemoveRowInternal(int intRowIndex, EUndoRedoMode intUndoState)
		{
			this.Cells.RemoveRowCore(intRowIndex, intUndoState);
		}

		internal void MoveRowInternal(int intOldRowIndex, int intNewRowIndex, TableShapeRow objRow, EUndoRedoMode intUndoState)
		{
			UIManager objUIManager = this.GetRequiredUIManager();
			Cells.MoveRowCore(objUIManager, intOldRowIndex, intNewRowIndex, objRow, intUndoState);
		}

		/// <summary>
		/// Builds each cell for a new row or column: cells cannot be dragged out or grouped but do
		/// accept drops, and start with a gray fill. Subclasses can override this to supply a
		/// different cell type or defaults.
		/// </summary>
		protected virtual TableCellShape CreateTableCellShapeInstance(UIManager objUIManager, int intRowIndex, int intColumnIndex)
		{
			TableCellShape objTableCellShape = new TableCellShape()
			{
				AllowDrag = false,
				AllowDrop = true,
				AllowGroup = false,
				Fill = new SolidBrush2D(Color.Gray)
			};

			// The UIManager initialises the cell before it is added to any collection.
			objUIManager.InitializeObject(objTableCellShape);
			return objTableCellShape;
		}

		protected override UIElementChildCollection CreateChildrenInstance()
		{
			// Replaces the default children collection with the table-specific one, so Cells can
			// rely on Children being a TableShapeChildCollection.
			return new TableShapeChildCollection(this);
		}

		/// <summary>
		/// The cells are hidden from the property grid and both serialization paths, so they are
		/// not shown or saved as ordinary child properties.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		protected TableShapeChildCollection Cells
		{
			get
			{
				return (TableShapeChildCollection)this.Children;
			}
		}
		#endregion

		#region Size Functions

		/// <summary>
		/// The minimum is four grid cells in each direction, raised by the tallest column header
		/// font rounded down to a whole grid step. For example, with a 10 by 10 grid the base is 40
		/// by 40; a tallest font of 23 rounds down to 20 and gives 80 by 80, which wins.
		/// </summary>
		public override SizeF GetDefaultMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
		{
			ShapePage objPage = objPageView.Page;
			SizeF sizGridSize = objPage.GridSize;
			SizeF sizDefaultMinimalSize = new SizeF(sizGridSize.Width * 4.0f, sizGridSize.Height * 4.0f);

			if (this.Columns.Count > 0)
			{
				// Font heights depend on the device DPI, so the provider is built from the current
				// Graphics.
				GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

				float fltMaxFontHeight = 0.0f;
				for (int i = 0; i < this.Columns.Count; ++i)
				{
					Font objFont = this.Columns[i].Font;
					if (objFont != null)
					{
						// Get the page space size of the font
						float fltCurrentFontHeight = objPage.GetFontHeightInScaleUnits(objDpiProvider, objFont);
						if (fltCurrentFontHeight > fltMaxFontHeight)
						{
							fltMaxFontHeight = fltCurrentFontHeight;
						}
					}
				}

				// Now we have the total font height of the header, calculate
				// our default minimum based on the header size
				float fltModWidth = fltMaxFontHeight - (fltMaxFontHeight % sizGridSize.Height);
				SizeF sizModSize = new SizeF(fltModWidth * 4.0f, fltModWidth * 4.0f);

				return SizeUtility.MaxF(ref sizModSize, ref sizDefaultMinimalSize);
			}

			return sizDefaultMinimalSize;
		}

		/// <summary>
		/// The minimum child area is built from the union of cell bounds outside the last row and
		/// last column, widened by the largest minimum width of the last column's cells and
		/// heightened by the largest minimum height of the last row's cells, and never smaller than
		/// the default minimum.
		/// </summary>
		protected override RectangleF GetMinimumChildrenBounds(Graphics objGraphics, ShapePageView objPageView)
		{
			SizeF sizMinimalChildrenSize = this.GetDefaultMinimumSizeInScaleUnits(objPageView, objGraphics);

			if (this.SupportsChildren)
			{
				if (this.HasChildren)
				{
					// These upper bounds are exclusive in the loops below, so the union leaves out
					// the last row and column, whose extent is covered by the minimum-size checks
					// that follow.
					int intRowMaxAt = this.Rows.Count - 1;
					int intColMaxAt = this.Columns.Count - 1;

					RectangleF rcMaxBounds = new RectangleF();
					for (int intRow = 0; intRow < intRowMaxAt; intRow++)
					{
						for (int intCol = 0; intCol < intColMaxAt; intCol++)
						{
							TableCellShape objCell = this.Cells[intRow, intCol];
							RectangleF rcClippedBounds = objCell.GetBounds(EElementBoundType2D.NormalizedBounds);
							RectangleUtility.UnionF(ref rcMaxBounds, rcClippedBounds);
						}
					}

					int intRowCount = this.Rows.Count;
					int intColCount = this.Columns.Count;

					float fltMinimalWidth = sizMinimalChildrenSize.Width;
					float fltMinimalHeight = sizMinimalChildrenSize.Height;

					// Check the cells of the last column
					for (int intRow = 0; intRow < this.Rows.Count; ++intRow)
					{
						// In the row-major cell list, row r of the last column is at r times the
						// column count plus the column count minus one.
						TableCellShape objCell = this.Cells[intRow, intColCount - 1];
						SizeF sizCellMinSize = objCell.GetMinimumSizeInScaleUnits(objPageView, objGraphics);

						if (sizCellMinSize.Width > fltMinimalWidth)
						{
							fltMinimalWidth = sizCellMinSize.Width;
						}
					}

					// Check the cells of the last row
					for (int intCol = 0; intCol < this.Columns.Count; ++intCol)
					{
						TableCellShape objCell = this.Cells[intRowCount - 1, intCol];
						SizeF sizCellMinSize = objCell.GetMinimumSizeInScaleUnits(objPageView, objGraphics);

						if (sizCellMinSize.Height > fltMinimalHeight)
						{
							fltMinimalHeight = sizCellMinSize.Height;
						}
					}

					// We need to have at least the position + the table
					// cells + the children size
					rcMaxBounds.Width += fltMinimalWidth;
					rcMaxBounds.Height += fltMinimalHeight;

					// Now clip with our minimum size
					SizeF sizMaxSize = rcMaxBounds.Size;
					rcMaxBounds.Size = SizeUtility.MaxF(ref sizMaxSize, ref sizMinimalChildrenSize);
					return rcMaxBounds;
				}
				else
				{
					return new RectangleF(PointF.Empty, sizMinimalChildrenSize);
				}
			}

			return new RectangleF(PointF.Empty, sizMinimalChildrenSize);
		}

		/// <summary>
		/// The override returns the container's client rectangle unchanged; the cell layout, hit
		/// tests and header measurement all work inside it.
		/// </summary>
		public override RectangleF ClientRectangle
		{
			get
			{
				// The container's client rectangle is already deflated by the padding, which keeps
				// the client area inside the shape, so it is not deflated a second time here.
				return base.ClientRectangle;
			}
		}
		#endregion

		#region Painting member variables
		/// <summary>
		/// Backs RowHeaderAlignment; None hides the row headers.
		/// </summary>
		private EShapeHeaderHAlignment m_intRowHeaderAlignment = EShapeHeaderHAlignment.Left;
		/// <summary>
		/// Backs ColumnHeaderAlignment; None hides the column headers.
		/// </summary>
		private EShapeHeaderVAlignment m_intColumnHeaderAlignment = EShapeHeaderVAlignment.Top;
		private TableShapeColumnCollection m_objColumns;
		private TableShapeRowCollection m_objRows;
		/// <summary>
		/// The current splitter drag; None means no resize is in progress.
		/// </summary>
		private ETableShapeEditMode m_intTableEditMode = ETableShapeEditMode.None;
		/// <summary>
		/// Index of the row or column being resized; it is -1 whenever TableEditMode is None.
		/// </summary>
		private int m_intTableEditIndex = -1;
		#endregion

		#region Miscellantious
		/// <summary>
		/// Only the table's own mouse handlers change this, through the private setter; subclasses
		/// can read it.
		/// </summary>
		protected ETableShapeEditMode TableEditMode
		{
			get
			{
				return m_intTableEditMode;
			}
			private set
			{
				m_intTableEditMode = value;
			}
		}

		/// <summary>
		/// Read together with TableEditMode; the value is a column index for ResizeColumn and a row
		/// index for ResizeRow.
		/// </summary>
		protected int TableEditIndex
		{
			get
			{
				return m_intTableEditIndex;
			}
			private set
			{
				m_intTableEditIndex = value;
			}
		}
		#endregion

		#region Cell Collections
		/// <summary>
		/// A view over the table's cells that refuses every structural and edit operation, so
		/// generic collection UI cannot add, insert, remove, move or edit cells; the cells change
		/// only when rows or columns change.
		/// </summary>
		protected class TableShapeChildCollectionView : ShapeCollectionView
		{
			public TableShapeChildCollectionView(TableShapeChildCollection objOwner, EChildCollectionViewMode intMode) : base(objOwner, intMode)
			{
			}

			public new TableShapeChildCollection Owner
			{
				get
				{
					return (TableShapeChildCollection)base.Owner;
				}
			}

			public override sealed bool AllowNew
			{
				get
				{
					return false;
				}
			}

			public override sealed bool AllowInsert
			{
				get
				{
					return false;
				}
			}

			public override sealed bool AllowRemove
			{
				get
				{
					return false;
				}
			}

			public override sealed bool AllowMove
			{
				get
				{
					return false;
				}
			}

			public override bool AllowEdit
			{
				get
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The table's flat list of cells, kept in row-major order, so the cell at row r and column
		/// c sits at index r times the column count plus c. Direct insert and set throw, so only
		/// the Core methods below, driven by row and column changes, add cells.
		/// </summary>
		protected class TableShapeChildCollection : ShapeCollection
		{
			public TableShapeChildCollection(TableShape objOwner) : base(objOwner)
			{
			}

			public new TableShape Owner
			{
				get
				{
					return (TableShape)base.Owner;
				}
			}

			public new TableCellShape this[int intIndex]
			{
				get
				{
					return (TableCellShape)base[intIndex];
				}
			}

			/// <summary>
			/// Callers outside the table cannot add cells; the Core methods bypass this override by
			/// calling base.InsertWithEvent.
			/// </summary>
			protected override sealed void InsertWithEvent(int intIndex, IUIElement objItem)
			{
				throw new NotSupportedException("Not possible to insert shapes directly!");
			}

			/// <summary>
			/// Sealed pass-through to the base removal, so subclasses cannot change how cells are
			/// removed.
			/// </summary>
			protected override sealed void RemoveWithEvent(int intIndex, IUIElement objItem, bool bIsDisposing)
			{
				base.RemoveWithEvent(intIndex, objItem, bIsDisposing);
			}

			protected override sealed void SetItemCore(int intIndex, IUIElement objItem)
			{
				throw new NotSupportedException("Not possible to set shapes directly!");
			}

			/// <summary>
			/// Inserts a column of cells by walking the rows from last to first, so each insert
			/// lands at a higher flat index than every later one and earlier row positions stay
			/// valid. For example, with 2 rows, 3 columns and a new column at index 1, the cells go
			/// to flat index 4 and then 1.
			/// </summary>
			internal void InsertColumnCore(UIManager objUIManager, int intColumnIndex, TableShapeColumn objColumn, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intRowCount > 0)
				{
					int intIndex = (intRowCount - 1) * intColumnCount + intColumnIndex;

					// When the column arrives with its own cells, for example on redo or paste,
					// those cells are reused and only initialised; otherwise new cells are
					// created.
					if (objColumn.Cells.Count > 0)
					{
						int intCellOffset = intColumnCount;
						for (int intRow = intRowCount - 1; intRow >= 0; intRow--)
						{
							TableShapeRow objRow = this.Owner.Rows[intRow];

							IShape objCell = objColumn.Cells[intRow];
							objUIManager.InitializeObject(objCell);

							// The same cell object is added to the row's list, at the column
							// position, and to the flat list, so both lists refer to one shape.
							objRow.Cells.InsertInternal(intColumnIndex, objCell);
							base.InsertWithEvent(intIndex, objCell);

							intIndex -= intCellOffset;
						}
					}
					else
					{
						int intCellOffset = intColumnCount;
						for (int intRow = intRowCount - 1; intRow >= 0; intRow--)
						{
							TableShapeRow objRow = this.Owner.Rows[intRow];

							TableCellShape objCell = Owner.CreateTableCellShapeInstance(
								objUIManager, intRow, intColumnIndex);

							// Inserting at 0 while walking rows backward leaves the column's list
							// in top-to-bottom row order.
							objColumn.Cells.InsertInternal(0, objCell);
							objRow.Cells.InsertInternal(intColumnIndex, objCell);
							base.InsertWithEvent(intIndex, objCell);

							intIndex -= intCellOffset;
						}
					}
				}
			}

			/// <summary>
			/// Removes one cell per row, walking from the last row upward, so each removal is at a
			/// higher flat index than the next and no index shifts before it is used. For example,
			/// with 3 rows and 4 columns, removing column 2 removes flat indices 10, 6 and 2.
			/// </summary>
			internal void RemoveColumnCore(int intColumnIndex, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intRowCount > 0)
				{
					int intCellOffset = intColumnCount;
					int intIndex = (intRowCount - 1) * intColumnCount + intColumnIndex;
					for (int intRow = intRowCount - 1; intRow >= 0; intRow--)
					{
						TableShapeRow objRow = this.Owner.Rows[intRow];

						objRow.Cells.RemoveAtInternal(intColumnIndex);

						IShape objCell = base[intIndex];
						base.RemoveWithEvent(intIndex, objCell, false);

						intIndex -= intCellOffset;
					}
				}
			}

			/// <summary>
			/// Moves the cell of every row from the old column position to the new one, walking
			/// rows from last to first and stepping both flat indices back by one row of cells each
			/// time.
			/// </summary>
			internal void MoveColumnCore(UIManager objUIManager, int intOldColumnIndex, int intNewColumnIndex, TableShapeColumn objColumn, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intRowCount > 0)
				{
					// The offset is the column count which represent the number of
					// cells within such a row.
					int intCellOffset = intColumnCount;
					int intOldIndex = (intRowCount - 1) * intColumnCount + intOldColumnIndex;
					int intNewIndex = (intRowCount - 1) * intColumnCount + intNewColumnIndex;

					for (int intRow = intRowCount - 1; intRow >= 0; intRow--)
					{
						TableShapeRow objRow = this.Owner.Rows[intRow];

						objRow.Cells.MoveInternal(intOldColumnIndex, intNewColumnIndex);
						base.MoveWithEvent(intOldIndex, intNewIndex);

						intOldIndex -= intCellOffset;
						intNewIndex -= intCellOffset;
					}
				}
			}

			/// <summary>
			/// Inserts a row's cells as one contiguous block starting at the row index times the
			/// column count. The offset stays 0, so every cell is inserted at the same flat index
			/// while columns are walked from last to first, and each insert pushes the previous one
			/// right; the block therefore ends in left-to-right order.
			/// </summary>
			internal void InsertRowCore(UIManager objUIManager, int intRowIndex, TableShapeRow objRow, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intColumnCount > 0)
				{
					int intCellOffset = 0;
					int intIndex = intRowIndex * intColumnCount;

					if (objRow.Cells.Count > 0)
					{
						// Remember, we do insert BEFORE we add to the end,
						// so we have to go backwards to maintain the correct
						// offset
						for (int intColumn = intColumnCount - 1; intColumn >= 0; intColumn--)
						{
							TableShapeColumn objColumn = this.Owner.Columns[intColumn];

							// Cells that arrive with the row are reused and only initialised, and
							// each is also placed at the row position in its column's list.
							IShape objCell = objRow.Cells[intColumn];
							objUIManager.InitializeObject(objCell);

							objColumn.Cells.InsertInternal(intRowIndex, objCell);
							base.InsertWithEvent(intIndex, objCell);

							intIndex -= intCellOffset;
						}
					}
					else
					{
						// Remember, we do insert BEFORE we add to the end,
						// so we have to go backwards to maintain the correct
						// offset
						for (int intColumn = intColumnCount - 1; intColumn >= 0; intColumn--)
						{
							TableShapeColumn objColumn = this.Owner.Columns[intColumn];

							TableCellShape objCell = this.Owner.CreateTableCellShapeInstance(
								objUIManager, intRowIndex, intColumn);

							objColumn.Cells.InsertInternal(intRowIndex, objCell);
							// Inserting at 0 while walking columns backward leaves the row's own
							// list in left-to-right order.
							objRow.Cells.InsertInternal(0, objCell);
							base.InsertWithEvent(intIndex, objCell);

							intIndex -= intCellOffset;
						}
					}
				}
			}

			/// <summary>
			/// A row's cells are contiguous in the flat list, so removal starts at the row's last
			/// cell and steps back one index at a time. For example, with 3 columns, removing row 1
			/// removes flat indices 5, 4 and 3.
			/// </summary>
			internal void RemoveRowCore(int intRowIndex, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intColumnCount > 0)
				{
					int intCellOffset = 1;
					int intIndex = (((intRowIndex + 1) * intColumnCount) - 1);
					for (int intColumn = intColumnCount - 1; intColumn >= 0; intColumn--)
					{
						TableShapeColumn objColumn = this.Owner.Columns[intColumn];

						objColumn.Cells.RemoveAtInternal(intRowIndex);

						IShape objCell = base[intIndex];
						base.RemoveWithEvent(intIndex, objCell, false);

						intIndex -= intCellOffset;
					}
				}
			}

			/// <summary>
			/// Moves each cell of the row to the same column in the new row. The column order
			/// depends on the direction: moving down goes from the last column, moving up goes from
			/// the first. For example, moving row 0 to row 1 with 2 columns moves flat index 1 to 3
			/// first and then 0 to 2.
			/// </summary>
			internal void MoveRowCore(UIManager objUIManager, int intOldRowIndex, int intNewRowIndex, TableShapeRow objRow, EUndoRedoMode intUndoState)
			{
				int intRowCount = this.Owner.Rows.Count;
				int intColumnCount = this.Owner.Columns.Count;

				if (intColumnCount > 0)
				{
					if (intNewRowIndex > intOldRowIndex)
					{
						// In this case we move upwards and we have to start with the last cell,
						// otherwise we will delete our controls results in conflicts
						// The old offset is equal to the number of columns.
						for (int intColumn = intColumnCount - 1; intColumn >= 0; intColumn--)
						{
							int intOldIndex = intOldRowIndex * intColumnCount + intColumn;
							int intNewIndex = intNewRowIndex * intColumnCount + intColumn;

							TableShapeColumn objColumn = this.Owner.Columns[intColumn];

							objColumn.Cells.MoveInternal(intOldRowIndex, intNewRowIndex);
							this.MoveWithEvent(intOldIndex, intNewIndex);
						}
					}
					else
					{
						for (int intColumn = 0; intColumn < intColumnCount; intColumn++)
						{
							int intOldIndex = intOldRowIndex * intColumnCount + intColumn;
							int intNewIndex = intNewRowIndex * intColumnCount + intColumn;

							TableShapeColumn objColumn = this.Owner.Columns[intColumn];

							objColumn.Cells.MoveInternal(intOldRowIndex, intNewRowIndex);
							this.MoveWithEvent(intOldIndex, intNewIndex);
						}
					}
				}
			}

			/// <summary>
			/// Maps a row and column to the row-major flat index; for example, with 3 columns, row
			/// 2 and column 1 is index 7. No bounds check is done here beyond that of the flat
			/// indexer.
			/// </summary>
			public TableCellShape this[int intRowIndex, int intColumnIndex]
			{
				get
				{
					int intIndex = intRowIndex * this.Owner.Columns.Count + intColumnIndex;
					return this[intIndex];
				}
			}

			/// <summary>
			/// Views created over the cells are always the read-only TableShapeChildCollectionView.
			/// </summary>
			protected override IChildCollectionView CreateDefaultViewCore(EChildCollectionViewMode intMode)
			{
				return new TableShapeChildCollectionView(this, intMode);
			}
		}
		#endregion

		#region Constructor Functions

		public TableShape() : base()
		{
		}

		/// <summary>
		/// Deserialization constructor; all table state is restored by the base class.
		/// </summary>
		protected TableShape(SerializationInfo objInfo, StreamingContext objStreamingContext) : base(objInfo, objStreamingContext)
		{
		}

		#endregion

		#region Drag & Drop

		protected sealed override void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			base.OnDragEnter(e);
		}

		/// <summary>
		/// Reports no drop effect over the table area itself, so the table does not accept drops;
		/// dropping onto a cell shape is left to the cells.
		/// </summary>
		protected sealed override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			e.Handled = true;
		}

		protected sealed override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			e.Handled = true;
		}

		protected sealed override void OnDragLeave(DropTargetElementEventArgs e)
		{
			base.OnDragLeave(e);
		}

		#endregion

		#region Change Handling

		/// <summary>
		/// When the table is removed by a user action outside undo or redo, the children of every
		/// cell are deleted first, walking the cells from last to first.
		/// </summary>
		protected override void OnUserChanging(UIObject.UserChangingEventArgs e)
		{
			if (e.ChangedType == EUIObjectUserChangedType.Remove && e.UndoState == EUndoRedoMode.None)
			{
				UIManager objUIManager = e.UIManager;

				for (int i = this.Cells.Count - 1; i >= 0; i--)
				{
					TableCellShape objCell = this.Cells[i];
					ShapeUtility.DeleteChildren(objUIManager, objCell);
				}
			}
		}

		#endregion

		#region Control Layout

		/// <summary>
		/// Width of a splitter band, 1/24 inch; half of it and a quarter of it are used for cell
		/// spacing and grid pen width.
		/// </summary>
		private const float SPLITTER_SIZE_IN_INCHES = 1f / 24f;
		/// <summary>
		/// Equals 1/48 inch, the same value as CELL_BORDER_WIDTH_IN_INCHES, so column hit testing
		/// steps columns by the same gap that OnLayout leaves between them.
		/// </summary>
		private const float SPLITTER_SIZE_HALF_IN_INCHES = SPLITTER_SIZE_IN_INCHES / 2f;
		/// <summary>
		/// Gap between adjacent cells, converted to page units wherever cells are positioned or
		/// hit-tested.
		/// </summary>
		private const float CELL_BORDER_WIDTH_IN_INCHES = 1f / 48f;

		/// <summary>
		/// Places every cell in row-major order from the header sizes, leaving a one-border gap
		/// between neighbours. A row or column that would cross the client edge is clipped to it,
		/// and the last row and last column take whatever space is left, never less than 0. For
		/// example, with a client height of 100, rows of 40 each and a gap b, rows start at 0, 40
		/// plus b and 80 plus 2b, and the last row is 20 minus 2b high.
		/// </summary>
		protected override void OnLayout(CanvasElementLayoutEventArgs e)
		{
			base.OnLayout(e);

			int intRowCount = this.Rows.Count;
			int intColumnCount = this.Columns.Count;
			RectangleF rcClient = this.ClientRectangle;
			ShapePage objPage = ((ShapePageView)e.PageView).Page;

			float fltCellBorderWidth = ScaleUnitUtility.Convert(CELL_BORDER_WIDTH_IN_INCHES,
				EScaleUnit.Inch, objPage.Unit, null);

			float fltTop = 0;
			// Walks the flat cell list in step with the row and column loops, so it always equals
			// row times column count plus column.
			int intCellIndex = 0;

			for (int intRow = 0; intRow < intRowCount; intRow++)
			{
				float fltRowHeight = this.Rows[intRow].Size;
				bool bIsLastRow = intRow == intRowCount - 1;

				// No row may exceed the client area, the last row takes the remaining space
				if (fltTop + fltRowHeight > rcClient.Height || bIsLastRow)
				{
					fltRowHeight = Math.Max(rcClient.Height - fltTop, 0);
				}

				float fltLeft = 0;

				for (int intColumn = 0; intColumn < intColumnCount; intColumn++, intCellIndex++)
				{
					float fltColumnWidth = this.Columns[intColumn].Size;
					bool bIsLastColumn = intColumn == intColumnCount - 1;

					// No column may exceed the client area, the last column takes the remaining space
					if (fltLeft + fltColumnWidth > rcClient.Width || bIsLastColumn)
					{
						fltColumnWidth = Math.Max(rcClient.Width - fltLeft, 0);
					}

					this.Cells[intCellIndex].Bounds = new RectangleF(fltLeft, fltTop, fltColumnWidth, fltRowHeight);

					fltLeft += fltColumnWidth;
					if (!bIsLastColumn)
					{
						fltLeft += fltCellBorderWidth;
					}
				}

				fltTop += fltRowHeight;
				if (!bIsLastRow)
				{
					fltTop += fltCellBorderWidth;
				}
			}
		}

		/// <summary>
		/// Splitter grab width of 1/12 inch converted to zoomed scale units, so the grab area keeps
		/// the same size on screen whatever the zoom.
		/// </summary>
		protected float GetSplitterSize(ShapePageView objPageView, Graphics objGraphics)
		{
			const float fltSplitterSizeInInches = 1f / 12f;
			return objPageView.GetZoomedScaleUnitsFrom(
				EScaleUnit.Inch, fltSplitterSizeInInches, new GraphicsDpiProvider(objGraphics));
		}

		/// <summary>
		/// Finds the column whose header span contains the point's X, accumulating column sizes
		/// from 0 with the cell gap between them. The last column extends to the band's right edge,
		/// and with the Splitter option every other column extends half a splitter to the right.
		/// The bounds returned are the extended span.
		/// </summary>
		protected bool TryGetColumnFromPoint(ShapePageView objPageView, Graphics objGraphics, RectangleF rcColumnHeadersBounds, PointF pntShapeLocation,
			ETableShapeHitTestOptions intOptions, out TableShapeColumn objOutColumn, out int intOutColumnIndex, out RectangleF rcOutColumnBounds)
		{
			objOutColumn = null;
			rcOutColumnBounds = RectangleF.Empty;
			intOutColumnIndex = -1;

			if (this.ColumnHeadersVisible)
			{
				int intColumnCount = this.Columns.Count;

				// The point must lie inside the whole header band first, so Y is checked only once
				// and the loop compares X alone.
				if (intColumnCount > 0 && rcColumnHeadersBounds.Contains(pntShapeLocation))
				{
					ShapePage objPage = objPageView.Page;
					float fltSplitterHalfSize = this.GetSplitterSize(objPageView, objGraphics) / 2.0f;
					float fltCellBorderWidth = ScaleUnitUtility.Convert(SPLITTER_SIZE_HALF_IN_INCHES,
						EScaleUnit.Inch, objPage.Unit, null);

					float fltStart = 0;

					for (int i = 0; i < intColumnCount; ++i)
					{
						TableShapeColumn objColumn = this.Columns[i];

						float fltOldX1 = fltStart;
						float fltOldX2 = fltStart + objColumn.Size;

						float fltNewX1 = fltOldX1;
						float fltNewX2 = fltOldX2;

						if (i == intColumnCount - 1)
						{
							// Don't use bounds, because we don't have to consider
							// the transformation here!
							fltNewX2 = rcColumnHeadersBounds.Right;
						}
						else if ((intOptions & ETableShapeHitTestOptions.Splitter) ==
							ETableShapeHitTestOptions.Splitter)
						{
							// For example, with a column 100 wide and an 8-unit splitter, the
							// column covers X from 0 to 104, and IsColumnSplitter then treats 96
							// to 104 as the splitter, centred on the boundary at 100.
							fltNewX2 += fltSplitterHalfSize;
						}

						if (pntShapeLocation.X >= fltNewX1 &&
							pntShapeLocation.X <= fltNewX2)
						{
							objOutColumn = objColumn;
							intOutColumnIndex = i;

							rcOutColumnBounds = new RectangleF(
								fltOldX1, rcColumnHeadersBounds.Top,
								fltNewX2 - fltNewX1, rcColumnHeadersBounds.Height);

							return true;
						}

						fltStart = fltOldX2;
						fltStart += fltCellBorderWidth;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns a column's span within the header band by summing the sizes and cell gaps of all
		/// earlier columns; the last column extends to the band's right edge. It throws when column
		/// headers are hidden or there are no columns.
		/// </summary>
		protected RectangleF GetColumnBounds(ShapePage objPage, RectangleF rcColumnHeaderBounds, int intColumnIndex)
		{
			if (this.ColumnHeadersVisible)
			{
				int intColumnCount = this.Columns.Count;
				if (intColumnCount > 0)
				{
					float fltStart = 0;
					float fltCellBorderWidth = ScaleUnitUtility.Convert(CELL_BORDER_WIDTH_IN_INCHES,
						EScaleUnit.Inch, objPage.Unit, null);

					for (int i = 0; i < intColumnIndex; ++i)
					{
						TableShapeColumn objColumn = this.Columns[i];
						fltStart += objColumn.Size + fltCellBorderWidth;
					}

					// Width functions - determine our width initially:
					TableShapeColumn objCurrentColumn = this.Columns[intColumnIndex];

					float fltX1 = fltStart;
					float fltX2 = fltStart + objCurrentColumn.Size;

					if (intColumnIndex == intColumnCount - 1)
					{
						// Don't use bounds, because we don't have to consider
						// the transformation here!
						fltX2 = rcColumnHeaderBounds.Right;
					}

					// Create our header bounds
					return new RectangleF(fltX1, rcColumnHeaderBounds.Top, fltX2 - fltX1,
						rcColumnHeaderBounds.Height);
				}
			}

			// Reached only when column headers are hidden or there are no columns.
			throw new ArgumentException("Unable to get the column bounds!", "intColumnIndex");
		}

		/// <summary>
		/// The last column has no splitter, since its right edge is the table edge; for other
		/// columns the splitter is the final splitter width before the right edge of the given
		/// bounds.
		/// </summary>
		private bool IsColumnSplitter(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation, int intColumnIndex, RectangleF rcColumnBounds)
		{
			if (intColumnIndex != (this.Columns.Count - 1))
			{
				float fltSplitterSize = this.GetSplitterSize(objPageView, objGraphics);
				if (pntShapeLocation.X >= rcColumnBounds.Right - fltSplitterSize &&
					pntShapeLocation.X <= rcColumnBounds.Right)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The vertical twin of TryGetColumnFromPoint: it accumulates row sizes and gaps from 0,
		/// extends the last row to the band's bottom, and with the Splitter option extends other
		/// rows down by half a splitter.
		/// </summary>
		protected bool TryGetRowFromPoint(ShapePageView objPageView, Graphics objGraphics,
			RectangleF rcRowHeadersBounds, PointF pntShapeLocation,
			ETableShapeHitTestOptions intOptions, out TableShapeRow objOutRow,
			out int intOutRowIndex, out RectangleF rcOutRowBounds)
		{
			objOutRow = null;
			rcOutRowBounds = RectangleF.Empty;
			intOutRowIndex = -1;

			if (this.RowHeadersVisible)
			{
				int intRowCount = this.Rows.Count;

				if (intRowCount > 0 && rcRowHeadersBounds.Contains(pntShapeLocation))
				{
					ShapePage objPage = objPageView.Page;
					float fltSplitterHalfSize = this.GetSplitterSize(objPageView, objGraphics) / 2.0f;
					float fltCellBorderWidth = ScaleUnitUtility.Convert(CELL_BORDER_WIDTH_IN_INCHES,
						EScaleUnit.Inch, objPage.Unit, null);

					float fltStart = 0;

					for (int i = 0; i < intRowCount; ++i)
					{
						TableShapeRow objRow = this.Rows[i];

						float fltOldY1 = fltStart;
						float fltOldY2 = fltStart + objRow.Size;

						float fltNewY1 = fltOldY1;
						float fltNewY2 = fltOldY2;

						if (i == intRowCount - 1)
						{
							// Don't use bounds, because we don't have to consider
							// the transformation here!
							fltNewY2 = rcRowHeadersBounds.Bottom;
						}
						else if ((intOptions & ETableShapeHitTestOptions.Splitter) ==
							ETableShapeHitTestOptions.Splitter)
						{
							fltNewY2 += fltSplitterHalfSize;
						}

						if (pntShapeLocation.Y >= fltNewY1 &&
							pntShapeLocation.Y <= fltNewY2)
						{
							objOutRow = objRow;
							intOutRowIndex = i;

							rcOutRowBounds = new RectangleF(
								rcRowHeadersBounds.Left, fltNewY1, rcRowHeadersBounds.Width,
								fltNewY2 - fltNewY1);

							return true;
						}

						fltStart = fltOldY2;
						fltStart += fltCellBorderWidth;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The vertical twin of GetColumnBounds; it throws when row headers are hidden or there are
		/// no rows.
		/// </summary>
		protected RectangleF GetRowBounds(ShapePage objPage, RectangleF rcRowHeaderBounds,
			int intRowIndex)
		{
			if (this.RowHeadersVisible)
			{
				int intRowCount = this.Rows.Count;
				if (intRowCount > 0)
				{
					float fltCellBorderWidth = ScaleUnitUtility.Convert(CELL_BORDER_WIDTH_IN_INCHES,
						EScaleUnit.Inch, objPage.Unit, null);
					float fltStart = 0;

					for (int i = 0; i < intRowIndex; ++i)
					{
						TableShapeRow objRow = this.Rows[i];
						fltStart += objRow.Size + fltCellBorderWidth;
					}

					// Height functions - determine our height initially:
					TableShapeRow objCurrentRow = this.Rows[intRowIndex];

					float fltY1 = fltStart;
					float fltY2 = fltStart + objCurrentRow.Size;

					if (intRowIndex == intRowCount - 1)
					{
						// Don't use bounds, because we don't have to consider
						// the transformation here!
						fltY2 = rcRowHeaderBounds.Bottom;
					}

					// Create our header bounds
					return new RectangleF(rcRowHeaderBounds.Left, fltY1, rcRowHeaderBounds.Width,
						fltY2 - fltY1);
				}
			}

			throw new ArgumentException("Unable to get the Row bounds!", "intRowIndex");
		}

		/// <summary>
		/// The last row has no splitter; for other rows, a point in the final splitter height above
		/// the bottom edge of the given bounds counts as the splitter.
		/// </summary>
		private bool IsRowSplitter(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation, int intRowIndex, RectangleF rcRowBounds)
		{
			if (intRowIndex != (this.Rows.Count - 1))
			{
				float fltSplitterSize = this.GetSplitterSize(objPageView, objGraphics);
				if (pntShapeLocation.Y >= rcRowBounds.Bottom - fltSplitterSize &&
					pntShapeLocation.Y <= rcRowBounds.Bottom)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// While no drag is in progress, the cursor reflects what is under the pointer; during a
		/// drag it keeps the resize cursor wherever the pointer goes.
		/// </summary>
		public override Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
		{
			if (this.TableEditMode == ETableShapeEditMode.None)
			{
				switch (this.HitTestItems(objPageView, objGraphics, pntShapeLocation))
				{
					case ETableShapeHitTestType.ColumnSplitter:
						return Cursors.VSplit;

					case ETableShapeHitTestType.RowSplitter:
						return Cursors.HSplit;
				}
			}
			else
			{
				switch (this.TableEditMode)
				{
					case ETableShapeEditMode.ResizeColumn:
						return Cursors.VSplit;
					case ETableShapeEditMode.ResizeRow:
						return Cursors.HSplit;
				}
			}

			return base.GetCursor(objPageView, objGraphics, pntShapeLocation);
		}

		#endregion

		#region Table Grid functions

		/// <summary>
		/// Draws one line after each row and each column except the last, at the accumulated sizes,
		/// skipping lines that fall beyond the client area. Positions advance by half a splitter,
		/// which equals the cell gap used in OnLayout.
		/// </summary>
		protected void DrawGrid(ShapePage objPage, Graphics objGraphics, RectangleF rcClient)
		{
			if (this.Rows.Count > 0 && this.Columns.Count > 0)
			{
				// Pen width functions - determine our border width:
				float fltBorderWidth = ScaleUnitUtility.Convert(SPLITTER_SIZE_IN_INCHES / 4,
					EScaleUnit.Inch, objPage.Unit, null);

				using (Pen objGridPen = new Pen(Color.Black, fltBorderWidth))
				{
					float fltBorderSize = ScaleUnitUtility.Convert(SPLITTER_SIZE_IN_INCHES / 2,
						EScaleUnit.Inch, objPage.Unit, null);

					float fltTop = rcClient.Top;
					for (int i = 0; i < this.Rows.Count - 1; ++i)
					{
						TableShapeRow objRow = this.Rows[i];
						fltTop += objRow.Size;

						if (fltTop < rcClient.Bottom)
						{
							// Draw the horizontal splitter lines
							objGraphics.DrawLine(objGridPen, new PointF(0, fltTop),
								new PointF(rcClient.Width, fltTop));
						}

						fltTop += fltBorderSize;
					}

					float fltLeft = rcClient.Left;
					for (int i = 0; i < this.Columns.Count - 1; ++i)
					{
						TableShapeColumn objColumn = this.Columns[i];
						fltLeft += objColumn.Size;

						if (fltLeft < rcClient.Right)
						{
							// Draw the vertical splitter lines
							objGraphics.DrawLine(objGridPen, new PointF(fltLeft, 0),
								new PointF(fltLeft, rcClient.Height));
						}

						fltLeft += fltBorderSize;
					}
				}
			}
		}

		#endregion

		#region Table Cell Generation Functions

		/// <summary>
		/// Gets the default name format of the new row. The format string has
		/// one parameter/placeholder for the row number.
		/// </summary>
		[Browsable(false)]
		protected virtual string DefaultRowNameFormat
		{
			get
			{
				const string strRowNameFormat = "Row {0}";
				return strRowNameFormat;
			}
		}

		/// <summary>
		/// Gets the default name format of the new column. The format string has
		/// one parameter/placeholder for the column number.
		/// </summary>
		[Browsable(false)]
		protected virtual string DefaultColumnNameFormat
		{
			get
			{
				const string strColumnNameFormat = "Column {0}";
				return strColumnNameFormat;
			}
		}

		/// <summary>
		/// Adds two default columns and two default rows using the virtual name formats, so
		/// subclasses can change the default header names.
		/// </summary>
		public void CreateDefaultRowsAndColumns(ShapePage objPage)
		{
			string strRowNameFormat = DefaultRowNameFormat;
			string strColumnNameFormat = DefaultColumnNameFormat;
			this.CreateDefaultRowsAndColumnsInternal(objPage, strRowNameFormat,
				strColumnNameFormat);
		}

		/// <summary>
		/// Gives a new header its default look: text from the column or row name format with the
		/// given number, the swim-lane header colours with a gradient running across the header,
		/// and a size of 4 inches snapped to the page grid width.
		/// </summary>
		public void InitializeDefault(ShapePage objPage, TableShapeHeader objHeader, int intIndex)
		{
			bool bIsColumn = objHeader is TableShapeColumn;

			objHeader.Text = string.Format(
				bIsColumn ? DefaultColumnNameFormat : DefaultRowNameFormat, intIndex);

			objHeader.ForeColor = SwimLaneShape.DefaultHeaderForeColor;

			objHeader.Fill = SwimLaneShape.CreateDefaultHeaderBrush(
				bIsColumn ? ELinearGradientMode2D.Vertical : ELinearGradientMode2D.Horizontal);

			objHeader.Size = TransformationUtility.SnapToGridF(
				ScaleUnitUtility.Convert(4.0f, EScaleUnit.Inch, objPage.Unit, null),
				objPage.GridSize.Width, ESnapToGridMode.Round);
		}

		/// <summary>
		/// All four headers are added inside one required transaction, so the default setup is
		/// grouped as a single operation; each Add goes through the collections' Add views and so
		/// grows the cell grid through the Core methods.
		/// </summary>
		protected void CreateDefaultRowsAndColumnsInternal(ShapePage objPage, string strRowNameFormat, string strColumnNameFormat)
		{
			UIManager objUIManager = this.GetRequiredUIManager();

			using (UITransaction objTransaction = objUIManager.CreateTransaction("Add default columns and rows", EUITransactionOptions.Required))
			{
				using (IChildCollectionView objCollection = this.Columns.CreateDefaultView(EChildCollectionViewMode.Add))
				{
					for (int i = 0; i < 2; ++i)
					{
						TableShapeColumn objColumn = new TableShapeColumn();
						InitializeDefault(objPage, objColumn, i + 1);
						objUIManager.InitializeObject(objColumn);

						objCollection.Add(objColumn);
					}
				}

				using (IChildCollectionView objCollection = this.Rows.CreateDefaultView(EChildCollectionViewMode.Add))
				{
					for (int i = 0; i < 2; ++i)
					{
						TableShapeRow objRow = new TableShapeRow();
						InitializeDefault(objPage, objRow, i + 1);
						objUIManager.InitializeObject(objRow);

						objCollection.Add(objRow);
					}
				}

				objTransaction.Commit();
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the row and column collections only on an explicit dispose and only once; the
		/// base dispose runs in every case.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objRows != null)
					{
						m_objRows.Dispose();
						m_objRows = null;
					}

					if (m_objColumns != null)
					{
						m_objColumns.Dispose();
						m_objColumns = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion

		#region Geometry Member Variables

		/// <summary>
		/// The table's outline is a plain rectangle, used by OnPaint to draw the fill and border.
		/// </summary>
		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			return new RectangleGeometry2D(this, objTransform);
		}

		protected new RectangleGeometry2D Geometry
		{
			get
			{
				return base.Geometry;
			}
		}

		#endregion

		#region Visible Area Calculations

		/// <summary>
		/// Shrinks the visible area reported by the base class by the header bands, on the side
		/// given by each alignment. It returns false when the base reports nothing visible or when
		/// nothing is left after the headers are removed.
		/// </summary>
		protected override bool TryGetVisibleRelativeBounds(Graphics objGraphics, CanvasPageView objPageView,
			out RectangleF rcOutVisibleRelativeBounds)
		{
			if (!base.TryGetVisibleRelativeBounds(objGraphics, objPageView, out rcOutVisibleRelativeBounds))
			{
				return false;
			}
			CanvasDocument objDocument = objPageView.Page.Document;

			// Now we have the relative bounds, so now we reduce by our
			// header size calculation
			using (Matrix objOldTransform = objGraphics.Transform)
			{
				// Header heights are measured with an identity transform, and the saved transform
				// is put back afterwards.
				objGraphics.ResetTransform();

				RectangleF rcClient = this.ClientRectangle;
				float fltColumnHeader = GetColumnHeaderHeight(objGraphics, objPageView, rcClient.Size);
				float fltRowHeaderHeight = GetRowHeaderHeight(objGraphics, objPageView, rcClient.Size);

				// With text auto-scaling on, the measured header sizes are divided by the zoom
				// factor to bring them back to unzoomed units.
				if (objDocument.AutoScaleText)
				{
					float fltZoomFactor = objPageView.CanvasControl.ZoomFactor;
					float fltMidZoomFactor = (1 / fltZoomFactor);

					fltColumnHeader *= fltMidZoomFactor;
					fltRowHeaderHeight *= fltMidZoomFactor;
				}

				// Column Header Factor and the size of the border are calculated together
				switch (this.ColumnHeaderAlignment)
				{
					case EShapeHeaderVAlignment.None:
						break;
					case EShapeHeaderVAlignment.Top:
						rcOutVisibleRelativeBounds.Y += fltColumnHeader;
						rcOutVisibleRelativeBounds.Height -= fltColumnHeader;
						break;
					case EShapeHeaderVAlignment.Bottom:
						rcOutVisibleRelativeBounds.Height -= fltColumnHeader;
						break;
					default:
						throw new ApplicationException("Unknown column header alignment!");
				}
				switch (this.RowHeaderAlignment)
				{
					case EShapeHeaderHAlignment.None:
						break;
					case EShapeHeaderHAlignment.Left:
						// The row header thickness is measured by GetRowHeaderHeight, so this
						// subtracts that value horizontally for left or right row headers.
						rcOutVisibleRelativeBounds.X += fltRowHeaderHeight;
						rcOutVisibleRelativeBounds.Width -= fltRowHeaderHeight;
						break;
					case EShapeHeaderHAlignment.Right:
						rcOutVisibleRelativeBounds.Width -= fltRowHeaderHeight;
						break;
					default:
						throw new ApplicationException("Unknown row header alignment!");
				}
				objGraphics.Transform = objOldTransform;
			}

			if (rcOutVisibleRelativeBounds.Width <= 0 || rcOutVisibleRelativeBounds.Height <= 0)
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Table Bounds functions

		/// <summary>
		/// Places the column header band across the top or bottom of the layout rectangle, leaving
		/// room on the left for left-side row headers. Its height is capped at the layout height.
		/// The border line runs along the edge facing the cells, inset by the pen width. It throws
		/// for None, so callers only use it while column headers are visible.
		/// </summary>
		protected RectangleF GetColumnHeaderBounds(in RectangleF rcLayout, float fltRowHeaderSize, float fltColumnHeaderSize, float fltPenWidth, out PointF pntOutHeaderBorderStart, out PointF pntOutHeaderBorderEnd)
		{
			pntOutHeaderBorderStart = PointF.Empty;
			pntOutHeaderBorderEnd = PointF.Empty;

			RectangleF rcHeaderBounds = RectangleF.Empty;

			switch (this.ColumnHeaderAlignment)
			{
				case EShapeHeaderVAlignment.Top:
					if (this.RowHeaderAlignment == EShapeHeaderHAlignment.Left)
					{
						// When row headers are hidden, fltRowHeaderSize is 0 because
						// GetRowHeaderHeight returns 0, and the band spans the full width.
						rcHeaderBounds = new RectangleF(
							rcLayout.Left + fltRowHeaderSize, rcLayout.Top,
							rcLayout.Width - fltRowHeaderSize,
							Math.Min(fltColumnHeaderSize, rcLayout.Height));
					}
					else
					{
						rcHeaderBounds = new RectangleF(
							rcLayout.Left, rcLayout.Top, rcLayout.Width - fltRowHeaderSize,
							Math.Min(fltColumnHeaderSize, rcLayout.Height));
					}

					if (rcHeaderBounds.Width > 0 && rcHeaderBounds.Height > 0)
					{
						pntOutHeaderBorderStart = new PointF(
							rcHeaderBounds.Left, rcHeaderBounds.Bottom - fltPenWidth);

						pntOutHeaderBorderEnd = new PointF(
							rcHeaderBounds.Right, rcHeaderBounds.Bottom - fltPenWidth);
					}
					break;
				case EShapeHeaderVAlignment.Bottom:
					float fltHeaderHeight = Math.Min(fltColumnHeaderSize, rcLayout.Height);
					if (this.RowHeaderAlignment == EShapeHeaderHAlignment.Left)
					{
						rcHeaderBounds = new RectangleF(
							rcLayout.Left + fltRowHeaderSize, rcLayout.Bottom - fltHeaderHeight,
							rcLayout.Width - fltRowHeaderSize, fltHeaderHeight);
					}
					else
					{
						rcHeaderBounds = new RectangleF(
							rcLayout.Left, rcLayout.Bottom - fltHeaderHeight, rcLayout.Width - fltRowHeaderSize,
							fltHeaderHeight);
					}

					if (rcHeaderBounds.Width > 0 && rcHeaderBounds.Height > 0)
					{
						pntOutHeaderBorderStart = new PointF(
							rcHeaderBounds.Left, rcHeaderBounds.Top - fltPenWidth);

						pntOutHeaderBorderEnd = new PointF(
							rcHeaderBounds.Right, rcHeaderBounds.Top - fltPenWidth);
					}
					break;
				default:
					throw new ApplicationException("Unknown header alignment!");
			}

			return rcHeaderBounds;
		}

		/// <summary>
		/// Places the row header band on the left or right of the layout rectangle, below top
		/// column headers or above bottom ones. Its width is capped at the layout width. The border
		/// line runs along the edge facing the cells, and the format flags ask for vertical text.
		/// When row headers are hidden it returns an empty rectangle with no flags.
		/// </summary>
		protected RectangleF GetRowHeaderBounds(in RectangleF rcLayout, float fltRowHeaderSize, float fltColumnHeaderSize, float fltPenWidth, out PointF pntOutHeaderBorderStart, out PointF pntOutHeaderBorderEnd, out StringFormatFlags intOutFormatFlags)
		{
			pntOutHeaderBorderStart = PointF.Empty;
			pntOutHeaderBorderEnd = PointF.Empty;
			intOutFormatFlags = 0;

			RectangleF rcHeaderBounds = RectangleF.Empty;
			if (this.RowHeadersVisible)
			{
				switch (this.RowHeaderAlignment)
				{
					case EShapeHeaderHAlignment.Left:
						if (this.ColumnHeaderAlignment == EShapeHeaderVAlignment.Top)
						{
							rcHeaderBounds = new RectangleF(
								rcLayout.Left, rcLayout.Top + fltColumnHeaderSize,
								Math.Min(fltRowHeaderSize, rcLayout.Width),
								rcLayout.Height - fltColumnHeaderSize);
						}
						else
						{
							rcHeaderBounds = new RectangleF(
								rcLayout.Left, rcLayout.Top,
								Math.Min(fltRowHeaderSize, rcLayout.Width),
								rcLayout.Height - fltColumnHeaderSize);
						}

						if (rcHeaderBounds.Width > 0 && rcHeaderBounds.Height > 0)
						{
							pntOutHeaderBorderStart = new PointF(
								rcHeaderBounds.Right - fltPenWidth, rcHeaderBounds.Top);

							pntOutHeaderBorderEnd = new PointF(
								rcHeaderBounds.Right - fltPenWidth, rcHeaderBounds.Bottom);
						}

						intOutFormatFlags = StringFormatFlags.DirectionVertical;
						break;
					case EShapeHeaderHAlignment.Right:
						float fltRowHeaderHeight = Math.Min(fltRowHeaderSize, rcLayout.Width);
						if (this.ColumnHeaderAlignment == EShapeHeaderVAlignment.Top)
						{
							rcHeaderBounds = new RectangleF(
								rcLayout.Right - fltRowHeaderHeight, rcLayout.Top + fltColumnHeaderSize,
								fltRowHeaderHeight, rcLayout.Height - fltColumnHeaderSize);
						}
						else
						{
							rcHeaderBounds = new RectangleF(
								rcLayout.Right - fltRowHeaderHeight, rcLayout.Top,
								fltRowHeaderHeight, rcLayout.Height - fltColumnHeaderSize);
						}

						if (rcHeaderBounds.Width > 0 && rcHeaderBounds.Height > 0)
						{
							pntOutHeaderBorderStart = new PointF(
								rcHeaderBounds.Left - fltPenWidth, rcHeaderBounds.Top);

							pntOutHeaderBorderEnd = new PointF(
								rcHeaderBounds.Left - fltPenWidth, rcHeaderBounds.Bottom);
						}

						intOutFormatFlags = StringFormatFlags.DirectionVertical;
						break;

					default:
						throw new ApplicationException("Unknown header alignment!");
				}
			}

			return rcHeaderBounds;
		}

		#endregion

		#region Dependency interface functions
		/// <summary>
		/// Explicit interface member that forwards to the shape's own IsInside.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

		/// <summary>
		/// Explicit interface event that subscribes and unsubscribes handlers on the base class
		/// ParentAdded event.
		/// </summary>
		event ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add
			{
				base.ParentAdded += value;
			}
			remove
			{
				base.ParentAdded -= value;
			}
		}
		#endregion

		/// <summary>
		/// Paints the corner where the two header bands meet. After a white fill, the corner is
		/// split along a diagonal: the column fill gets the triangle bordering the column headers
		/// and the row fill gets the triangle bordering the row headers. The first or last row and
		/// column are chosen as the headers next to the corner. When the row fill is opaque, the
		/// column fill covers the whole corner, since the row triangle is painted over half of it.
		/// </summary>
		void PaintTopLeftCorner(Graphics objGraphics, RectangleF rcTopLeftBounds)
		{
			// First we do fill in all the area with white
			objGraphics.FillRectangle(Brushes.White, rcTopLeftBounds);

			// Second, we check the alignement to find out which cells
			// should be filled in with which color
			if (this.ColumnHeaderAlignment == EShapeHeaderVAlignment.Top)
			{
				// We need the first row - it is "row header 1"
				TableShapeRow objRow = this.Rows[0];

				if (this.RowHeaderAlignment == EShapeHeaderHAlignment.Left)
				{
					// We need the first column - it is "column header 1"
					TableShapeColumn objColumn = this.Columns[0];

					// COLUMN-Section - paint column fill (if exists)
					if (objColumn.Fill != null)
					{
						// We do have a column header brush. Now check if the
						// row header is non-transparent
						if (objRow.Fill != null && !objRow.Fill.IsSemiTransparent)
						{
							// The row header is non-transparent, so we can use
							// the standard rectangle method
							GraphicsExtension.FillRectangle(objGraphics, objColumn.Fill, ref rcTopLeftBounds);
						}
						else
						{
							// The row header is transparent, so we need to use
							// a clipping region

							PointF[] pntPath1 = new PointF[3];

							// 1) Rect.Left, Rect.Top
							pntPath1[0] = rcTopLeftBounds.GetTopLeft();
							// 2) Rect.Right, Rect.Top
							pntPath1[1] = rcTopLeftBounds.GetTopRight();
							// 3) Rect.Right, Rect.Bottom
							pntPath1[2] = rcTopLeftBounds.GetBottomRight();

							GraphicsExtension.FillPolygon(objGraphics, objColumn.Fill, pntPath1);
						}
					}

					// ROW-Section - paint row fill (if exists)
					if (objRow.Fill != null)
					{
						PointF[] pntPath2 = new PointF[3];

						// 1) Rect.Left, Rect.Top
						pntPath2[0] = rcTopLeftBounds.GetTopLeft();
						// 2) Rect.Right, Rect.Bottom
						pntPath2[1] = rcTopLeftBounds.GetBottomRight();
						// 3) Rect.Left, Rect.Bottom
						pntPath2[2] = rcTopLeftBounds.GetBottomLeft();

						GraphicsExtension.FillPolygon(objGraphics, objRow.Fill, pntPath2);
					}
				}
				else
				{
					// We need the last column - it is "column header n"
					TableShapeColumn objColumn = Columns[Columns.Count - 1];

					// COLUMN-Section - paint column fill (if exists)
					if (objColumn.Fill != null)
					{
						// We do have a column header brush. Now check if the
						// row header is non-transparent
						if (objRow.Fill != null && !objRow.Fill.IsSemiTransparent)
						{
							// The row header is non-transparent, so we can use
							// the standard rectangle method
							GraphicsExtension.FillRectangle(objGraphics, objColumn.Fill, ref rcTopLeftBounds);
						}
						else
						{
							// The row header is transparent, so we need to use
							// a clipping region

							PointF[] pntPath1 = new PointF[3];

							// 1) Rect.Left, Rect.Top
							pntPath1[0] = rcTopLeftBounds.GetTopLeft();
							// 2) Rect.Right, Rect.Top
							pntPath1[1] = rcTopLeftBounds.GetTopRight();
							// 3) Rect.Left, Rect.Bottom
							pntPath1[2] = rcTopLeftBounds.GetBottomLeft();

							GraphicsExtension.FillPolygon(objGraphics, objColumn.Fill, pntPath1);
						}
					}

					// ROW-Section - paint row fill (if exists)
					if (objRow.Fill != null)
					{
						PointF[] pntPath2 = new PointF[3];

						// 1) Rect.Right, Rect.Top
						pntPath2[0] = rcTopLeftBounds.GetTopRight();
						// 2) Rect.Right, Rect.Bottom
						pntPath2[1] = rcTopLeftBounds.GetBottomRight();
						// 3) Rect.Left, Rect.Bottom
						pntPath2[2] = rcTopLeftBounds.GetBottomLeft();

						GraphicsExtension.FillPolygon(objGraphics, objRow.Fill, pntPath2);
					}
				}
			}
			else
			{
				// We need the last row - it is "row header n"
				TableShapeRow objRow = this.Rows[this.Rows.Count - 1];

				if (this.RowHeaderAlignment == EShapeHeaderHAlignment.Left)
				{
					// We need the first column - it is "column header 1"
					TableShapeColumn objColumn = this.Columns[0];

					// COLUMN-Section - paint column fill (if exists)
					if (objColumn.Fill != null)
					{
						// We do have a column header brush. Now check if the
						// row header is non-transparent
						if (objRow.Fill != null && !objRow.Fill.IsSemiTransparent)
						{
							// The row header is non-transparent, so we can use
							// the standard rectangle method
							GraphicsExtension.FillRectangle(objGraphics, objColumn.Fill, ref rcTopLeftBounds);
						}
						else
						{
							// The row header is transparent, so we need to use
							// a clipping region

							PointF[] pntPath1 = new PointF[3];

							// 1) Rect.Right, Rect.Top
							pntPath1[0] = rcTopLeftBounds.GetTopRight();
							// 2) Rect.Right, Rect.Bottom
							pntPath1[1] = rcTopLeftBounds.GetBottomRight();
							// 3) Rect.Left, Rect.Bottom
							pntPath1[2] = rcTopLeftBounds.GetBottomLeft();

							GraphicsExtension.FillPolygon(objGraphics, objColumn.Fill, pntPath1);
						}
					}

					// ROW-Section - paint row fill (if exists)
					if (objRow.Fill != null)
					{
						PointF[] pntPath2 = new PointF[3];

						// 1) Rect.Left, Rect.Top
						pntPath2[0] = rcTopLeftBounds.GetTopLeft();
						// 2) Rect.Right, Rect.Top
						pntPath2[1] = rcTopLeftBounds.GetTopRight();
						// 3) Rect.Left, Rect.Bottom
						pntPath2[2] = rcTopLeftBounds.GetBottomLeft();

						GraphicsExtension.FillPolygon(objGraphics, objRow.Fill, pntPath2);
					}
				}
				else
				{
					// We need the last column - it is "column header n"
					TableShapeColumn objColumn = this.Columns[this.Columns.Count - 1];

					// COLUMN-Section - paint column fill (if exists)
					if (objColumn.Fill != null)
					{
						// We do have a column header brush. Now check if the
						// row header is non-transparent
						if (objRow.Fill != null && !objRow.Fill.IsSemiTransparent)
						{
							// The row header is non-transparent, so we can use
							// the standard rectangle method
							GraphicsExtension.FillRectangle(objGraphics, objColumn.Fill, ref rcTopLeftBounds);
						}
						else
						{
							// The row header is transparent, so we need to use
							// a clipping region

							PointF[] pntPath1 = new PointF[3];

							// 1) Rect.Left, Rect.Top
							pntPath1[0] = rcTopLeftBounds.GetTopLeft();
							// 2) Rect.Right, Rect.Bottom
							pntPath1[1] = rcTopLeftBounds.GetBottomRight();
							// 3) Rect.Left, Rect.Bottom
							pntPath1[2] = rcTopLeftBounds.GetBottomLeft();

							GraphicsExtension.FillPolygon(objGraphics, objColumn.Fill, pntPath1);
						}
					}

					// ROW-Section - paint row fill (if exists)
					if (objRow.Fill != null)
					{
						PointF[] pntPath2 = new PointF[3];

						// 1) Rect.Left, Rect.Top
						pntPath2[0] = rcTopLeftBounds.GetTopLeft();
						// 2) Rect.Right, Rect.Top
						pntPath2[1] = rcTopLeftBounds.GetTopRight();
						// 3) Rect.Right, Rect.Bottom
						pntPath2[2] = rcTopLeftBounds.GetBottomRight();

						GraphicsExtension.FillPolygon(objGraphics, objRow.Fill, pntPath2);
					}
				}
			}
		}

		/// <summary>
		/// Returns the thickness of the column header band as the tallest measured header text,
		/// with each header measured within its column width and the client height; it is 0 when
		/// headers are hidden or there are no columns.
		/// </summary>
		private float GetColumnHeaderHeight(Graphics objGraphics, CanvasPageView objPageView, SizeF rcClientSize)
		{
			float fltColumnHeaderSize = 0;
			if (ColumnHeadersVisible)
			{
				// First we find out which header has the maximum height
				for (int i = 0; i < Columns.Count; ++i)
				{
					TableShapeColumn objColumn = Columns[i];

					SizeF sizMeasureSize = new SizeF(objColumn.Size, rcClientSize.Height);
					using (StringFormat objStringFormat = objColumn.CreateTextFormat())
					{
						float fltMeasureHeight = objColumn.Measure(objPageView, objGraphics, true,
							objColumn.GetAlignment(), this.Border, sizMeasureSize, objStringFormat, objColumn.Text);

						if (fltMeasureHeight > fltColumnHeaderSize)
						{
							fltColumnHeaderSize = fltMeasureHeight;
						}
					}
				}
			}

			return fltColumnHeaderSize;
		}

		/// <summary>
		/// Row headers are measured with the row size along the text and the client width across
		/// it, so the largest result is the row band's thickness, as wide as the vertical text
		/// needs; it is 0 when headers are hidden or there are no rows.
		/// </summary>
		private float GetRowHeaderHeight(Graphics objGraphics, CanvasPageView objPageView, SizeF rcClientSize)
		{
			float fltRowHeaderSize = 0;
			if (RowHeadersVisible)
			{
				// First we find out which header has the maximum height
				for (int i = 0; i < Rows.Count; ++i)
				{
					TableShapeRow objRow = Rows[i];
					SizeF sizMeasureSize = new SizeF(objRow.Size, rcClientSize.Width);

					using (StringFormat objStringFormat = objRow.CreateTextFormat())
					{
						float fltMeasureHeight = objRow.Measure(objPageView, objGraphics, true,
							objRow.GetAlignment(), this.Border, sizMeasureSize, objStringFormat, objRow.Text);

						if (fltMeasureHeight > fltRowHeaderSize)
						{
							fltRowHeaderSize = fltMeasureHeight;
						}
					}
				}
			}

			return fltRowHeaderSize;
		}

		/// <summary>
		/// Paints in layers: table fill, child cells, grid lines, then column headers, row headers
		/// and the corner, then the resize guide, and finally the border. Smoothing and text hints
		/// are changed only for the grid and header steps and are restored in the finally block.
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			RectangleF rcBounds = this.NormalizedBounds;

			// Check that we have useful bounds, if not - exit silently
			if (rcBounds.Width > 0 && rcBounds.Height > 0)
			{
				Graphics objGraphics = e.Graphics;
				ShapePageView objPageView = e.PageView;
				ShapePage objPage = objPageView.Page;
				RectangleF rcVisibleRelativeVisibleBounds = RelativeNormalizedBounds;
				RectangleF rcClient = this.ClientRectangle;

				// Draw the table fill
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);

				this.Geometry.DrawFill(objGraphics, this.Fill);

				// Draw the table content
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);

				this.PaintClientArea(e);

				SmoothingMode objOldSmoothingMode = objGraphics.SmoothingMode;
				TextRenderingHint objOldTextRenderingHint = objGraphics.TextRenderingHint;

				// Smoothing is switched off so the one-pixel grid and splitter lines stay sharp,
				// while header text is anti-aliased.
				objGraphics.SmoothingMode = SmoothingMode.None;
				objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;

				try
				{
					// Draw the grid first, so it lies under the headers
					if (rcClient.Width > 0 && rcClient.Height > 0 && this.Rows.Count > 0 && this.Columns.Count > 0)
					{
						objGraphics.TranslateTransform(-rcClient.X, -rcClient.Y);
						DrawGrid(objPage, objGraphics, rcClient);
						objGraphics.TranslateTransform(rcClient.X, rcClient.Y);
					}

					if (ColumnHeadersVisible || RowHeadersVisible)
					{
						//Draw the texts on the content
						ECanvasElementLayoutOptions intOptions = objPageView.GetCanvasElementLayoutOptions();

						// Header drawing needs the layout rectangle and the old transform; the old
						// transform is disposed at the end of the using block after it has been
						// restored.
						if (objPageView.TryGetLayoutAndOldTransform(
							objGraphics, this, intOptions, out RectangleF rcLayout, out Matrix objOldTransform,
							out float fltOldTransformScaleX))
						{
							using (objOldTransform)
							{
								PointF pntHeaderBorderStart = PointF.Empty;
								PointF pntHeaderBorderEnd = PointF.Empty;

								RectangleBorder2D border = this.Border;
								float fltPenWidth = (border != null) ? border.GetPenWidth() : 0;

								CanvasControl objCC = (CanvasControl)objPageView.CanvasControl;

								// First, determine the dimensions of the table column headers
								if (Rows.Count > 0 && Columns.Count > 0)
								{
									// Stays 0 while the column headers draw and is set by
									// GetRowHeaderBounds before the row headers draw.
									StringFormatFlags intRowStringFormatFlags = 0;

									float fltColumnHeaderHeight = GetColumnHeaderHeight(objGraphics, objPageView, rcClient.Size);
									float fltRowHeaderHeight = GetRowHeaderHeight(objGraphics, objPageView, rcClient.Size);

									// First paint the column headers, determine their bounds
									RectangleF rcColumnsHeaderBounds = new RectangleF();
									if (this.ColumnHeadersVisible)
									{
										rcColumnsHeaderBounds = this.GetColumnHeaderBounds(in rcLayout,
											fltRowHeaderHeight, fltColumnHeaderHeight, fltPenWidth,
											out pntHeaderBorderStart, out pntHeaderBorderEnd);
										for (int i = 0; i < Columns.Count; ++i)
										{
											TableShapeColumn objColumn = Columns[i];
											// In row-major order, the first column-count cells
											// form row 0, so Cells[i] gives column i's horizontal
											// span; it is scaled back by the transform scale into
											// header space.
											RectangleF rcColumnBounds = Cells[i].Bounds;
											RectangleUtility.ScaleF(ref rcColumnBounds, 1 / fltOldTransformScaleX);

											RectangleF rcCellHeaderBounds = new RectangleF(
												rcColumnBounds.Left, rcColumnsHeaderBounds.Top,
												rcColumnBounds.Width, rcColumnsHeaderBounds.Height);

											// Prepare our cell header area for drawing
											if (objColumn.Fill != null && rcCellHeaderBounds.Width > 0 && rcCellHeaderBounds.Height > 0)
											{
												GraphicsExtension.FillRectangle(objGraphics, objColumn.Fill, ref rcCellHeaderBounds);
											}

											RectangleF rcRestrictedCellHeaderBounds =
												RectangleF.Intersect(rcCellHeaderBounds, rcColumnsHeaderBounds);

											// A white splitter line is drawn after every column
											// but the last, only when a border pen exists and the
											// header cell is visible.
											if (i < (Columns.Count - 1) && rcRestrictedCellHeaderBounds.Width > 0 && rcRestrictedCellHeaderBounds.Height > 0)
											{
												if (border != null)
												{
													// Draws the splitter of the current column
													using (Pen objSplitterPen = new Pen(Color.White, fltPenWidth))
													{
														objGraphics.DrawLine(objSplitterPen,
															new PointF(rcColumnBounds.Right, rcColumnsHeaderBounds.Top),
															new PointF(rcColumnBounds.Right, rcColumnsHeaderBounds.Bottom));
													}
												}
											}

											// Header text is not drawn in preview controls; fills
											// and splitters still are.
											if (!e.IsPreviewControl)
											{
												// Display the header
												string strCellHeader = objColumn.Text;
												if (!string.IsNullOrEmpty(strCellHeader))
												{
													PaddingF objColumnPadding = objColumn.Padding;
													// The text rectangle is the header cell clipped to
													// the band and deflated by the header's padding, and
													// it is skipped if nothing is left.
													RectangleUtility.DeflateF(ref rcRestrictedCellHeaderBounds, ref objColumnPadding);

													if (rcRestrictedCellHeaderBounds.Width > 0 && rcRestrictedCellHeaderBounds.Height > 0)
													{
														using (StringFormat objStringFormat = objColumn.CreateTextFormat())
														{
															objStringFormat.FormatFlags |= intRowStringFormatFlags;

															using (Brush objBrush = new SolidBrush(objColumn.ForeColor))
															{
																objPage.DrawStringInScaleUnits(objGraphics, strCellHeader,
																	objColumn.Font, objBrush, rcRestrictedCellHeaderBounds, objStringFormat);
															}
														}
													}
												}
											}
										}

										// Draw the border line of the column headers
										if (border != null)
										{
											// The border's pen is used between Enter and Leave,
											// and Leave runs even if drawing throws.
											border.Enter();

											try
											{
												Pen objPen = border.GetTopPen();
												objGraphics.DrawLine(objPen, pntHeaderBorderStart, pntHeaderBorderEnd);
											}
											finally
											{
												border.Leave();
											}
										}
									}

									RectangleF rcRowsHeaderBounds = new RectangleF();
									if (this.RowHeadersVisible)
									{
										rcRowsHeaderBounds = this.GetRowHeaderBounds(in rcLayout,
											fltRowHeaderHeight, fltColumnHeaderHeight, fltPenWidth,
											out pntHeaderBorderStart, out pntHeaderBorderEnd, out intRowStringFormatFlags);

										for (int i = 0; i < Rows.Count; ++i)
										{
											TableShapeRow objRow = Rows[i];
											// Cells[i, 0] is the first cell of row i and gives
											// that row's vertical span for its header.
											RectangleF rcRowBounds = Cells[i, 0].Bounds;
											RectangleUtility.ScaleF(ref rcRowBounds, 1 / fltOldTransformScaleX);

											RectangleF rcCellHeaderBounds = new RectangleF(
												rcRowsHeaderBounds.Left, rcRowBounds.Top,
												rcRowsHeaderBounds.Width, rcRowBounds.Height);

											// Prepare our cell header area for drawing
											if (objRow.Fill != null && rcCellHeaderBounds.Width > 0 && rcCellHeaderBounds.Height > 0)
											{
												GraphicsExtension.FillRectangle(objGraphics, objRow.Fill, ref rcCellHeaderBounds);
											}

											RectangleF rcRestrictedCellHeaderBounds =
												RectangleF.Intersect(rcCellHeaderBounds, rcRowsHeaderBounds);

											if (i < (Rows.Count - 1) && rcRestrictedCellHeaderBounds.Width > 0 && rcRestrictedCellHeaderBounds.Height > 0)
											{
												if (border != null)
												{
													// Draws the splitter of the current row
													using (Pen objSplitterPen = new Pen(Color.White, fltPenWidth))
													{
														objGraphics.DrawLine(objSplitterPen,
															new PointF(rcRowsHeaderBounds.Left, rcRowBounds.Bottom),
															new PointF(rcRowsHeaderBounds.Right, rcRowBounds.Bottom));
													}
												}
											}

											if (!e.IsPreviewControl)
											{
												// Display the header
												string strCellHeader = objRow.Text;
												if (!string.IsNullOrEmpty(strCellHeader))
												{
													PaddingF objRowPadding = objRow.Padding;
													RectangleUtility.DeflateF(ref rcRestrictedCellHeaderBounds, ref objRowPadding);

													if (rcRestrictedCellHeaderBounds.Width > 0 && rcRestrictedCellHeaderBounds.Height > 0)
													{
														using (StringFormat objStringFormat = objRow.CreateTextFormat())
														{
															objStringFormat.FormatFlags |= intRowStringFormatFlags;

															using (Brush objBrush = new SolidBrush(objRow.ForeColor))
															{
																objPage.DrawStringInScaleUnits(objGraphics, strCellHeader,
																	objRow.Font, objBrush, rcRestrictedCellHeaderBounds, objStringFormat);
															}
														}
													}
												}
											}
										}

										// Draw the border line of the row headers
										if (border != null)
										{
											border.Enter();

											try
											{
												Pen objPen = border.GetTopPen();
												objGraphics.DrawLine(objPen, pntHeaderBorderStart, pntHeaderBorderEnd);
											}
											finally
											{
												border.Leave();
											}
										}
									}

									if (this.RowHeadersVisible && this.ColumnHeadersVisible)
									{
										RectangleF rcTopLeftBounds = new RectangleF(
											rcRowsHeaderBounds.Left, rcColumnsHeaderBounds.Top,
											rcRowsHeaderBounds.Width, rcColumnsHeaderBounds.Height);

										// Painted last so the corner covers the ends of both bands
										// where they overlap.
										PaintTopLeftCorner(objGraphics, rcTopLeftBounds);
									}

								}

								// Restore the transform
								objGraphics.Transform = objOldTransform;

								//draw the guides on top
								if (TableEditMode != ETableShapeEditMode.None)
								{
									if (!e.IsPreviewControl && !e.IsPrinting)
									{
										// Get mousepoint relative to shape
										Point pntScreenPosition = Control.MousePosition;
										PointF pntPagePosition = objPageView.ScreenToPage(new GraphicsDpiProvider(objGraphics), in pntScreenPosition);
										objPage.SnapToGrid(ref pntPagePosition, ESnapToGridMode.Round);
										PointF pntLocalPosition = objPage.PageToElement(
											this, ETransformOptions.None, pntPagePosition);

										if (rcVisibleRelativeVisibleBounds.Contains(pntLocalPosition))
										{
											// Paint our feedback guide
											float fltSplitterSize = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Inch,
												CELL_BORDER_WIDTH_IN_INCHES, new GraphicsDpiProvider(objGraphics));

											switch (this.TableEditMode)
											{
												case ETableShapeEditMode.ResizeColumn:
													// Paint our column guide
													using (Brush objGuideBrush = new SolidBrush(Color.FromArgb(200, Color.Black)))
													{
														objGraphics.FillRectangle(objGuideBrush,
															new RectangleF(pntLocalPosition.X - fltSplitterSize, rcVisibleRelativeVisibleBounds.Top,
															fltSplitterSize * 2, rcVisibleRelativeVisibleBounds.Height));
													}
													break;
												case ETableShapeEditMode.ResizeRow:
													// Paint our row guide
													using (Brush objGuideBrush = new SolidBrush(Color.FromArgb(200, Color.Black)))
													{
														objGraphics.FillRectangle(objGuideBrush,
															new RectangleF(rcVisibleRelativeVisibleBounds.Left,
															pntLocalPosition.Y - fltSplitterSize, rcVisibleRelativeVisibleBounds.Width,
															fltSplitterSize * 2));
													}
													break;
											}
										}
									}
								}
							}
						}
					}
				}
				finally
				{
					objGraphics.TextRenderingHint = objOldTextRenderingHint;
					objGraphics.SmoothingMode = objOldSmoothingMode;
				}

				// Draw the border/selection feedback
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);

				// Draw the border (we must not draw the border in the resize call)
				this.Geometry.DrawBorder(objGraphics);
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
			}
		}
	}
}
