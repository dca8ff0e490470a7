/*
 * A WinForms control that edits a command step's parameters in a virtual grid above a read-only
 * help pane. The grid stores no rows; it asks for each cell through QueryCellInfo, which maps the
 * row to a parameter (row 1 is parameter 0) and shows its name and binding value. Edits flow back
 * through SaveCellInfo, which parses the text into that parameter's value expression. Validating
 * the current cell stores an error message that drawing, tooltips and IsValid read alongside each
 * expression's own validity, and ParameterValidated is raised after saves, failed validations and
 * finished edits. The grid is built only in OnLoad outside design mode, so Parameters and
 * ShowColumnHeaders may be set earlier and are applied then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
	public class CommandStepPropertyGrid : UserControl
	{
		/// <summary>
		/// Null until Parameters is set; every row lookup goes through GetParameter, which treats
		/// null as having no parameters.
		/// </summary>
		private ICommandStepParameterCollection m_Parameters;

		/// <summary>
		/// Shared by every instance and built on the first call to RangeFormat.
		/// </summary>
		private static NumericFormatInfo s_RangeFormat;

		/// <summary>
		/// Row 0 holds the captions, so grid row r shows parameter r - 1.
		/// </summary>
		private const int HeaderRow = 0;

		private const int FirstParameterRowIndex = 1;

		/// <summary>
		/// Column 0 gets zero width in InitGrid, leaving only the Name and Value columns visible.
		/// </summary>
		private const int NumberColumn = 0;

		private const int NameColumn = 1;

		private const int ValueColumn = 2;

		/// <summary>
		/// Indexed by column; only the Name and Value slots are filled, and the Number slot stays
		/// null.
		/// </summary>
		private readonly string[] m_HeaderTexts = new string[3];

		/// <summary>
		/// Non-empty means the current value cell failed its last validation. HasCurrentCellError
		/// compares against String.Empty, so a null message would also count as an error.
		/// </summary>
		private string m_CurrentCellErrorMessage = String.Empty;

		/// <summary>
		/// Icon taken from a new ErrorProvider so the drawn error mark matches the standard one.
		/// </summary>
		private readonly Icon m_ErrorIcon = new ErrorProvider().Icon;

		/// <summary>
		/// Kept here because the grid may not exist yet when this is set; InitGrid copies it
		/// across.
		/// </summary>
		private bool m_ShowColumnHeaders;

		private System.ComponentModel.IContainer components = null;

		private CommandParameterGrid m_Grid;

		private SplitContainer m_SplitContainer;

		private TextBox m_Title;

		private RichTextBox m_HelpText;

		public CommandStepPropertyGrid()
		{
			this.InitializeComponent();

			m_HeaderTexts[NameColumn] = Properties.Resources.ParameterNameColumnCaption;
			m_HeaderTexts[ValueColumn] = Properties.Resources.ParameterValueColumnCaption;
		}

		/// <summary>
		/// Determines whether to show column headers or not
		/// </summary>
		public bool ShowColumnHeaders
		{
			get { return m_ShowColumnHeaders; }
			set
			{
				m_ShowColumnHeaders = value;
				if(m_Grid != null)
				{
					m_Grid.ShowColumnHeaders = value;
				}
			}
		}
		#region ParameterValidated event

		/// <summary>
		/// Called when user changes any value in the Command Step's property grid
		/// </summary>
		public event System.EventHandler<ParameterValidatedEventArgs> ParameterValidated;

		#endregion

		#region Parameters property

		/// <summary>
		/// The command step parameters being edited.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICommandStepParameterCollection Parameters
		{
			get
			{
				return m_Parameters;
			}
			// Clears the help pane, title and any pending cell error so nothing from the previous
			// step is left over, then resizes the grid to the new count.
			set
			{
				m_HelpText.Text = String.Empty;
				m_Title.Text = String.Empty;
				m_CurrentCellErrorMessage = String.Empty;

				m_Parameters = value;
				UpdateRowCount();
			}
		}

		#endregion

		/// <summary>
		/// False while the current cell has an unresolved error; otherwise every parameter's
		/// expression must be valid. A null or empty collection counts as valid.
		/// </summary>
		public bool IsValid()
		{
			if(HasCurrentCellError)
			{
				return false;
			}

			if(m_Parameters != null)
			{
				return m_Parameters.All((param) => { return param.ValueExpression.IsValid; });
			}

			return true;
		}

		/// <summary>
		/// The grid is created at load time rather than in the constructor and is never created in
		/// the designer.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if(!DesignModeHelper.IsDesignMode(this))
			{
				InitGrid();
			}

			base.OnLoad(e);
		}

		private void InitGrid()
		{
			m_Grid = new CommandParameterGrid();
			this.SuspendLayout();
			// 
			// m_Grid
			// 
			m_Grid.TabIndex = 0;
			m_Grid.ThemesEnabled = true;
			m_Grid.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
			m_Grid.NumberedColHeaders = false;
			m_Grid.NumberedRowHeaders = false;
			m_Grid.ResizeColsBehavior = Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.ResizeAll | Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.CellSpanResizing;
			m_Grid.ColCount = 2;
			m_Grid.DefaultColWidth = 80;
			m_Grid.Dock = DockStyle.Fill;
			m_Grid.Location = new System.Drawing.Point(1, 1);
			m_Grid.Size = new Size(302, 208);
			m_Grid.ColWidthEntries.AddRange(new Syncfusion.Windows.Forms.Grid.GridColWidth[] {
					new Syncfusion.Windows.Forms.Grid.GridColWidth(0, 0),
				});
			this.m_Grid.SaveCellInfo += new Syncfusion.Windows.Forms.Grid.GridSaveCellInfoEventHandler(Grid_SaveCellInfo);
			this.m_Grid.CurrentCellMoved += new Syncfusion.Windows.Forms.Grid.GridCurrentCellMovedEventHandler(Grid_CurrentCellMoved);

			this.m_Grid.CurrentCellCloseDropDown += new Syncfusion.Windows.Forms.PopupClosedEventHandler(Grid_CurrentCellCloseDropDown);
			this.m_Grid.QueryCellInfo += new Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventHandler(this.Grid_QueryCellInfo);
			this.m_Grid.CurrentCellValidated += new System.EventHandler(this.Grid_CurrentCellValidated);
			this.m_Grid.CurrentCellEditingComplete += new System.EventHandler(this.Grid_CurrentCellEditingComplete);
			this.m_Grid.ActivateToolTip += new Syncfusion.Windows.Forms.Grid.GridActivateToolTipEventHandler(this.Grid_ActivateToolTip);
			this.m_Grid.DrawCell += new Syncfusion.Windows.Forms.Grid.GridDrawCellEventHandler(this.Grid_DrawCell);
			this.m_SplitContainer.Panel1.Controls.Add(m_Grid);
			// Evaluated on each call, so later changes to Parameters are seen without rebinding.
			m_Grid.HasParameters = () => { return m_Parameters != null && m_Parameters.Count > 0; };
			m_Grid.WantTabKey = false;
			// Names are read-only; values are edited as strings with autocomplete, and buttons are
			// always shown.
			m_Grid.ColStyles[NameColumn].Enabled = false;
			m_Grid.ColStyles[ValueColumn].CellValueType = typeof(string);
			m_Grid.ColStyles[ValueColumn].ShowButtons = Syncfusion.Windows.Forms.Grid.GridShowButtons.Always;
			m_Grid.ColStyles[ValueColumn].DropDownStyle = Syncfusion.Windows.Forms.Grid.GridDropDownStyle.Autocomplete;

			// Populate header texts after construction of column styles ensures proper initialization.
			if(m_Grid.RowCount > 0)
			{
				// Runs only when the grid already has rows, because it writes into header row 0.
				for(int i = NameColumn; i <= ValueColumn; i++)
				{
					m_Grid[HeaderRow, i].CellValue = m_HeaderTexts[i];
				}
			}

			// To hide row headers and column headers
			m_Grid.ShowRowHeaders = false;
			m_Grid.ShowColumnHeaders = this.ShowColumnHeaders;
			this.ResumeLayout(false);
			this.PerformLayout();

			m_Grid.LostFocus += new EventHandler(m_Grid_LostFocus);
			m_Grid.GotFocus += new EventHandler(m_Grid_GotFocus);

			// Ensure empty space is whitespace in all platforms
			new Mivotor.Common.GridExtensions.Syncfusion.VirtualGridLastColumnAutosizer(m_Grid);
			// Applies any Parameters set before the grid existed.
			this.UpdateRowCount();

			// Display all rows if possible.
			int height = m_Grid.RowHeights.GetTotal(0, m_Grid.RowCount) + m_Grid.DefaultRowHeight;
			// Example: rows totalling 60 plus a default row of 20 give 80; in a 300-pixel control
			// that is raised to 150. The splitter moves only if the height lies between
			// Panel1MinSize and the container height minus Panel2MinSize.
			if(height < this.Height / 2)
			{
				height = this.Height / 2;
			}
			if(height > m_SplitContainer.Panel1MinSize
				&& height < m_SplitContainer.Height - m_SplitContainer.Panel2MinSize)
			{
				m_SplitContainer.SplitterDistance = height;
			}
		}

		private void UpdateRowCount()
		{
			if(m_Grid != null)
			{
				if(m_Parameters != null)
				{
					// With the header in row 0, this count covers rows 1 through Count.
					m_Grid.RowCount = m_Parameters.Count;
				}
				else
				{
					m_Grid.RowCount = 0;
				}

				this.m_Grid.Refresh();
				// The name column is refitted whenever the parameter set changes.
				m_Grid.ColWidths.ResizeToFit(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Col(NameColumn));
			}
		}

		private void m_Grid_LostFocus(object sender, EventArgs e)
		{
			// Commits any pending edit when focus leaves the grid.
			m_Grid.ConfirmChanges();
		}

		private void m_Grid_GotFocus(object sender, EventArgs e)
		{
			if(m_Parameters != null)
			{
				if(m_Parameters.Count > 0)
				{
					if(!m_Grid.CurrentCell.HasCurrentCell)
					{
						// Entering the grid without a current cell puts the caret on the first
						// parameter's value cell, row 1.
						m_Grid.CurrentCell.MoveTo(RowIndexFromParameterIndex(0), ValueColumn);
					}
				}
			}
		}

		private void Grid_QueryCellInfo(Object sender, Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventArgs e)
		{
			// Null for the header row and for rows past the end, which then keep their default
			// content.
			ICommandStepParameter param = GetParameter(e.RowIndex);
			if(param != null)
			{
				if(e.ColIndex == NameColumn)
				{
					e.Style.Text = param.Symbol.Name;
				}
				else if(e.ColIndex == ValueColumn)
				{
					e.Style.Text = param.SymbolValue.BindingValue;
					// A non-empty choice list turns the cell into a combo box fed by those
					// choices; otherwise it is a plain text box.
					string[] choices = param.Symbol.GetChoiceList();
					if(choices != null && choices.Length > 0)
					{
						e.Style.CellType = Syncfusion.Windows.Forms.Grid.GridCellTypeName.ComboBox;
						e.Style.DataSource = choices;
					}
					else
					{
						e.Style.CellType = Syncfusion.Windows.Forms.Grid.GridCellTypeName.TextBox;
					}

				}
			}
		}

		// Called when a cell is edited.
		private void Grid_SaveCellInfo(object sender, Syncfusion.Windows.Forms.Grid.GridSaveCellInfoEventArgs e)
		{
			if(e.ColIndex == ValueColumn)
			{
				ICommandStepParameter param = GetParameter(e.RowIndex);
				if(param != null)
				{
					// The parse result is not checked here; validity is kept on the expression and
					// read later by IsValid, HasParameterError and the tooltip.
					param.ValueExpression.Parse(e.Style.Text, ExpressionParseOptions.Default);
					if(ParameterValidated != null)
					{
						ParameterValidated(this, new ParameterValidatedEventArgs());
					}
				}
			}
		}

		private void Grid_DrawCell(object sender, Syncfusion.Windows.Forms.Grid.GridDrawCellEventArgs e)
		{
			int defaultRowHeight = m_Grid.DefaultRowHeight;

			// Only value cells in error are painted by hand; every other cell uses the default
			// painting.
			if(e.ColIndex == ValueColumn
				&& HasValueCellError(e.RowIndex))
			{
				// Cancel the default painting of the cell.
				e.Cancel = true;

				Rectangle bounds = e.Bounds;

				// Draw the cell and its style with error icon
				// Clip cell to allow space for error icon
				int errorIconSize = bounds.Height - 2;
				if(errorIconSize > defaultRowHeight)
				{
					errorIconSize = defaultRowHeight;
				}

				// The right margin is widened only while drawing, then restored or reset so the
				// style is left as it was.
				bool wasResetRight = e.Style.TextMargins.HasRight;
				int oldRightMargin = e.Style.TextMargins.Right;
				e.Style.TextMargins.Right = errorIconSize;
				e.Renderer.Draw(e.Graphics, bounds, e.RowIndex, e.ColIndex, e.Style);
				if(wasResetRight)
				{
					e.Style.TextMargins.Right = oldRightMargin;
				}
				else
				{
					e.Style.TextMargins.ResetRight();
				}

				// Use DropDownContainer instead of ShowButtons because FTree's value column is not a dropdown.
				int iconRightOffset = errorIconSize + 2;
				if(e.Renderer.DropDownContainer != null
					&& e.Renderer.DropDownButton != null)
				{
					iconRightOffset += e.Renderer.DropDownButton.Bounds.Width;
				}

				// Render icon
				bounds = new Rectangle(bounds.Right - iconRightOffset, bounds.Top + 1, errorIconSize, errorIconSize);
				e.Graphics.DrawIcon(m_ErrorIcon, bounds);
			}
		}

		private void Grid_CurrentCellMoved(object sender, Syncfusion.Windows.Forms.Grid.GridCurrentCellMovedEventArgs e)
		{
			// The pane is cleared on every move and refilled only for value cells with a
			// parameter.
			m_HelpText.Text = String.Empty;
			m_Title.Text = String.Empty;
			if(m_Grid.CurrentCell.ColIndex == ValueColumn)
			{
				ICommandStepParameter param = GetParameter(m_Grid.CurrentCell.RowIndex);
				if(param != null)
				{
					string text = param.Symbol.HelpText;
					Symbols.Client.INumericParameter numeric = param.Symbol as Symbols.Client.INumericParameter;
					if(numeric != null)
					{
						Symbols.Client.ITypeNumeric type = numeric.DataType;
						if(type != null)
						{
							string rangeText = type.FormatRange(RangeFormat());
							if(rangeText != null && rangeText.Length > 0)
							{
								// The range text, formatted with the shared format, goes on its
								// own line above the help text.
								text = rangeText + "\n" + text;
							}
						}
					}
					m_HelpText.Text = text;
					m_Title.Text = param.Symbol.Name;
				}
			}
		}

		private void Grid_CurrentCellValidated(object sender, EventArgs e)
		{
			if(m_Grid.CurrentCell.ColIndex == ValueColumn)
			{
				ICommandStepParameter param = GetParameter(m_Grid.CurrentCell.RowIndex);
				if(param != null)
				{
					// Checks the text as typed in the editor, not the committed value.
					ParseResult result = param.SymbolValue.ValidateValue(m_Grid.CurrentCell.Renderer.ControlText);
					m_Grid.CurrentCell.IsValid = result.Success;
					// This message drives HasCurrentCellError, and so IsValid, the error icon and
					// the tooltip, until the edit completes or Parameters is replaced.
					m_CurrentCellErrorMessage = result.ErrorMessage;

					if(result.Failed)
					{
						// Focus on grid to trigger ErrorProvider if cell was invalidated.
						m_Grid.Focus();

						// Raised here only on failure; successful changes are reported by
						// SaveCellInfo and EditingComplete.
						if(ParameterValidated != null)
						{
							ParameterValidated(this, new ParameterValidatedEventArgs());
						}
					}

					m_Grid.CurrentCell.Refresh();
				}
			}
		}

		private void Grid_CurrentCellCloseDropDown(object sender, Syncfusion.Windows.Forms.PopupClosedEventArgs e)
		{
			m_Grid.CurrentCell.ConfirmChanges();
		}

		private void Grid_CurrentCellEditingComplete(object sender, EventArgs e)
		{
			// Once an edit finishes, the pending message is dropped and any remaining error comes
			// from the parameter's expression.
			m_CurrentCellErrorMessage = String.Empty;
			if(ParameterValidated != null)
			{
				ParameterValidated(this, new ParameterValidatedEventArgs());
			}
		}

		private void Grid_ActivateToolTip(object sender, Syncfusion.Windows.Forms.Grid.GridActivateToolTipEventArgs e)
		{
			if(e.ColIndex == ValueColumn)
			{
				e.Style.CellTipText = GetValueCellTipText(e.RowIndex);
			}
		}

		private bool HasValueCellEditingError(int rowIndex)
		{
			// An editing error applies only to the value cell currently being edited.
			return m_Grid.CurrentCell.HasCurrentCell
				&& HasCurrentCellError
				&& m_Grid.CurrentCell.RowIndex == rowIndex
				&& m_Grid.CurrentCell.ColIndex == ValueColumn;
		}

		private bool HasCurrentCellError
		{
			get { return m_CurrentCellErrorMessage != String.Empty; }
		}

		private bool HasParameterError(int rowIndex)
		{
			ICommandStepParameter param = GetParameter(rowIndex);
			return param != null && !param.ValueExpression.IsValid;
		}

		private bool HasValueCellError(int rowIndex)
		{
			// The editing error is checked first, before the stored expression error.
			if(HasValueCellEditingError(rowIndex))
			{
				return true;
			}

			return HasParameterError(rowIndex);
		}

		private string GetValueCellTipText(int rowIndex)
		{
			// Tooltip order: the editing message, then the expression error, then the help text;
			// rows without a parameter get an empty tip.
			if(HasValueCellEditingError(rowIndex))
			{
				return m_CurrentCellErrorMessage;
			}

			ICommandStepParameter param = GetParameter(rowIndex);
			if(param != null)
			{
				if(param.ValueExpression.IsValid)
				{
					return param.Symbol.HelpText;
				}
				else
				{
					return param.ValueExpression.ErrorMessage;
				}
			}

			return String.Empty;
		}

		private int RowIndexFromParameterIndex(int parameterIndex)
		{
			return FirstParameterRowIndex + parameterIndex;
		}

		private int ParameterIndexFromRowIndex(int rowIndex)
		{
			return rowIndex - FirstParameterRowIndex;
		}

		private ICommandStepParameter GetParameter(int rowIndex)
		{
			// Header row 0 gives index -1 and is rejected along with rows past the end.
			int index = ParameterIndexFromRowIndex(rowIndex);
			if(m_Parameters != null
				&& index >= 0
				&& index < m_Parameters.Count)
			{
				return m_Parameters[index];
			}

			return null;
		}
		/// <summary>
		/// The default range format.
		/// </summary>
		private static Symbols.NumericFormatInfo RangeFormat()
		{
			// Built once and shared, so any change to its flags affects every grid.
			if(CommandStepPropertyGrid.s_RangeFormat == null)
			{
				CommandStepPropertyGrid.s_RangeFormat = new NumericFormatInfo(false);

				CommandStepPropertyGrid.s_RangeFormat.UseNames = true;
				CommandStepPropertyGrid.s_RangeFormat.UseUnits = true;
				CommandStepPropertyGrid.s_RangeFormat.LimitDigits = true;
			}
			return CommandStepPropertyGrid.s_RangeFormat;
		}
		/// <summary>
		/// Component designer code
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandStepPropertyGrid));
			this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
			this.m_HelpText = new System.Windows.Forms.RichTextBox();
			this.m_Title = new System.Windows.Forms.TextBox();
			this.m_SplitContainer.Panel1.SuspendLayout();
			this.m_SplitContainer.Panel2.SuspendLayout();
			this.m_SplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_SplitContainer
			// 
			this.m_SplitContainer.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.m_SplitContainer, "m_SplitContainer");
			this.m_SplitContainer.Name = "m_SplitContainer";
			// 
			// m_SplitContainer.Panel1
			// 
			this.m_SplitContainer.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this.m_SplitContainer.Panel1, "m_SplitContainer.Panel1");
			// 
			// m_SplitContainer.Panel2
			// 
			this.m_SplitContainer.Panel2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_SplitContainer.Panel2.Controls.Add(this.m_HelpText);
			this.m_SplitContainer.Panel2.Controls.Add(this.m_Title);
			resources.ApplyResources(this.m_SplitContainer.Panel2, "m_SplitContainer.Panel2");
			// 
			// m_HelpText
			// 
			resources.ApplyResources(this.m_HelpText, "m_HelpText");
			this.m_HelpText.BackColor = System.Drawing.SystemColors.Control;
			this.m_HelpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_HelpText.Name = "m_HelpText";
			this.m_HelpText.ReadOnly = true;
			this.m_HelpText.TabStop = false;
			// 
			// m_Title
			// 
			this.m_Title.BackColor = System.Drawing.SystemColors.Control;
			this.m_Title.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_Title.CausesValidation = false;
			resources.ApplyResources(this.m_Title, "m_Title");
			this.m_Title.Name = "m_Title";
			this.m_Title.ReadOnly = true;
			this.m_Title.TabStop = false;
			// 
			// CommandStepPropertyGrid
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_SplitContainer);
			this.Name = "CommandStepPropertyGrid";
			this.m_SplitContainer.Panel1.ResumeLayout(false);
			this.m_SplitContainer.Panel2.ResumeLayout(false);
			this.m_SplitContainer.Panel2.PerformLayout();
			this.m_SplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}


	/// <summary>
	/// Carries no data; handlers read Parameters or call IsValid to learn the state.
	/// </summary>
	public class ParameterValidatedEventArgs : EventArgs
	{
	}
}
