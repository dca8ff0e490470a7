/*
 * Holds the channel chosen in a grid cell with an edit-and-commit scheme: SaveCell changes only
 * the current channel, Commit makes it the committed one, and RollBack returns to the last
 * committed channel. The column style decides whether the cell shows a combo box of channels or
 * plain text.
 */
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class ChannelSelectionItem : IIdentityItem
    {
        private IChannelDescription m_CommitedChannel;
        private IChannelDescription m_CurrentChannel;

        public ChannelSelectionItem(IChannelDescription channel)
        {
            m_CommitedChannel = channel;
            m_CurrentChannel = channel;
        }

        public IChannelDescription Channel
        {
            get
            {
                return m_CurrentChannel;
            }
        }

        /// <summary>
        /// With activated channels the column becomes an autocomplete combo box over them, showing
        /// each Name; with none it is static text, and QueryCell then supplies the name instead of
        /// the object.
        /// </summary>
        public static void SetColumnStyle(GridStyleInfo column, IEnumerable<IChannelDescription> activatedChannels)
        {
            column.ShowButtons = GridShowButtons.Hide;
            if (activatedChannels.Count() > 0)
            {
                column.DropDownStyle = GridDropDownStyle.AutoComplete;
                column.CellType = GridCellTypeName.ComboBox;

                var source = new ArrayList();
                foreach (var ch in activatedChannels)
                {
                    source.Add(ch);
                }

                column.DataSource = source;
                column.CellValueType = typeof(IChannelDescription);
                column.DisplayMember = "Name";
            }
            else
            {
                column.CellType = GridCellTypeName.Static;
                column.CellValueType = typeof(string);
            }
        }

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            if (cellStyle.CellType == GridCellTypeName.Static)
            {
                cellStyle.CellValue = m_CurrentChannel.Name;
            }
            else
            {
                cellStyle.CellValue = m_CurrentChannel;
            }
        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }

            if (cellStyle == null)
            {
                throw new ArgumentNullException("cellStyle");
            }

            // Values that aren't channel descriptions leave the selection unchanged; the returned
            // string is empty in every case.
            IChannelDescription cd = cellStyle.CellValue as IChannelDescription;

            if (cd != null)
            {
                m_CurrentChannel = cd;
            }

            return string.Empty;
        }

        public int Compare(IIdentityItem item)
        {
            // Orders by symbol name; anything that isn't a ChannelSelectionItem compares as if
            // this item were greater.
            var csi = item as ChannelSelectionItem;
            if (csi != null)
            {
                return Channel.Symbol.Name.CompareTo(csi.Channel.Symbol.Name);
            }
            else
            {
                return 1;
            }
        }

        public bool RollBack()
        {
            // Discards any uncommitted choice and always reports success.
            m_CurrentChannel = m_CommitedChannel;

            return true;
        }

        public void Commit(GridDataManager data)
        {
            m_CommitedChannel = m_CurrentChannel;
        }
    }
}
