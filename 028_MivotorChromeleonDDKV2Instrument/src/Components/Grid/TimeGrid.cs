namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Symbols.Client;
  using InstrumentMethodEditor.InternalComponents;
  using InstrumentMethodEditor.InternalComponents.Properties;
  using Syncfusion.Windows.Forms.Grid;

  /// <summary>
  /// The time grid component allows editing method properties.
  /// </summary>
  public class TimeGrid : TimeGridBase
  {
    /// <summary>
    /// Column 0 is the index column and column 1 the time column, so symbol columns start at
    /// m_FirstDataColumn; ColumnCount adds these two to the symbol count.
    /// </summary>
    private const int m_TimeColumn = 1;
    private const int m_FirstDataColumn = 2;
    /// <summary>
    /// This stays null until Init runs. Only GetDisplayName allows null; the other members need
    /// Init to have been called first.
    /// </summary>
    IList<TimeGridColumnInfoCore> m_ColumnInfoList = null;

    /// <summary>
    /// Initializes the grid
    /// </summary>
    /// <param name="parentComponent">The parent component.</param>
    /// <param name="symbols">The symbols for a column in grid</param>
    public void Init(IEditorComponent parentComponent, IEnumerable<ISymbol> symbols)
    {
      // The list is rebuilt on each Init. The first symbol that is neither a property nor a
      // command throws, and base.Init is then not reached.
      m_ColumnInfoList = new List<TimeGridColumnInfoCore>();
      foreach (ISymbol symbol in symbols)
      {
        if (symbol is IProperty || symbol is ICommand)
        {
          m_ColumnInfoList.Add(new TimeGridColumnInfoCore(symbol));
        }
        else
        {
          throw new ArgumentException(string.Format("Symbol <{0}> cannot be used in a TimeGrid!", symbol.Name), "symbols");
        }
      }

      // Each Init turns the initial time row back on, replacing any value set earlier.
      ShowInitialTimeRow = true;
      base.Init(parentComponent, null);
    }

    /// <summary>
    /// Intializes the grid
    /// </summary>
    /// <param name="parentComponent">The parent component.</param>
    /// <param name="columnInfo">The information about a column, property or step command</param>
    public void Init(IEditorComponent parentComponent, IEnumerable<TimeGridColumnInfoCore> columnInfo)
    {
      // Every entry is checked before the list is copied, so a rejected entry throws before
      // m_ColumnInfoList is replaced. The sequence is enumerated twice.
      foreach (var columnInfoEntry in columnInfo)
      {
        if (columnInfoEntry.Symbol is IProperty || columnInfoEntry.Symbol is ICommand)
        {
          continue;
        }
        else
        {
          throw new ArgumentException(string.Format("Symbol <{0}> cannot be used in a TimeGrid!", columnInfoEntry.Symbol.Name), "columnInfo");
        }
      }

      m_ColumnInfoList = new List<TimeGridColumnInfoCore>(columnInfo);

      ShowInitialTimeRow = true;
      base.Init(parentComponent, null);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the grid shows the initial time row.
    /// </summary>
    /// <value>
    /// <c>true</c> if the grid shows the initial time row; otherwise <c>false</c>.
    /// </value>
    public bool ShowInitialTimeRow { get; set; }

    /// <summary>
    /// Removes all rows that are showed
    /// </summary>
    public void RemoveAllRows()
    {
      // Without the initial time row, all rows are removed.
      int startRow = ShowInitialTimeRow ? 1 : 0; // Keep initial time row
      RemoveRows(startRow, RowCount);

      // Clear initial time row
      if (ShowInitialTimeRow)
      {
        // Index 0 is the header row, so index 1 is the initial time row. The row is kept, but its
        // property and command steps are removed so it ends up empty.
        IVirtualItem[] row = GridTable[1];
        for (int i = 0; i < m_ColumnInfoList.Count; i++)
        {
          var propertyStepItem = row[m_FirstDataColumn + i] as PropertyStepItem;
          var commandStepItem = row[m_FirstDataColumn + i] as CommandStepItem;
          if (propertyStepItem != null)
          {
            propertyStepItem.Remove();
          }
          else if (commandStepItem != null)
          {
            commandStepItem.Remove();
          }
        }
      }
    }

    protected override int TimeColumn
    {
      get { return m_TimeColumn; }
    }

    protected override int ColumnCount
    {
      // The two extra columns are the index and time columns. For example, 3 symbols give 5
      // columns.
      get { return m_ColumnInfoList.Count + 2; }
    }

    protected override void CreateGridTable()
    {
      // Create header row
      IVirtualItem[] header = new HeaderItem[ColumnCount];
      header[0] = new HeaderItem(Resources.IndexColumnCaption);
      header[m_TimeColumn] = new HeaderItem(Resources.TimeColumnCaption);
      // Column styles are set per column before any row exists. Each symbol column gets the style
      // that matches its item type.
      TimeItem.SetColumnStyle(ColStyles[m_TimeColumn]);
      for (int i = 0; i < m_ColumnInfoList.Count; i++)
      {
        ISymbol symbol = m_ColumnInfoList[i].Symbol;
        header[m_FirstDataColumn + i] = new HeaderItem(GetDisplayName(symbol));

        if (symbol is IProperty)
        {
          PropertyStepItem.SetColumnStyle(ColStyles[m_FirstDataColumn + i]);
        }
        if (symbol is ICommand)
        {
          CommandStepItem.SetColumnStyle(this, symbol as ICommand, ColStyles[m_FirstDataColumn + i]);
        }
      }

      // The header becomes GridTable[0], so data rows start at index 1.
      GridTable.Add(header);

      // Create a row for each time in method
      IEnumerable<ITimeStep> timeSteps = DataManager.EditMethod.Stages.GetAllTimeSteps();
      foreach (ITimeStep timeStep in timeSteps)
      {
        if (IsToShow(timeStep))
        {
          // Several time steps can share one time; only the first of them creates a row. Rows are
          // matched by exact minute value.
          if (FindRow(timeStep.Time.Minutes) == null)
          {
            IVirtualItem[] row = AddNewRow();
            FillRow(row, timeStep.Time.Minutes);
          }
        }
      }
    }

    /// <summary>
    /// Unlike FillRow, this creates empty items that are not tied to a time or symbol. Each cell
    /// type follows the column's symbol kind.
    /// </summary>
    protected override void FillNewRow(IVirtualItem[] row, int rowIndex)
    {
      row[m_TimeColumn] = new TimeItem(DataManager);
      for (int j = 0; j < m_ColumnInfoList.Count; j++)
      {
        if (m_ColumnInfoList[j].Symbol is IProperty)
        {
          row[m_FirstDataColumn + j] = new PropertyStepItem();
        }
        if (m_ColumnInfoList[j].Symbol is ICommand)
        {
          row[m_FirstDataColumn + j] = new CommandStepItem();
        }
      }
    }

    protected override void OnPageEnter()
    {
      base.OnPageEnter();

      // Auto-adjust column widths
      ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.IncludeHeaders | GridResizeToFitOptions.ResizeCoveredCells);

      // Auto-adjust row heights
      RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
    }

    protected override string DuplicatedRowsErrorMessage
    {
      get { return Resources.DuplicatedRowsErrorInTimeGrid; }
    }

    /// <summary>
    /// Gets a value indicating whether a row can be insert at selection.
    /// </summary>
    /// <value>
    ///   <c>true</c> if a row can be insert at selection; otherwise, <c>false</c>.
    /// </value>
    public override bool CanInsertRowAtSelection
    {
      get
      {
        bool canInsert = base.CanInsertRowAtSelection;
        if (canInsert)
        {
          // The initial time row accepts neither an inserted row at its position nor removal.
          canInsert = !HasSelectedRowInitialTime();
        }

        return canInsert;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can remove selected rows.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance can remove selected rows; otherwise, <c>false</c>.
    /// </value>
    public override bool CanRemoveSelectedRows
    {
      get
      {
        bool canRemove = base.CanRemoveSelectedRows;
        if (canRemove)
        {
          canRemove = !HasSelectedRowInitialTime();
        }

        return canRemove;
      }
    }

    protected override ISymbol GetStepSymbol(int rowIndex, int colIndex)
    {
      ISymbol symbol = null;

      // The index and time columns give a negative index and therefore no symbol. For example,
      // colIndex 4 maps to symbol entry 2.
      int symbolColumnIndex = colIndex - m_FirstDataColumn;
      if (symbolColumnIndex >= 0 && symbolColumnIndex < m_ColumnInfoList.Count)
      {
        symbol = m_ColumnInfoList[symbolColumnIndex].Symbol;
      }

      return symbol;
    }

    // @NOTE: All this function has to be updated if another editable column is added before m_FirstDataColumn
    protected override GridRangeInfo GetFirstEditableCell()
    {
      // Column m_FirstDataColumn - 1 is the time column, so editing starts at the time cell of the
      // first data row.
      return GridRangeInfo.Cell(1, m_FirstDataColumn - 1);
    }

    //---------------- Private functions ---------------------

    private void FillRow(IVirtualItem[] row, double time)
    {
      row[m_TimeColumn] = new TimeItem(DataManager, time);
      for (int j = 0; j < m_ColumnInfoList.Count; j++)
      {
        var propertySymbol = m_ColumnInfoList[j].Symbol as IProperty;
        if (propertySymbol != null)
        {
          row[m_FirstDataColumn + j] = new PropertyStepItem(DataManager, time, propertySymbol);
        }

        var commandSymbol = m_ColumnInfoList[j].Symbol as ICommand;
        if (commandSymbol != null)
        {
          row[m_FirstDataColumn + j] = new CommandStepItem(DataManager, time, commandSymbol);
        }
      }
    }

    private IVirtualItem[] FindRow(double time)
    {
      foreach (IVirtualItem[] row in GridTable)
      {
        TimeItem timeItem = row[m_TimeColumn] as TimeItem;
        // Exact double comparison; the header row has no TimeItem and is skipped.
        if (timeItem != null && time == timeItem.Time)
        {
          return row;
        }
      }

      return null;
    }

    private bool HasSelectedRowInitialTime()
    {
      bool initialTime = false;

      int selectedRowIndex = SelectedRowIndex;
      // -1 means no row is selected.
      if (selectedRowIndex != -1)
      {
        ITimeItem rowTimeItem = GetRowTimeItem(selectedRowIndex);
        if (rowTimeItem != null)
        {
          initialTime = rowTimeItem.InitialTime;
        }
      }

      return initialTime;
    }

    private bool HasSteps(ITimeStep timeStep)
    {
      foreach (var step in timeStep.SymbolSteps)
      {
        // A step counts only if it is a property or command step whose symbol is one of this
        // grid's columns. The match is by symbol reference.
        if (step is IPropertyStep || step is ICommandStep)
        {
          if (m_ColumnInfoList.FirstOrDefault(info => info.Symbol == step.Symbol) != null)
          {
            return true;
          }
        }
      }
      return false;
    }

    private bool IsToShow(ITimeStep timeStep)
    {
      if (!HasSteps(timeStep))
      {
        // In this case just depends of "Initial time row config"
        return ShowInitialTimeRow ? timeStep.Time.IsInitial : false;
      }

      return true;
    }

    private string GetDisplayName(ISymbol symbol)
    {
      if (m_ColumnInfoList == null)
      {
        return symbol.Name;
      }

      TimeGridColumnInfoCore foundInfo = m_ColumnInfoList.FirstOrDefault(info => info.Symbol == symbol);
      // Falls back to the symbol name when the symbol is not in the list or its display name is
      // null or empty.
      return foundInfo == null || String.IsNullOrEmpty(foundInfo.DisplayName) ? symbol.Name : foundInfo.DisplayName;
    }
  }

  /// <summary>
  /// Contains information about columns in the Time Grid 
  /// </summary>
  public class TimeGridColumnInfoCore
  {
    /// <summary>
    /// Gets or sets the symbol.
    /// </summary>
    /// <value>The symbol.</value>
    public ISymbol Symbol { get; set; }

    /// <summary>
    /// Gets or sets the display name
    /// </summary>
    /// <value>The display name or null if the symbol's name should be displayed.</value>
    public string DisplayName { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeGridColumnInfoCore"/> class.
    /// </summary>
    /// <param name="symbol">The symbol.</param>
    public TimeGridColumnInfoCore(ISymbol symbol)
    {
      this.Symbol = symbol;
      // A null display name means the symbol's own name is shown.
      this.DisplayName = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeGridColumnInfoCore"/> class.
    /// </summary>
    /// <param name="symbol">The symbol.</param>
    /// <param name="displayName">The display name</param>
    public TimeGridColumnInfoCore(ISymbol symbol, string displayName)
    {
      this.Symbol = symbol;
      this.DisplayName = displayName;
    }
  }
}
