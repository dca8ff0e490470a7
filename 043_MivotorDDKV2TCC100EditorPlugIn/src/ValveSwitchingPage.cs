/*
 * Edits a timed table of MsvPosition values in a time grid, with buttons to add, insert, remove
 * and sort rows. Initialize must run before the buttons or grid are used: it stores the page, sets
 * the help topic and binds the grid to the MsvPosition property. Each button works on the grid,
 * and grid selection or error changes recompute which buttons are enabled.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.TCC100.EditorPlugIn;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    public partial class ValveSwitchingPage : UserControl, IInitPage
    {
        private IPage m_Page;

        public ValveSwitchingPage()
        {
            InitializeComponent();
        }

        #region IInitPage Members

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // m_Page is set first because MsvProperty reads the symbol through m_Page.Component.
            m_Page = page;
            (m_Page as IPageHelpSupport).TopicId = HelpTopics.TFixedFlow_6_Valveswitching_03;
            // The grid gets a single column for MsvPosition; if the symbol has no such child or it
            // is not an IProperty, the column's Property is null.
            m_TimeGridControl.Init(m_Page.Component, new[]{
                                                      new Chromeleon.DDK.V2.InstrumentMethodEditor.Components.TimeGridColumnInfo{Property = MsvProperty,
                                                      DisplayName =  Properties.Resources.ColumnHeaderMsvPosition}});
            // Sets the first button state, since no grid event has fired yet.
            UpdateButtons();
        }

        #endregion

        private IProperty MsvProperty
        {
            get { return m_Page.Component.Symbol.Child(SymbolName.MsvPosition) as IProperty; }
        }

        /// <summary>
        /// Enables or Disables the action buttons.
        /// </summary>
        private void UpdateButtons()
        {
            m_ButtonRemove.Enabled = m_TimeGridControl.CanRemoveSelectedRows;
            m_ButtonInsert.Enabled = m_TimeGridControl.CanInsertRowAtSelection;
            // Add and sort require the whole table to be valid
            m_ButtonAdd.Enabled = m_TimeGridControl.DataValid;
            // Add and Sort are both off while any row is invalid.
            m_ButtonSort.Enabled = m_TimeGridControl.DataValid;
        }

        #region EventHandler buttons

        private void m_ButtonAdd_Click(object sender, EventArgs e)
        {
            m_TimeGridControl.AddRow();
        }

        private void m_ButtonInsert_Click(object sender, EventArgs e)
        {
            m_TimeGridControl.InsertRowAtSelection();
        }

        private void m_ButtonRemove_Click(object sender, EventArgs e)
        {
            m_TimeGridControl.RemoveSelectedRows();
            // Only Remove recomputes the buttons itself; the other buttons wait for the grid's
            // selection or error events.
            UpdateButtons();
        }

        private void m_ButtonSort_Click(object sender, EventArgs e)
        {
            m_TimeGridControl.Sort();
        }

        #endregion

        #region EventHandler M_TimeGridControl

        private void m_TimeGridControl_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Wired to the grid's HasErrorChanged event, so Add and Sort follow the table's validity.
        /// </summary>
        private void m_TimeGridControl_GridDataValidated(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        #endregion
    }
}
