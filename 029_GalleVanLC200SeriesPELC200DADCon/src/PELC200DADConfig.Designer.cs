using System.Windows.Forms;
using Mivotor.Chromeleon.DDK;

namespace GalleVan.LC200Series.PELC200DADConfig
{
  partial class PELC200DADConfig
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
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Windows Form designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELC200DADConfig));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      this.configPages = new System.Windows.Forms.TabControl();
      this.generalPage = new System.Windows.Forms.TabPage();
      this.groupBoxConnection = new System.Windows.Forms.GroupBox();
      this.labelCOMPort = new System.Windows.Forms.Label();
      this.textBoxCOMPort = new System.Windows.Forms.TextBox();
      this.groupBoxDemoMode = new System.Windows.Forms.GroupBox();
      this.labelDemoFile = new System.Windows.Forms.Label();
      this.comboBoxDemoFiles = new System.Windows.Forms.ComboBox();
      this.radioButtonOff = new System.Windows.Forms.RadioButton();
      this.radioButtonWrite = new System.Windows.Forms.RadioButton();
      this.radioButtonRead = new System.Windows.Forms.RadioButton();
      this.textBoxDebugFileName = new System.Windows.Forms.TextBox();
      this.labelDebugFileName = new System.Windows.Forms.Label();
      this.checkBoxDebugFL = new System.Windows.Forms.CheckBox();
      this.textBoxDeviceName = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.signalPage = new System.Windows.Forms.TabPage();
      this.dataGridViewSignals = new System.Windows.Forms.DataGridView();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.errorProviderGeneralPage = new System.Windows.Forms.ErrorProvider(this.components);
      this.buttonHelp = new System.Windows.Forms.Button();
      this.ColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnUse = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnFactor = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.configPages.SuspendLayout();
      this.generalPage.SuspendLayout();
      this.groupBoxConnection.SuspendLayout();
      this.groupBoxDemoMode.SuspendLayout();
      this.signalPage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSignals)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderGeneralPage)).BeginInit();
      this.SuspendLayout();
      // 
      // configPages
      // 
      this.configPages.Controls.Add(this.generalPage);
      this.configPages.Controls.Add(this.signalPage);
      resources.ApplyResources(this.configPages, "configPages");
      this.configPages.Name = "configPages";
      this.configPages.SelectedIndex = 0;
      // 
      // generalPage
      // 
      this.generalPage.BackColor = System.Drawing.SystemColors.Control;
      this.generalPage.Controls.Add(this.groupBoxConnection);
      this.generalPage.Controls.Add(this.groupBoxDemoMode);
      this.generalPage.Controls.Add(this.textBoxDebugFileName);
      this.generalPage.Controls.Add(this.labelDebugFileName);
      this.generalPage.Controls.Add(this.checkBoxDebugFL);
      this.generalPage.Controls.Add(this.textBoxDeviceName);
      this.generalPage.Controls.Add(this.label1);
      resources.ApplyResources(this.generalPage, "generalPage");
      this.generalPage.Name = "generalPage";
      // 
      // groupBoxConnection
      // 
      this.groupBoxConnection.Controls.Add(this.labelCOMPort);
      this.groupBoxConnection.Controls.Add(this.textBoxCOMPort);
      resources.ApplyResources(this.groupBoxConnection, "groupBoxConnection");
      this.groupBoxConnection.Name = "groupBoxConnection";
      this.groupBoxConnection.TabStop = false;
      // 
      // labelCOMPort
      // 
      resources.ApplyResources(this.labelCOMPort, "labelCOMPort");
      this.labelCOMPort.Name = "labelCOMPort";
      // 
      // textBoxCOMPort
      // 
      resources.ApplyResources(this.textBoxCOMPort, "textBoxCOMPort");
      this.textBoxCOMPort.Name = "textBoxCOMPort";
      this.textBoxCOMPort.TextChanged += new System.EventHandler(this.textBoxCOMPort_TextChanged);
      // 
      // groupBoxDemoMode
      // 
      this.groupBoxDemoMode.Controls.Add(this.labelDemoFile);
      this.groupBoxDemoMode.Controls.Add(this.comboBoxDemoFiles);
      this.groupBoxDemoMode.Controls.Add(this.radioButtonOff);
      this.groupBoxDemoMode.Controls.Add(this.radioButtonWrite);
      this.groupBoxDemoMode.Controls.Add(this.radioButtonRead);
      resources.ApplyResources(this.groupBoxDemoMode, "groupBoxDemoMode");
      this.groupBoxDemoMode.Name = "groupBoxDemoMode";
      this.groupBoxDemoMode.TabStop = false;
      // 
      // labelDemoFile
      // 
      resources.ApplyResources(this.labelDemoFile, "labelDemoFile");
      this.labelDemoFile.Name = "labelDemoFile";
      // 
      // comboBoxDemoFiles
      // 
      this.comboBoxDemoFiles.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxDemoFiles, "comboBoxDemoFiles");
      this.comboBoxDemoFiles.Name = "comboBoxDemoFiles";
      this.comboBoxDemoFiles.SelectedIndexChanged += new System.EventHandler(this.comboBoxDemoFiles_SelectedIndexChanged);
      this.comboBoxDemoFiles.TextChanged += new System.EventHandler(this.comboBoxDemoFiles_DemoFileNameChanged);
      // 
      // radioButtonOff
      // 
      resources.ApplyResources(this.radioButtonOff, "radioButtonOff");
      this.radioButtonOff.Name = "radioButtonOff";
      this.radioButtonOff.TabStop = true;
      this.radioButtonOff.UseVisualStyleBackColor = true;
      this.radioButtonOff.CheckedChanged += new System.EventHandler(this.radioButtonOff_CheckedChanged);
      // 
      // radioButtonWrite
      // 
      resources.ApplyResources(this.radioButtonWrite, "radioButtonWrite");
      this.radioButtonWrite.Name = "radioButtonWrite";
      this.radioButtonWrite.TabStop = true;
      this.radioButtonWrite.UseVisualStyleBackColor = true;
      this.radioButtonWrite.CheckedChanged += new System.EventHandler(this.radioButtonWrite_CheckedChanged);
      // 
      // radioButtonRead
      // 
      resources.ApplyResources(this.radioButtonRead, "radioButtonRead");
      this.radioButtonRead.Name = "radioButtonRead";
      this.radioButtonRead.TabStop = true;
      this.radioButtonRead.UseVisualStyleBackColor = true;
      this.radioButtonRead.CheckedChanged += new System.EventHandler(this.radioButtonDemoRead_CheckedChanged);
      // 
      // textBoxDebugFileName
      // 
      resources.ApplyResources(this.textBoxDebugFileName, "textBoxDebugFileName");
      this.textBoxDebugFileName.Name = "textBoxDebugFileName";
      // 
      // labelDebugFileName
      // 
      resources.ApplyResources(this.labelDebugFileName, "labelDebugFileName");
      this.labelDebugFileName.Name = "labelDebugFileName";
      // 
      // checkBoxDebugFL
      // 
      resources.ApplyResources(this.checkBoxDebugFL, "checkBoxDebugFL");
      this.checkBoxDebugFL.Name = "checkBoxDebugFL";
      this.checkBoxDebugFL.UseVisualStyleBackColor = true;
      this.checkBoxDebugFL.CheckedChanged += new System.EventHandler(this.checkBoxDebugFL_CheckedChanged);
      // 
      // textBoxDeviceName
      // 
      this.textBoxDeviceName.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this.textBoxDeviceName, "textBoxDeviceName");
      this.textBoxDeviceName.Name = "textBoxDeviceName";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // signalPage
      // 
      this.signalPage.BackColor = System.Drawing.SystemColors.Control;
      this.signalPage.Controls.Add(this.dataGridViewSignals);
      resources.ApplyResources(this.signalPage, "signalPage");
      this.signalPage.Name = "signalPage";
      // 
      // dataGridViewSignals
      // 
      this.dataGridViewSignals.AllowUserToAddRows = false;
      this.dataGridViewSignals.AllowUserToDeleteRows = false;
      this.dataGridViewSignals.AllowUserToResizeRows = false;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewSignals.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.dataGridViewSignals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewSignals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIndex,
            this.ColumnUse,
            this.ColumnName,
            this.ColumnUnit,
            this.ColumnFactor,
            this.ColumnOffset});
      resources.ApplyResources(this.dataGridViewSignals, "dataGridViewSignals");
      this.dataGridViewSignals.Name = "dataGridViewSignals";
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewSignals.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
      this.dataGridViewSignals.RowHeadersVisible = false;
      this.dataGridViewSignals.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSignals_CellValueChanged);
      this.dataGridViewSignals.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewSignals_DataError);
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.Name = "okButton";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // errorProviderGeneralPage
      // 
      this.errorProviderGeneralPage.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.errorProviderGeneralPage.ContainerControl = this;
      // 
      // buttonHelp
      // 
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(this.PELC200DADConfig_ButtonHelp_Click);
      // 
      // ColumnIndex
      // 
      this.ColumnIndex.DataPropertyName = "Index";
      resources.ApplyResources(this.ColumnIndex, "ColumnIndex");
      this.ColumnIndex.Name = "ColumnIndex";
      this.ColumnIndex.ReadOnly = true;
      this.ColumnIndex.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.ColumnIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // ColumnUse
      // 
      this.ColumnUse.DataPropertyName = "Use";
      this.ColumnUse.FalseValue = "False";
      resources.ApplyResources(this.ColumnUse, "ColumnUse");
      this.ColumnUse.Name = "ColumnUse";
      this.ColumnUse.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.ColumnUse.TrueValue = "True";
      // 
      // ColumnName
      // 
      this.ColumnName.DataPropertyName = "Name";
      resources.ApplyResources(this.ColumnName, "ColumnName");
      this.ColumnName.MaxInputLength = 16;
      this.ColumnName.Name = "ColumnName";
      this.ColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // ColumnUnit
      // 
      this.ColumnUnit.DataPropertyName = "Unit";
      resources.ApplyResources(this.ColumnUnit, "ColumnUnit");
      this.ColumnUnit.MaxInputLength = 32;
      this.ColumnUnit.Name = "ColumnUnit";
      // 
      // ColumnFactor
      // 
      this.ColumnFactor.DataPropertyName = "Factor";
      resources.ApplyResources(this.ColumnFactor, "ColumnFactor");
      this.ColumnFactor.MaxInputLength = 32;
      this.ColumnFactor.Name = "ColumnFactor";
      // 
      // ColumnOffset
      // 
      this.ColumnOffset.DataPropertyName = "Offset";
      resources.ApplyResources(this.ColumnOffset, "ColumnOffset");
      this.ColumnOffset.MaxInputLength = 32;
      this.ColumnOffset.Name = "ColumnOffset";
      // 
      // PELC200DADConfig
      // 
      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.configPages);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "PELC200DADConfig";
      this.ShowInTaskbar = false;
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PELC200DADConfig_HelpRequested);
      this.configPages.ResumeLayout(false);
      this.generalPage.ResumeLayout(false);
      this.generalPage.PerformLayout();
      this.groupBoxConnection.ResumeLayout(false);
      this.groupBoxConnection.PerformLayout();
      this.groupBoxDemoMode.ResumeLayout(false);
      this.groupBoxDemoMode.PerformLayout();
      this.signalPage.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSignals)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderGeneralPage)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    #region member vars

    private TabPage generalPage;
    private TabPage signalPage;
    private Button okButton;
    private Button cancelButton;

    private TextBox textBoxDeviceName;
    private Label label1;

    private Label labelCOMPort;
    private TextBox textBoxCOMPort;

    private CheckBox checkBoxDebugFL;
    private TextBox textBoxDebugFileName;
    private Label labelDebugFileName;
    private RadioButton radioButtonRead;
    private GroupBox groupBoxDemoMode;
    private GroupBox groupBoxConnection;

    private ComboBox comboBoxDemoFiles;
    private RadioButton radioButtonOff;
    private RadioButton radioButtonWrite;
    private Label labelDemoFile;
    private DataGridView dataGridViewSignals;
    private ErrorProvider errorProviderGeneralPage;
    private Button buttonHelp;
    private TabControl configPages;
    private DataGridViewTextBoxColumn ColumnIndex;
    private DataGridViewCheckBoxColumn ColumnUse;
    private DataGridViewTextBoxColumn ColumnName;
    private DataGridViewTextBoxColumn ColumnUnit;
    private DataGridViewTextBoxColumn ColumnFactor;
    private DataGridViewTextBoxColumn ColumnOffset;

    

    #endregion


  }
}
