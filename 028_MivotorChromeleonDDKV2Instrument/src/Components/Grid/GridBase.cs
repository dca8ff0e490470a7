/*
 * Provides a Syncfusion grid base in which a derived class builds GridTable, a list of
 * IVirtualItem rows whose indices match grid rows and columns, header row 0 and header column 0
 * included. The grid asks each item to fill or save its own cell. Init creates a child editor
 * component and a GridDataManager and hooks the page enter, leave and validation events. FillGrid
 * only sets a flag, and the rebuild runs on the next Application.Idle. A single error item and
 * message are shared state: while an error is set, saves to other cells are ignored, moves away
 * from the error cell are cancelled, other rows are grayed and page validation fails.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
	using Mivotor.Chromeleon.DDK.V2.Symbols;
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
	using Syncfusion.Windows.Forms;
	using Syncfusion.Windows.Forms.Grid;

	public abstract class GridBase : GridControl
	{
		/// <summary>
		/// Name given to the child component created when Init receives no symbol.
		/// </summary>
		private const string m_ComponentName = "Grid";

		private string m_ErrorMessage = string.Empty;
		private IEditorComponent m_Component;
		private GridDataManager m_DataManager;
		/// <summary>
		/// The item whose last SaveCell returned a message, compared by reference in IsErrorItem;
		/// set to null by ClearError and at the start of every save.
		/// </summary>
		private IVirtualItem m_ErrorItem;
		/// <summary>
		/// Range style covering the whole table; UpdateGridColor switches its text color between
		/// the enabled and disabled colors.
		/// </summary>
		private GridRangeStyle m_TableStyle;
		/// <summary>
		/// Captured from the freshly created table style in the constructor, so re-enabling the
		/// grid restores the original text color.
		/// </summary>
		private Color m_EnabledGridColor;
		private Color m_DisabledGridColor = Color.Gray;
		/// <summary>
		/// One array per grid row, each holding ColumnCount slots; a null slot leaves that cell to
		/// the grid's defaults.
		/// </summary>
		private List<IVirtualItem[]> m_GridTable = new List<IVirtualItem[]>();
		/// <summary>
		/// Set by FillGrid and cleared by Application_Idle after the rebuild, so several FillGrid
		/// calls before the next idle tick cause only one rebuild.
		/// </summary>
		private bool m_CallDoFillGrid;
		private const int MaxIconSize = 15;
		protected const int None = -1;

		/// <summary>
		/// Number of table columns including header column 0; the grid's ColCount is set to one
		/// less.
		/// </summary>
		protected abstract int ColumnCount
		{
			get;
		}

		/// <summary>
		/// Called by DoFillGrid after GridTable has been cleared; implementations add rows through
		/// AddNewRow or InsertNewRow.
		/// </summary>
		protected abstract void CreateGridTable();

		/// <summary>
		/// Used when the grid gains focus with no current cell. A single-cell range becomes the
		/// current cell; null, empty or multi-cell ranges fall back to cell 0,0.
		/// </summary>
		protected abstract GridRangeInfo GetFirstEditableCell();

		protected GridBase()
			: base(null)
		{
			InitializeModel();

			this.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.AlphaBlend;
			this.ThemesEnabled = true;
			this.NumberedColHeaders = false;
			this.WantTabKey = false;

			this.GotFocus += this.GridBase_GotFocus;

			// This style applies to every cell; its initial text color is recorded as the enabled
			// color before UpdateGridColor may replace it.
			m_TableStyle = new GridRangeStyle { Range = GridRangeInfo.Table() };
			m_EnabledGridColor = m_TableStyle.StyleInfo.TextColor;
			this.RangeStyles.Add(m_TableStyle);
			UpdateGridColor();

			// Application.Idle is a static event, so this handler keeps the control reachable
			// until Dispose removes it.
			Application.Idle += this.Application_Idle;
		}

		protected override void Dispose(bool isDisposing)
		{
			try
			{
				if (!this.IsDisposed)
				{
					if (isDisposing)
					{
						// Detached only on explicit disposal. The IsDisposed check keeps a
						// repeated Dispose from running this again, while base.Dispose always runs
						// through the finally block.
						Application.Idle -= this.Application_Idle;
					}
				}
			}
			finally
			{
				base.Dispose(isDisposing);
			}
		}

		/// <summary>
		/// Used only as a source of the standard error icon drawn on the error cell.
		/// </summary>
		private static readonly ErrorProvider s_ErrorIcon = new ErrorProvider();
		public static Icon GetErrorIcon()
		{
			return s_ErrorIcon.Icon;
		}

		public static Icon GetWarningIcon()
		{
			return SystemIcons.Warning;
		}
		/// <summary>
		/// Performs the deferred fill: it rebuilds the table, then widens columns to fit their
		/// content and headers without shrinking any of them.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if (m_CallDoFillGrid)
			{
				DoFillGrid();
				this.ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.NoShrinkSize | GridResizeToFitOptions.IncludeHeaders);
				m_CallDoFillGrid = false;
			}
		}

		private void InitializeModel()
		{
			this.CommandStack.Enabled = false;

			double xScale = 1;
			double yScale = 1;
			// Sizes are given for 96 DPI and scaled. At 144 DPI the scale is 1.5, so the default
			// row becomes 25 pixels (17 × 1.5 = 25.5, truncated) and the default column 97.
			using (var g = this.CreateGraphics())
			{
				xScale = g.DpiX / 96;
				yScale = g.DpiY / 96;
			}

			// Set default row height
			this.Rows.DefaultSize = (int)(17 * yScale);
			// Set default column width
			this.Cols.DefaultSize = (int)(65 * xScale);

			// Estabish size of static column & row header
			this.RowHeights[0] = (int)(25 * yScale);
			// The header row is 25 and the header column 35 at 96 DPI; at 144 DPI these become 37
			// and 52 after truncation.
			this.ColWidths[0] = (int)(35 * xScale);
			this.RowHeights.ResetModified();
			this.ColWidths.ResetModified();

			this.ExcelLikeCurrentCell = false;
			this.ExcelLikeSelectionFrame = false;
			this.AllowDragSelectedCols = false;
			this.AllowDragSelectedRows = false;
			this.CommandStack.Enabled = false;
			this.FloatCellsMode = GridFloatCellsMode.None;

			this.ResetBaseStylesMap();
		}

		/// <summary>
		/// Creates the data manager from the new component's own edit method.
		/// </summary>
		protected void Init(IEditorComponent parentComponent, ISymbol symbol)
		{
			Init(parentComponent, symbol, component => new GridDataManager(component));
		}

		/// <summary>
		/// Same as the other overload, but the data manager uses the supplied method instead of the
		/// component's.
		/// </summary>
		protected void Init(IEditorComponent parentComponent, IEditMethod method, ISymbol symbol)
		{
			Init(parentComponent, symbol, component => new GridDataManager(component, method));
		}

		/// <summary>
		/// May run more than once. Handlers on the previous component are removed first so events
		/// are not delivered twice. A null parent clears both component and data manager, which
		/// makes the next fill skip table creation. Subcomponent creation and the fill request come
		/// last, once the data manager exists.
		/// </summary>
		private void Init(IEditorComponent parentComponent, ISymbol symbol, Func<IEditorComponent, GridDataManager> dataManagerCreationFunc)
		{
			if (m_Component != null)
			{
				// Unsubscribe from events
				m_Component.PageValidationEvent -= new EventHandler<PageValidationArgs>(m_Component_PageValidationEvent);
				m_Component.PageEnterEvent -= new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
				m_Component.PageLeaveEvent -= new EventHandler<PageLeaveArgs>(m_Component_PageLeaveEvent);
			}

			if (parentComponent == null)
			{
				m_Component = null;
				m_DataManager = null;
			}
			else
			{
				if (symbol == null)
				{
					// Without a symbol, the child component is created by name only.
					m_Component = parentComponent.CreateComponent(null, m_ComponentName);
				}
				else
				{
					m_Component = parentComponent.CreateComponent(symbol);
				}

				// Registered with the parent before the data manager is created from it.
				parentComponent.Children.Add(m_Component);

				m_DataManager = dataManagerCreationFunc(m_Component);

				// Subscribe to events
				m_Component.PageValidationEvent += new EventHandler<PageValidationArgs>(m_Component_PageValidationEvent);
				m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
				m_Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(m_Component_PageLeaveEvent);
			}

			// Create subcomponents if any
			OnCreateSubComponents();

			FillGrid();
		}

		/// <summary>
		/// Only schedules the rebuild; GridTable changes on the next Application.Idle, not before
		/// this call returns.
		/// </summary>
		public void FillGrid()
		{
			m_CallDoFillGrid = true;
		}

		/// <summary>
		/// Order matters here. The error is cleared first, so m_ErrorItem never refers to an item
		/// of the old table. Items are disposed while the list still holds them, and only then is
		/// the list emptied.
		/// </summary>
		private void DoFillGrid()
		{
			try
			{
				// Painting is suspended during the rebuild; the finally block resumes and
				// refreshes it even if CreateGridTable throws.
				this.SuspendInvalidate();
				ClearError();
				DisposeGridItems();
				GridTable.Clear();

				// With no data manager, the table stays empty and the grid's row and column counts
				// are left as they were. ColCount excludes header column 0: a ColumnCount of 4
				// gives ColCount 3.
				if (DataManager != null)
				{
					// Clear Grid
					this.RowCount = 0;

					// Set Grid Column Count
					this.ColCount = ColumnCount - 1;

					// Create Table Record Info
					CreateGridTable();

					// Set Grid Row Count
					SetRowCount();
				}
			}
			finally
			{
				this.ResumeInvalidate();
				this.Refresh();
			}
		}

		public GridDataManager DataManager
		{
			get { return m_DataManager; }
		}

		public List<IVirtualItem[]> GridTable
		{
			get { return m_GridTable; }
		}

		/// <summary>
		/// Depends only on the message, so an item whose SaveCell returns null or an empty string
		/// counts as saved without error.
		/// </summary>
		public bool HasError
		{
			get { return !string.IsNullOrEmpty(m_ErrorMessage); }
		}

		/// <summary>
		/// Raised by OnCellValueChanged, only after a save that leaves no error.
		/// </summary>
		public event EventHandler<GridCellValueChangedEventArgsCore> CellValueChanged;

		/// <summary>
		/// Raised whenever HasError flips in either direction, from ClearError or from
		/// OnSaveCellInfo.
		/// </summary>
		public event EventHandler<EventArgs> HasErrorChanged;

		protected IEditorComponent EditorComponent
		{
			get { return m_Component; }
		}

		/// <summary>
		/// True only between an F2 key down and the next start of editing, which reads it to place
		/// the caret at the end of the text.
		/// </summary>
		protected bool F2KeyPressed
		{
			get;
			private set;
		}

		/// <summary>
		/// Disposes every item that implements IDisposable. The list itself is left unchanged, so
		/// callers clear it afterwards, as DoFillGrid does.
		/// </summary>
		protected void DisposeGridItems()
		{
			foreach (var row in GridTable)
			{
				foreach (var item in row)
				{
					if (item is IDisposable)
					{
						(item as IDisposable).Dispose();
					}
				}
			}
		}

		protected virtual void OnCreateSubComponents()
		{
		}

		protected virtual void BeforeSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
		{
		}

		protected virtual void AfterSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
		{
		}

		/// <summary>
		/// GridTable includes header row 0, while RowCount counts only the rows after it: a table
		/// of 6 rows gives RowCount 5.
		/// </summary>
		protected void SetRowCount()
		{
			this.RowCount = GridTable.Count - 1;
		}

		private void GridBase_GotFocus(object sender, EventArgs e)
		{
			if (!this.CurrentCell.HasCurrentCell)
			{
				GridRangeInfo firstEditableCell = GetFirstEditableCell();
				if (firstEditableCell == null ||
					firstEditableCell.IsEmpty ||
					firstEditableCell.Left != firstEditableCell.Right ||
					firstEditableCell.Top != firstEditableCell.Bottom)
				{
					this.CurrentCell.MoveTo(0, 0);
				}
				else
				{
					this.CurrentCell.MoveTo(firstEditableCell);
				}
			}
		}

		/// <summary>
		/// Setting this directly changes HasError without touching the error item or raising
		/// HasErrorChanged.
		/// </summary>
		protected string ErrorMessage
		{
			get { return m_ErrorMessage; }
			set { m_ErrorMessage = value; }
		}

		protected virtual bool IsErrorItem(IVirtualItem item)
		{
			return item == m_ErrorItem;
		}

		protected virtual void OnClearError()
		{
		}

		/// <summary>
		/// HasError is captured before clearing, so HasErrorChanged is raised only when an existing
		/// error actually goes away.
		/// </summary>
		protected void ClearError()
		{
			var hasError = HasError;

			m_ErrorItem = null;
			m_ErrorMessage = string.Empty;
			OnClearError();

			if (hasError)
			{
				RaiseHasErrorChanged();
			}
		}

		/// <summary>
		/// The error item is not asked to fill its cell, so it does not overwrite that cell while
		/// its last save has failed.
		/// </summary>
		protected override void OnQueryCellInfo(GridQueryCellInfoEventArgs e)
		{
			base.OnQueryCellInfo(e);

			var item = GetVirtualItem(e.RowIndex, e.ColIndex);
			if (item != null)
			{
				if (item != m_ErrorItem)
				{
					item.QueryCell(this, e.Style, e.RowIndex, e.ColIndex);
				}

				// While an error exists, the error cell shows the message as its tip, and every
				// row below header row 0 is drawn in gray text.
				if (this.HasError)
				{
					if (IsErrorItem(item))
					{
						e.Style.CellTipText = m_ErrorMessage;
					}
					else if (e.RowIndex > 0)
					{
						e.Style.TextColor = SystemColors.GrayText;
					}
				}
			}
		}

		/// <summary>
		/// Sets the error tip on the view style as well as on the queried style.
		/// </summary>
		protected override void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
		{
			base.OnPrepareViewStyleInfo(e);

			if (this.HasError)
			{
				var item = GetVirtualItem(e.RowIndex, e.ColIndex);
				if (item != null && IsErrorItem(item))
				{
					e.Style.CellTipText = m_ErrorMessage;
				}
			}
		}

		protected virtual void OnCellValueChanged(IVirtualItem item, GridSaveCellInfoEventArgs e)
		{
			if (CellValueChanged != null)
			{
				CellValueChanged(this, new GridCellValueChangedEventArgsCore(e.ColIndex, e.RowIndex));
			}
		}

		/// <summary>
		/// Saves to other cells are refused while an error exists. Otherwise the item's SaveCell
		/// returns either a message or an empty string. A message makes the item the error item,
		/// and the refresh lets other cells re-query and turn gray. CellValueChanged fires only on
		/// success, HasErrorChanged only on a change of state. Example: a failing cell now saves
		/// cleanly, so hadError is true and HasError is false, and both events are raised.
		/// </summary>
		protected override void OnSaveCellInfo(GridSaveCellInfoEventArgs e)
		{
			base.OnSaveCellInfo(e);

			IVirtualItem item = GetVirtualItem(e.RowIndex, e.ColIndex);
			if (item != null)
			{
				var hadError = this.HasError;
				if (hadError && !IsErrorItem(item))
				{
					// It is not possible to save other cells until the error is resolved
					return;
				}

				// Cleared before the hooks run, so BeforeSaveCellInfo sees the item as not in
				// error.
				m_ErrorItem = null;
				BeforeSaveCellInfo(item, e);

				m_ErrorMessage = item.SaveCell(this, e.Style, e.RowIndex, e.ColIndex);

				if (this.HasError)
				{
					m_ErrorItem = item;
				}

				AfterSaveCellInfo(item, e);

				this.Refresh();
				if (!this.HasError)
				{
					OnCellValueChanged(item, e);
				}

				if (this.HasError != hadError)
				{
					RaiseHasErrorChanged();
				}
			}
		}

		private void RaiseHasErrorChanged()
		{
			if (HasErrorChanged != null)
			{
				HasErrorChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// ConfirmChanges runs first, so a pending edit is saved and may set the error before the
		/// move is judged. Moves to any cell other than the error cell are cancelled. For a
		/// one-step move, the code walks on past the target in the same direction and posts a move
		/// once it reaches the error cell. Example: current cell 2,1, error at 5,1, Down targets
		/// 3,1 with delta 1; the loop checks 4,1 and then 5,1, and posts MoveCurrentCell(5, 1).
		/// </summary>
		protected override void OnCurrentCellMoving(GridCurrentCellMovingEventArgs e)
		{
			base.OnCurrentCellMoving(e);

			this.CurrentCell.ConfirmChanges();
			if (this.HasError)
			{
				var item = GetVirtualItem(e.RowIndex, e.ColIndex);
				if (item == null || !IsErrorItem(item))
				{
					e.Cancel = true;

					var delta = e.RowIndex - CurrentCell.RowIndex;

					// Start with 1, since the specified item can be error item (but saved for some reason)
					// and yet it will not receive the focus
					// Delta+ColDelta need to be equal to 1 for there was no jump on the grid
					if (Math.Abs(delta) + Math.Abs(e.ColIndex - this.CurrentCell.ColIndex) == 1)
					{
						int r = e.RowIndex;
						int c = e.ColIndex;
						while (r >= 0 && c >= 0 && r < GridTable.Count && c < ColumnCount)
						{
							r += delta;
							c += e.ColIndex - this.CurrentCell.ColIndex;

							item = GetVirtualItem(r, c);
							if (IsErrorItem(item))
							{
								// Call the delegate asynchronously to give cell to take the focus
								// The OnCurrentCellMoving handler cannot move the current cell
								this.BeginInvoke(new MoveCurrentCellDelegate(MoveCurrentCell), new object[] { r, c });
								break;
							}
						}
					}
				}
			}
		}

		private delegate void MoveCurrentCellDelegate(int rowIndex, int colIndex);
		private void MoveCurrentCell(int rowIndex, int colIndex)
		{
			this.CurrentCell.MoveTo(rowIndex, colIndex, GridSetCurrentCellOptions.SetFocus | GridSetCurrentCellOptions.ScrollInView);
		}

		protected override void OnCurrentCellControlLostFocus(ControlEventArgs e)
		{
			base.OnCurrentCellControlLostFocus(e);

			// Skips the confirm when one is already in progress, so confirming does not start
			// again from within itself.
			if (!this.CurrentCell.IsInConfirmChanges)
			{
				this.CurrentCell.ConfirmChanges();
			}
		}

		protected override void OnCurrentCellStartEditing(CancelEventArgs e)
		{
			base.OnCurrentCellStartEditing(e);

			// After F2, the editor text is deselected and the caret is placed at its end; other
			// ways of starting an edit keep the default selection.
			if (!e.Cancel && F2KeyPressed)
			{
				var control = this.CurrentCell.Renderer.Control as TextBoxBase;
				if (control != null)
				{
					control.Select(control.TextLength, 0);
				}
			}

			F2KeyPressed = false;
		}

		protected override void OnPasteCellText(GridPasteCellTextEventArgs e)
		{
			// Refuses pasting into row header column 0 while row headers are shown.
			if (this.ShowRowHeaders && e.ColIndex == 0)
			{
				e.Cancel = true;
			}
			else
			{
				base.OnPasteCellText(e);
			}
		}

		/// <summary>
		/// By default, each page entry schedules a fresh fill.
		/// </summary>
		protected virtual void OnPageEnter()
		{
			FillGrid();
		}

		protected virtual void OnPageLeave()
		{
		}

		protected virtual void OnPageValidation(PageValidationArgs e)
		{
		}

		private void m_Component_PageLeaveEvent(object sender, PageLeaveArgs e)
		{
			OnPageLeave();
		}

		/// <summary>
		/// Pending edits are confirmed first, so their save result counts. The grid's own error
		/// message takes precedence over constraint errors. On failure the grid takes focus, and
		/// the derived hook runs only when nothing failed.
		/// </summary>
		private void m_Component_PageValidationEvent(object sender, PageValidationArgs e)
		{
			// Accept any pending changes
			this.ConfirmChanges();

			var error = GetError();
			if (error != null)
			{
				e.Fail(error);
				this.Focus();
			}
			else
			{
				OnPageValidation(e);
			}
		}

		private string GetError()
		{
			if (this.HasError)
			{
				return m_ErrorMessage;
			}

			return ConstraintError();
		}

		/// <summary>
		/// Returns the first failing constraint among items implementing IConstraintErrorItem, in
		/// row order and then column order, or null when none fails or the table is empty.
		/// </summary>
		private string ConstraintError()
		{
			foreach (var row in m_GridTable)
			{
				foreach (var item in row.OfType<IConstraintErrorItem>())
				{
					if ((item.ConstraintError != null) && item.ConstraintError.HasError)
					{
						return item.ConstraintError.ErrorMessage;
					}
				}
			}

			return null;
		}

		private void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
		{
			OnPageEnter();
		}

		public override void OnCurrentCellKeyDown(KeyEventArgs e)
		{
			base.OnCurrentCellKeyDown(e);

			// Escape clears the error through ResetCurrentCell, discards the edit and refreshes,
			// so the grayed cells return to normal.
			if ((e != null) && (e.KeyCode == Keys.Escape))
			{
				ResetCurrentCell();
				this.CurrentCell.CancelEdit();
				this.Refresh();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Recorded before the base handling, which may start editing and read this flag.
			F2KeyPressed = (e.KeyCode == Keys.F2);
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Tab and Shift+Tab leave the grid. Focus moves to the next or previous tab-stop control
		/// on the form, searching nested controls without wrapping. The result of SelectNextControl
		/// reports whether the key was handled.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// We not allow to process tab key by this control
			if ((keyData & Keys.KeyCode) == Keys.Tab)
			{
				// Check shift key
				bool shiftKey = ((keyData & Keys.Shift) != 0);

				// Process parent and find next control
				return (FindForm().SelectNextControl(this, !shiftKey, true, true, false));
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected virtual void OnResetCurrentCell()
		{
		}

		protected void ResetCurrentCell()
		{
			// The derived reset hook runs before the error is cleared.
			OnResetCurrentCell();
			ClearError();
		}

		/// <summary>
		/// For cells with an icon, the default drawing is replaced: the text gets a right margin
		/// the size of the icon, the cell is drawn, the margin is restored, and the icon is drawn
		/// at the right edge, left of any drop-down button. Example: bounds 20 high with
		/// DefaultRowHeight 17 give iconSize 17 (18, capped) and offset 19; a 16-wide button adds
		/// 16 for 35, so the icon sits at Right - 35, Top + 1.
		/// </summary>
		protected override void OnDrawCell(GridDrawCellEventArgs e)
		{
			var cellMaxHeight = this.DefaultRowHeight;
			var cellIcon = GetCellIcon(e.RowIndex, e.ColIndex);
			if (cellIcon != null)
			{
				e.Cancel = true;

				var rect = e.Bounds;
				var iconSize = rect.Height - 2;
				if (iconSize > cellMaxHeight)
				{
					iconSize = cellMaxHeight;
				}

				// Reserve ICON free space
				var prevHasRight = e.Style.TextMargins.HasRight;
				var prevRight = e.Style.TextMargins.Right;
				e.Style.TextMargins.Right = iconSize;

				// Draw cell
				e.Renderer.Draw(e.Graphics, rect, e.RowIndex, e.ColIndex, e.Style);

				// Restoring the previous margin keeps the temporary reservation out of the style
				// after drawing.
				if (prevHasRight)
				{
					e.Style.TextMargins.Right = prevRight;
				}
				else
				{
					e.Style.TextMargins.ResetRight();
				}

				// Draw Error provider depending on the data
				var iconOffset = iconSize + 2; // Unknown why, but it needs two pixes to the right
				if ((e.Renderer.DropDownContainer != null) &&
					e.Renderer.DropDownButton != null)
				{
					iconOffset += e.Renderer.DropDownButton.Bounds.Width;
				}
				rect = new Rectangle(rect.Right - iconOffset, rect.Top + 1, iconSize, iconSize);
				e.Graphics.DrawIcon(cellIcon, rect);
			}
			else
			{
				base.OnDrawCell(e);
			}
		}

		/// <summary>
		/// Get the icon to display in the current cell
		/// </summary>
		/// <param name="gridRowIndex">Row index of the current cell</param>
		/// <param name="gridColIndex">Col index of the current cell</param>
		/// <returns>Error icon if current cell contains error; the item's own icon if it provides one; <c>null</c> otherwise.</returns>
		private Icon GetCellIcon(int gridRowIndex, int gridColIndex)
		{
			Icon cellIcon = null;

			var item = GetVirtualItem(gridRowIndex, gridColIndex);
			if (item != null)
			{
				if (IsErrorItem(item))
				{
					cellIcon = GetErrorIcon();
				}
				else
				{
					var itemProvidedIcon = item as IIconableItem;
					if (itemProvidedIcon != null)
					{
						cellIcon = itemProvidedIcon.Icon;
					}
				}
			}
			return cellIcon;
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);

			// Check-box cells are committed as soon as the current cell reports a change, without
			// waiting for the user to leave the cell.
			if (this[CurrentCell.RowIndex, CurrentCell.ColIndex].CellModel is GridCheckBoxCellModel)
			{
				CurrentCell.ConfirmChanges();
			}
		}

		protected override void OnCurrentCellCloseDropDown(PopupClosedEventArgs e)
		{
			base.OnCurrentCellCloseDropDown(e);
			// A value chosen from a drop-down is committed when the list closes.
			CurrentCell.ConfirmChanges();
		}

		public virtual bool DataValid
		{
			// False when there is no data manager, as after Init with a null parent, or when a
			// cell save failed.
			get { return ((DataManager != null) && !HasError); }
		}

		/// <summary>
		/// Returns true when no edit is in progress. Otherwise it ends the edit, which saves the
		/// cell, returns false if that left the grid invalid, and on success gives focus back to
		/// the grid.
		/// </summary>
		protected bool TryCompleteEditing()
		{
			var result = true;
			if (CurrentCell.IsEditing)
			{
				CurrentCell.EndEdit();
				if (DataValid)
				{
					Focus();
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Appends a row of ColumnCount null slots; the grid's RowCount follows only after
		/// SetRowCount is called.
		/// </summary>
		protected IVirtualItem[] AddNewRow()
		{
			var rowItems = new IVirtualItem[ColumnCount];
			GridTable.Add(rowItems);
			return rowItems;
		}

		/// <summary>
		/// Works like AddNewRow, but inserts at rowIndex of GridTable, whose index 0 is the header
		/// row.
		/// </summary>
		protected IVirtualItem[] InsertNewRow(int rowIndex)
		{
			var rowItems = new IVirtualItem[ColumnCount];
			GridTable.Insert(rowIndex, rowItems);
			return rowItems;
		}

		/// <summary>
		/// Returns null for out-of-range indices and for empty slots, so callers need not check
		/// bounds first.
		/// </summary>
		protected IVirtualItem GetVirtualItem(int rowIndex, int colIndex)
		{
			if (CheckTableIndexes(rowIndex, colIndex))
			{
				return GridTable[rowIndex][colIndex];
			}
			return null;
		}

		protected bool CheckTableIndexes(int rowIndex, int colIndex)
		{
			if (rowIndex < 0 || rowIndex >= GridTable.Count)
			{
				return false;
			}

			// The column bound is checked against this row's own array length.
			var rowItems = GridTable[rowIndex];
			if (colIndex < 0 || colIndex >= rowItems.Length)
			{
				return false;
			}

			return true;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			UpdateGridColor();
			this.Refresh();
		}

		/// <summary>
		/// Changes the table-wide default text color, graying the grid's text while it is disabled.
		/// </summary>
		private void UpdateGridColor()
		{
			if (this.Enabled)
			{
				m_TableStyle.StyleInfo.TextColor = m_EnabledGridColor;
			}
			else
			{
				m_TableStyle.StyleInfo.TextColor = m_DisabledGridColor;
			}
		}

		protected void HandleException(Exception ex)
		{
			// Shows the exception message in an error box captioned with the application's product
			// name.
			MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	/// <summary>
	/// Carries a single validity flag, fixed at construction.
	/// </summary>
	public class GridDataValidatedEventArgsCore : EventArgs
	{
		private bool m_Valid;

		public GridDataValidatedEventArgsCore(bool valid)
		{
			m_Valid = valid;
		}

		public bool Valid
		{
			get { return m_Valid; }
		}
	}

	public class GridCellValueChangedEventArgsCore : EventArgs
	{
		/// <summary>
		/// Note the parameter order: column first, then row, as OnCellValueChanged passes them.
		/// </summary>
		public GridCellValueChangedEventArgsCore(int columnIndex, int rowIndex)
		{
			ColumnIndex = columnIndex;
			RowIndex = rowIndex;
		}

		public int ColumnIndex { get; private set; }

		public int RowIndex { get; private set; }
	}
}
