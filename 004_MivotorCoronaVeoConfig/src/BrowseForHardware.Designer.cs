namespace Mivotor.CoronaVeo.Config
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class BrowseForHardware
    {
        /// <summary> 
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseForHardware));
            daGrVi_ConnectedHardware = new System.Windows.Forms.DataGridView();
            addressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            serialNumberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            detectorTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            m_HardwareBindingSource = new System.Windows.Forms.BindingSource(components);
            m_PollHardwareList = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)daGrVi_ConnectedHardware).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_HardwareBindingSource).BeginInit();
            SuspendLayout();
            //
            // daGrVi_ConnectedHardware
            //
            daGrVi_ConnectedHardware.AllowUserToAddRows = false;
            daGrVi_ConnectedHardware.AllowUserToDeleteRows = false;
            daGrVi_ConnectedHardware.AllowUserToOrderColumns = true;
            resources.ApplyResources(daGrVi_ConnectedHardware, "daGrVi_ConnectedHardware");
            daGrVi_ConnectedHardware.AutoGenerateColumns = false;
            daGrVi_ConnectedHardware.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            daGrVi_ConnectedHardware.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            daGrVi_ConnectedHardware.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            daGrVi_ConnectedHardware.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]{addressDataGridViewTextBoxColumn, serialNumberDataGridViewTextBoxColumn, detectorTypeDataGridViewTextBoxColumn});
            daGrVi_ConnectedHardware.DataSource = m_HardwareBindingSource;
            daGrVi_ConnectedHardware.MultiSelect = false;
            daGrVi_ConnectedHardware.Name = "daGrVi_ConnectedHardware";
            daGrVi_ConnectedHardware.RowHeadersVisible = false;
            daGrVi_ConnectedHardware.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            daGrVi_ConnectedHardware.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellDoubleClick);
            //
            // addressDataGridViewTextBoxColumn
            //
            addressDataGridViewTextBoxColumn.DataPropertyName = "Address";
            resources.ApplyResources(addressDataGridViewTextBoxColumn, "addressDataGridViewTextBoxColumn");
            addressDataGridViewTextBoxColumn.Name = "addressDataGridViewTextBoxColumn";
            addressDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // serialNumberDataGridViewTextBoxColumn
            //
            serialNumberDataGridViewTextBoxColumn.DataPropertyName = "SerialNumber";
            resources.ApplyResources(serialNumberDataGridViewTextBoxColumn, "serialNumberDataGridViewTextBoxColumn");
            serialNumberDataGridViewTextBoxColumn.Name = "serialNumberDataGridViewTextBoxColumn";
            serialNumberDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // detectorTypeDataGridViewTextBoxColumn
            //
            detectorTypeDataGridViewTextBoxColumn.DataPropertyName = "DetectorType";
            resources.ApplyResources(detectorTypeDataGridViewTextBoxColumn, "detectorTypeDataGridViewTextBoxColumn");
            detectorTypeDataGridViewTextBoxColumn.Name = "detectorTypeDataGridViewTextBoxColumn";
            detectorTypeDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // m_HardwareBindingSource
            //
            m_HardwareBindingSource.DataSource = typeof(Mivotor.CoronaVeo.Config.Hardware);
            //
            // m_PollHardwareList
            //
            m_PollHardwareList.Interval = 2000;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(daGrVi_ConnectedHardware);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BrowseForHardware";
            ShowInTaskbar = false;
            HelpRequested += new System.Windows.Forms.HelpEventHandler(BrowseForHardware_HelpRequested);
            KeyDown += new System.Windows.Forms.KeyEventHandler(BrowseForHardware_KeyDown);
            ((System.ComponentModel.ISupportInitialize)daGrVi_ConnectedHardware).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_HardwareBindingSource).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DataGridView daGrVi_ConnectedHardware;
        private DataGridViewTextBoxColumn addressDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn serialNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn detectorTypeDataGridViewTextBoxColumn;
        private BindingSource m_HardwareBindingSource;
        private Timer m_PollHardwareList;
    }
}
