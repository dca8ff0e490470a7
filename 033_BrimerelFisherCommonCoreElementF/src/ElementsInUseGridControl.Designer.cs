using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    public partial class ElementsInUseGridControl 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataViewElementsInUse = new System.Windows.Forms.DataGridView();
            this.ElementsInUseContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDelIsotope = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddIsotopes = new System.Windows.Forms.ToolStripMenuItem();
            this.Isotope = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Min = new DataGridViewNumericUpDownColumn();
            this.Max = new DataGridViewNumericUpDownColumn();
            this.RDB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Mass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataViewElementsInUse)).BeginInit();
            this.ElementsInUseContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataViewElementsInUse
            // 
            this.dataViewElementsInUse.AllowUserToResizeRows = false;
            this.dataViewElementsInUse.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataViewElementsInUse.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Isotope,
            this.Min,
            this.Max,
            this.RDB,
            this.Mass});
            this.dataViewElementsInUse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataViewElementsInUse.Location = new System.Drawing.Point(0, 0);
            this.dataViewElementsInUse.Name = "dataViewElementsInUse";
            this.dataViewElementsInUse.RowHeadersVisible = false;
            this.dataViewElementsInUse.RowHeadersWidth = 30;
            this.dataViewElementsInUse.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataViewElementsInUse.Size = new System.Drawing.Size(286, 156);
            this.dataViewElementsInUse.TabIndex = 0;
            this.dataViewElementsInUse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataViewElementsInUse_MouseDown);
            this.dataViewElementsInUse.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataViewElementsInUse_ColumnHeaderMouseClick);
            this.dataViewElementsInUse.CellEndEdit += new DataGridViewCellEventHandler(this.dataViewElementsInUse_CellEndEdit);
            this.dataViewElementsInUse.CellClick += new DataGridViewCellEventHandler(this.dataViewElementsInUse_CellClick);
            // 
            // ElementsInUseContextMenu
            // 
            this.ElementsInUseContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDelIsotope,
            this.toolStripMenuItemAddIsotopes});
            this.ElementsInUseContextMenu.Name = "contextMenuStrip1";
            this.ElementsInUseContextMenu.Size = new System.Drawing.Size(150, 48);
            // 
            // toolStripMenuItemDelIsotope
            // 
            this.toolStripMenuItemDelIsotope.Name = "toolStripMenuItemDelIsotope";
            this.toolStripMenuItemDelIsotope.Size = new System.Drawing.Size(149, 22);
            this.toolStripMenuItemDelIsotope.Text = "Delete Isotope";
            this.toolStripMenuItemDelIsotope.Click += new System.EventHandler(this.toolStripMenuItemDelIsotope_Click);
            // 
            // toolStripMenuItemAddIsotopes
            // 
            this.toolStripMenuItemAddIsotopes.Name = "toolStripMenuItemAddIsotopes";
            this.toolStripMenuItemAddIsotopes.Size = new System.Drawing.Size(149, 22);
            this.toolStripMenuItemAddIsotopes.Text = "AddIsotopes...";
            this.toolStripMenuItemAddIsotopes.Click += new System.EventHandler(this.toolStripMenuItemAddIsotopes_Click);
            // 
            // Isotope
            // 
            this.Isotope.HeaderText = "Isotope";
            this.Isotope.Name = "Isotope";
            this.Isotope.ReadOnly = true;
            this.Isotope.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Isotope.Width = 50;
            // 
            // Min
            // 
            this.Min.HeaderText = "Min";
            this.Min.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Min.Name = "Min";
            this.Min.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Min.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Min.Width = 45;
            // 
            // Max
            // 
            this.Max.HeaderText = "Max";
            this.Max.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.Max.Name = "Max";
            this.Max.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Max.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Max.Width = 45;
            // 
            // RDB
            // 
            this.RDB.HeaderText = "RDB Equiv";
            this.RDB.Name = "RDB";
            this.RDB.ReadOnly = true;
            this.RDB.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.RDB.Width = 40;
            // 
            // Mass
            // 
            this.Mass.HeaderText = "Mass";
            this.Mass.Name = "Mass";
            this.Mass.ReadOnly = true;
            this.Mass.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Mass.Width = 60;
            // 
            // ElementsInUseGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataViewElementsInUse);
            this.Name = "ElementsInUseGridControl";
            this.Size = new System.Drawing.Size(286, 156);
            ((System.ComponentModel.ISupportInitialize)(this.dataViewElementsInUse)).EndInit();
            this.ElementsInUseContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Contains the grid object 
        /// </summary>
        private DataGridView dataViewElementsInUse;

        /// <summary>
        /// Contains the context menu
        /// </summary>
        private ContextMenuStrip ElementsInUseContextMenu;

        /// <summary>
        /// Contains the toolstripmenu item called delete isotope
        /// </summary>
        private ToolStripMenuItem toolStripMenuItemDelIsotope;

        /// <summary>
        /// Contains the toolstripmenu item called add isotopes
        /// </summary>
        private ToolStripMenuItem toolStripMenuItemAddIsotopes;

        /// <summary>
        /// Contains the dataview column called Isotope
        /// </summary>
        private DataGridViewTextBoxColumn Isotope;

        /// <summary>
        /// Contains the dataview column called Min
        /// </summary>
        private DataGridViewNumericUpDownColumn Min;

        /// <summary>
        /// Contains the dataview column called Max
        /// </summary>
        private DataGridViewNumericUpDownColumn Max;

        /// <summary>
        /// Contains the dataview column called RDB
        /// </summary>
        private DataGridViewTextBoxColumn RDB;

        /// <summary>
        /// Contains the dataview column called Mass
        /// </summary>
        private DataGridViewTextBoxColumn Mass;
    }
}
