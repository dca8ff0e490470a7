using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
    public partial class TimeProgramPage : UserControl, IInitPage
    {
        /// <summary>
        /// Returns true only when AutoColumnSelection is numeric, has a value above zero, and a
        /// numeric CurrentColumn child exists. A missing or null selection value gives false. A
        /// null symbol throws.
        /// </summary>
        public static bool ShowColumnTimeProgram(ISymbol ovenSymbol)
        {
            if (ovenSymbol == null)
            {
                throw new ArgumentNullException("ovenSymbol");
            }

            if (ovenSymbol.Child("AutoColumnSelection") is INumericProperty autoColumnSelect)
            {
                if (autoColumnSelect.Value.HasValue)
                {
                    // If the selection value is greater than zero, the auto switching should be ON.
                    if (autoColumnSelect.Value > 0)
                    {
                        // Show this page: There is no valve present that would be used to handle column switching.
                        if (ovenSymbol.Child("CurrentColumn") is INumericProperty)
                        {
                            return true;
                        }
                    }

                    // Dont't show this page: There is no column present at all or the valve page displays the
                    // entries for the auto column select.
                }
            }

            return false;
        }

        /// <summary>
        /// This negates the ShowColumnTimeProgram test, so the two methods are never both true.
        /// Outside that case, any valve child is enough to show the valve program.
        /// </summary>
        public static bool ShowValveTimeProgram(ISymbol ovenSymbol)
        {
            if (ovenSymbol == null)
            {
                throw new ArgumentNullException("ovenSymbol");
            }

            if (ovenSymbol.Child("AutoColumnSelection") is INumericProperty autoColumnSelect)
            {
                if (autoColumnSelect.Value.HasValue)
                {
                    if (autoColumnSelect.Value > 0)
                    {
                        if (ovenSymbol.Child("CurrentColumn") is INumericProperty)
                        {
                            return false;
                        }
                    }
                }
            }

            // Dont't show this page: There is no multi-selector valve present at all or it is used as an
            // "extension" to the auto column compartment.

            return ovenSymbol.Children.Any(symbol => symbol.IsValve());
        }

        public TimeProgramPage()
        {
            InitializeComponent();
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            ((IPageHelpSupport)page).TopicId = (HelpTopicId)13000300;

            ISymbol plugInSymbol = page.Component.Symbol;

            List<TimeGridColumnInfo> columns = new List<TimeGridColumnInfo>();
            // Builds one grid column per valve. Valves flagged as extensions of the auto column
            // compartment are left out.
            if (ShowValveTimeProgram(plugInSymbol))
            {
                foreach (ISymbol valveSymbol in plugInSymbol.Children)
                {
                    if (valveSymbol.IsValve())
                    {
                        // Only show if this valve isn't used as "extension" to the auto column compartment.
                        if (valveSymbol.Child("UsedAsExtensionValve") is INumericProperty valveExtension)
                        {
                            // Value is nullable, so a flag that has no value also compares unequal
                            // to 0.0 and skips the valve. A valve with no numeric
                            // UsedAsExtensionValve child is always listed.
                            if (valveExtension.Value != 0.0)
                            {
                                continue;   // -> this one.
                            }
                        }

                        IProperty curValve = valveSymbol.Child("CurrentPosition") as IProperty;
                        TimeGridColumnInfo info = new TimeGridColumnInfo();
                        info.Property = curValve;
                        info.DisplayName = string.Format(Properties.Resources.ColumnTitleValve, valveSymbol.Name);
                        columns.Add(info);
                    }
                }
                // The grid is still initialized below with the empty list; only the page is
                // hidden.
                if (columns.Count == 0)
                {
                    // This can happen with a tandem configuration, the plug-in is the right one,
                    // but the page has to be hidden, because the other sub-plug-in is responsible.
                    page.Visible = false;
                }
            }
            else
            {
                // Reached when the column program applies, which gives the grid a single column.
                IProperty curColValue = plugInSymbol.Child("CurrentColumn") as IProperty;
                TimeGridColumnInfo info = new TimeGridColumnInfo();
                info.Property = curColValue;
                info.DisplayName = Properties.Resources.ColumnTitleCurrentColumn;
                columns.Add(info);
            }

            // Subscribe only after Init. UpdateButtons then sets the initial state, since no grid
            // event has been raised yet.
            m_TimeGrid.Init(page.Component, columns);
            m_TimeGrid.SelectionChanged += new EventHandler(OnGridSelectionChanged);
            m_TimeGrid.HasErrorChanged += new EventHandler(OnGridHasErrorChanged);
            UpdateButtons();
        }

        /// <summary>
        /// Remove and Insert follow the selection. Add and Sort stay disabled while the grid data
        /// is invalid.
        /// </summary>
        void UpdateButtons()
        {
            m_ButtonRemove.Enabled = m_TimeGrid.CanRemoveSelectedRows;
            m_ButtonInsert.Enabled = m_TimeGrid.CanInsertRowAtSelection;
            m_ButtonAdd.Enabled = m_TimeGrid.DataValid;
            m_ButtonSort.Enabled = m_TimeGrid.DataValid;
        }

        void OnAdd(object sender, EventArgs e)
        {
            m_TimeGrid.AddRow();
        }

        void OnInsert(object sender, EventArgs e)
        {
            m_TimeGrid.InsertRowAtSelection();
        }

        void OnRemove(object sender, EventArgs e)
        {
            m_TimeGrid.RemoveSelectedRows();
            // Button state is refreshed right after removal instead of waiting for a grid event.
            UpdateButtons();
        }

        void OnSort(object sender, EventArgs e)
        {
            m_TimeGrid.Sort();
        }

        void OnGridSelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        void OnGridHasErrorChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
    }
}
