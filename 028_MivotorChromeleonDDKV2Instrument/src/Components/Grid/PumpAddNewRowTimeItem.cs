/*
 * Placeholder row in a pump curve grid whose cell shows the NewRow text. Text typed into it is
 * passed, with the row index and stage, to a callback that must not be null. The string the
 * callback returns is the error message. Empty text skips the callback and returns no error.
 */
using System;
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
  // to be used with Pump curves.
  internal class PumpAddNewRowTimeItem : IVirtualItem
  {
    /// <summary>
    /// The returned string is shown as the save error; an empty string means the entry was
    /// accepted.
    /// </summary>
    public delegate string CallBackDelegate(IVirtualItem sender, string timeText, int rowIndex, IStage stage);

    public PumpAddNewRowTimeItem(IStage stage, CallBackDelegate callBack)
    {
      if (callBack == null)
      {
        throw new ArgumentNullException("callBack");
      }
      m_CallBack = callBack;
      m_Stage = stage;
    }

    #region Implementation of IVirtualItem

    public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
    {
      cellStyle.Text = Resources.NewRow;
      cellStyle.BackColor = Color.White;
    }

    public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
    {
      string newText = cellStyle.Text;

      String timeError = String.Empty;
      if ((newText != null) && (newText.Length > 0))
      {
        timeError = m_CallBack(this, cellStyle.Text, rowIndex, m_Stage);

      }
      return timeError;
    }
    #endregion

    #region private variables

    private CallBackDelegate m_CallBack;
    IStage m_Stage;
    #endregion
  }
}
