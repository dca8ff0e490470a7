/*
 * Time cell of a method grid row, holding an edited time and a committed time as numeric symbol
 * values created by GridDataManager. A missing edited time marks the read-only initial row, which
 * reports negative infinity as its time and so sorts before every other row in Compare. SaveCell
 * checks and stores typed text only in the edited value. Commit copies it to the committed value,
 * and RollBack restores the committed value or reports that the row was never committed.
 */
using System;
using System.Drawing;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
  internal class TimeItem : IIdentityItem, ITimeItem
  {
    #region Construcors
    public TimeItem ()
    {
    }

    public TimeItem (GridDataManager data, double time)
    {
      if (data == null)
      {
        throw new ArgumentNullException ("data");
      }
      // Negative infinity leaves both values null, which turns this item into the initial-time
      // row.
      if (time != Double.NegativeInfinity)
      {
        m_CommitedTime = data.CreateNumericTypeForTime (time);
        m_CurrentTime = data.CreateNumericTypeForTime (time);
      }
    }
    
    public TimeItem(GridDataManager data)
    {
      if (data == null)
      {
        throw new ArgumentNullException("data");
      }
      // Starts a row at time 0 with no committed value, so NewRow is true until Commit runs.
      m_CurrentTime = data.CreateNumericTypeForTime (0);
    }
    #endregion

    #region Public Methods
    public static void SetColumnStyle(GridStyleInfo column)
    {
      if (column == null)
      {
        throw new ArgumentNullException("column");
      }
      column.CellValueType = typeof(string);
    }
    #endregion

    #region IVirtualItem members

    public void QueryCell (GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
    {
      if (m_CurrentTime == null)
       {       
         cellStyle.Text = Resources.InitialTime;
         cellStyle.ReadOnly = true;
         cellStyle.BackColor = SystemColors.ControlLight;
       }
      else
      {
        cellStyle.Text = m_CurrentTime.BindingValue;
      }
    }

    public string SaveCell (GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
    {
      string errorMessage = string.Empty;
      // The initial-time row ignores edits and never reports an error.
      if (!this.InitialTime)
      {
        ParseResult result = m_CurrentTime.ValidateValue(cellStyle.Text);
        if (result.Success)
        {
          m_CurrentTime.BindingValue = cellStyle.Text;
        } 
        else
        {
          errorMessage = result.ErrorMessage;
        }
      }

      return errorMessage; 
    }

    #endregion

    #region IIdentityItem Members
    public int Compare (IIdentityItem item)
    {
      ITimeItem timeItem = item as ITimeItem;
      if (timeItem == null)
      {
        // Items that are not time items sort before this one.
        return 1;
      }
      if (timeItem.Time == this.Time)
      {
        return 0;
      }
      return (this.Time > timeItem.Time) ? 1 : -1;

    }
    #endregion

    #region public methods
    public void Commit(GridDataManager data)
    {
      if (!this.InitialTime)
      {
        if (m_CommitedTime == null)
        {
          // The first commit creates the committed value; later commits only copy the edited value
          // when it differs.
          m_CommitedTime = data.CreateNumericTypeForTime(m_CurrentTime.Value.Value);
        }
        else
        {
          if (m_CurrentTime.Value != m_CommitedTime.Value)
          {
            m_CommitedTime.Value = m_CurrentTime.Value;
          }
        }
      }
    }

    public bool RollBack()
    {
      bool rollBacked = true;
      if (!this.InitialTime)
      {
        if (m_CommitedTime == null)
        {
          // False tells the caller this row was never committed, so there is nothing to restore.
          rollBacked = false;
        }
        else
        {
          m_CurrentTime.Value = m_CommitedTime.Value;
        }
      }
      return rollBacked;
    }

    public bool NewRow
    {
      get
      {
         return (!this.InitialTime && (m_CommitedTime == null));
      }
    }
    #endregion

    #region ITimeItem Members

    public double Time
    {
      get 
      {
        return (m_CurrentTime == null) ? Double.NegativeInfinity : m_CurrentTime.Value.Value;
      }
    }

    public bool InitialTime
    {
      get
      {
        return (m_CurrentTime == null);
      }
    }
    #endregion
    
    #region Private Members
    private INumericSymbolValue m_CurrentTime;
    private INumericSymbolValue m_CommitedTime;
    #endregion
  }
}
