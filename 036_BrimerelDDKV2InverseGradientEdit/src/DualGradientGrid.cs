/*
 * Wraps a pump gradient grid with row insert and delete buttons, a button run by an
 * EqStageController, and an error marker tied to a shared IInverseGradient model. Init wires it
 * all together: the grid's capability events keep the buttons' Enabled state current, "Error"
 * changes on the model refresh the marker, and EqStage changes and page entry redraw the grid.
 * Init must run before OnActivatePane, because the controller and the model are assigned only
 * there.
 */
namespace Brimerel.DDK.V2.InverseGradient.EditorPlugIn
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;

    public partial class DualGradientGrid : UserControl
    {
        public DualGradientGrid()
            : base()
        {
            this.InitializeComponent();
        }

        public void Init(IEditorComponent parentComponent, IInverseGradient model, IPumpDescription pumpDescription, bool createDefaultGradient)
        {
            this.m_EditMethod = parentComponent.EditMethod;

            // The controller is given the EqStage button, which has no click handler of its own in
            // this control, and reports back through EqStageChanged.
            this.m_EqStageController = new EqStageController(parentComponent, this.m_ButtonAddRemoveEqStage);
            this.m_EqStageController.EqStageChanged += this.OnEqStageChanged;

            this.m_PumpGrid.Init(parentComponent, pumpDescription);
            this.m_PumpGrid.CanDeleteRowsChanged += this.OnGridControlCanDeleteRowsChanged;
            this.m_PumpGrid.CanInsertRowChanged += this.OnGridControlCanInsertRowChanged;
            // The caller chooses this value: the page passes true for the analytical grid and
            // false for the inverse-gradient grid.
            this.m_PumpGrid.CreateDefaultGradient = createDefaultGradient;

            this.m_Model = model;
            ((INotifyPropertyChanged)this.m_Model).PropertyChanged += this.OnModelPropertyChanged;
            parentComponent.PageEnterEvent += this.OnComponentPageEnter;

            // Both refreshes run after wiring, so the buttons and the error marker match the grid
            // and model as they are before any change event fires.
            this.UpdateButtons();
            this.UpdateErrorProvider();
        }

        public bool IsReadOnly
        {
            get
            {
                return this.m_IsReadOnly;
            }

            set
            {
                // Children are touched only on a real change. The sole direct child is the table
                // layout, so disabling it disables the grid and all three buttons together.
                if (value != this.m_IsReadOnly)
                {
                    this.m_IsReadOnly = value;
                    foreach (Control control in this.Controls)
                    {
                        control.Enabled = !this.m_IsReadOnly;
                    }
                }
            }
        }

        public void OnActivatePane()
        {
            // Called by the page when this grid's side becomes the selected one, so that the
            // EqStage button and the grid rows reflect the current method.
            this.m_EqStageController.Update();
            this.m_PumpGrid.UpdateGrid();
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The marker shows only the model's error text, so other property changes are ignored.
            if (e.PropertyName == "Error")
            {
                this.UpdateErrorProvider();
            }
        }

        private void UpdateErrorProvider()
        {
            this.m_ErrorProvider.SetError(this.m_PumpGrid, this.m_Model.Error);
        }

        private void OnEqStageChanged(object sender, EventArgs e)
        {
            this.m_PumpGrid.UpdateGrid();
        }

        private void OnComponentPageEnter(object sender, PageEnterArgs e)
        {
            this.m_PumpGrid.UpdateGrid();
        }

        private void OnGridControlCanInsertRowChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void OnGridControlCanDeleteRowsChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Button states simply copy the grid's own capabilities; the two grid events call back
            // here whenever either capability changes.
            this.m_ButtonInsertRow.Enabled = this.m_PumpGrid.CanInsertRow;
            this.m_ButtonDeleteRow.Enabled = this.m_PumpGrid.CanDeleteRows;
        }

        private void OnButtonInsertRowClick(object sender, EventArgs e)
        {
            this.m_PumpGrid.InsertRow();
        }

        private void OnButtonDeleteRowClick(object sender, EventArgs e)
        {
            this.m_PumpGrid.DeleteRows();
        }

        private IInverseGradient m_Model;
        private IEditMethod m_EditMethod;
        private EqStageController m_EqStageController;
        private bool m_IsReadOnly;
    }
}
