using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
    /// <summary>
    /// Public wrapper of the ramp grid: the GC ramp component places it on its form and forwards
    /// the insert and delete buttons to it. The grid's error icon is shown beside this control.
    /// </summary>
    public class GcRampGridControl : UserControl
    {
        private readonly GcRampGrid m_Grid;

        public GcRampGridControl()
        {
            m_Grid = new GcRampGrid { Dock = DockStyle.Fill, Name = "m_Grid" };
            m_Grid.CanDeleteRowsChanged += (s, e) => CanDeleteRowsChanged?.Invoke(this, e);
            m_Grid.CanInsertRowChanged += (s, e) => CanInsertRowChanged?.Invoke(this, e);
            Controls.Add(m_Grid);
        }

        public event EventHandler<EventArgs> CanDeleteRowsChanged;
        public event EventHandler<EventArgs> CanInsertRowChanged;

        public bool CanInsertRow => m_Grid.CanInsertRow;
        public bool CanDeleteRows => m_Grid.CanDeleteRows;

        public void Initialize(IEditorComponent parentComponent, INumericProperty property, ISymbol symbolWithRampAttributes) =>
            m_Grid.Initialize(parentComponent, property, symbolWithRampAttributes);

        public void Initialize(IEditorComponent parentComponent, INumericProperty property, ISymbol symbolWithRampAttributes, List<string> columnHeaders) =>
            m_Grid.Initialize(parentComponent, property, symbolWithRampAttributes, columnHeaders);

        public void InsertRow() => m_Grid.InsertRow();
        public void DeleteRows() => m_Grid.DeleteRows();
        public void DeleteItems() => m_Grid.DeleteItems();
        public void AllowModificationOfScript() => m_Grid.AllowModificationOfScript();

        public bool NeedToDisplayGrid(IEnumerable<IPropertyStep> propertySteps, ISymbol symbolWithRampAttributes) =>
            m_Grid.NeedToDisplayGrid(propertySteps, symbolWithRampAttributes);
    }
}
