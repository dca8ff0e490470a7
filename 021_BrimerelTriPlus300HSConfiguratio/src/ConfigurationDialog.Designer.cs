namespace Brimerel.TriPlus300HS.Configuration
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;

    partial class ConfigurationDialog
    {
        private System.ComponentModel.IContainer components = null;

        private TabControl m_ConfigurationTabControl;
        private TabPage m_CommunicationPage;
        private TabPage m_OptionsPage;
        private FlowLayoutPanel m_ButtonFlowLayoutPanel;
        private Button m_CancelButton;
        private Button m_OkButton;
        private Label m_IPAddressLabel;
        private MaskedTextBox m_IPAddressTextBox;
        private Label m_DeviceNameLabel;
        private MaskedTextBox m_DeviceNameMaskedTextBox;
        private Button m_RetrieveConfigurationButton;
        private GroupBox m_ASGroupBox;
        private ComboBox m_TrayCapacityComboBox;
        private CheckBox m_BarcodeCheckBox;
        private Label m_TrayCapacityLabel;
        private GroupBox m_GeneralGroupBox;
        private TextBox m_SHSSerialNumberTextBox;
        private TextBox m_SHSFirmwareVersionTextBox;
        private Label m_SHSSerialNumberLabel;
        private Label m_SHSFirmwareVersionLabel;
        private GroupBox m_RemoteGroupBox;
        private ComboBox m_StartOutComboBox;
        private ComboBox m_ReadyInComboBox;
        private Label m_StartOutInLabel;
        private Label m_ReadyInLabel;
        private GroupBox m_ActionsGroupBox;
        private ComboBox m_WrongVialSizeComboBox;
        private Label m_WrongVialSizeLabel;
        private ComboBox m_MissingVialComboBox;
        private ComboBox m_LeakTestComboBox;
        private Label m_MissingVialLabel;
        private Label m_LeakTestLabel;
        private Label m_PressureUnitLabel;
        private ComboBox m_PressureUnitTypeComboBox;
        private Button buHelp;
        private CheckBox m_CheckBoxDemoMode;
        private Label m_CarrierGasControlLabel;
        private ComboBox m_CarrierGasControlComboBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigurationDialog));
            this.m_ConfigurationTabControl = new System.Windows.Forms.TabControl();
            this.m_CommunicationPage = new System.Windows.Forms.TabPage();
            this.m_CheckBoxDemoMode = new System.Windows.Forms.CheckBox();
            this.m_RetrieveConfigurationButton = new System.Windows.Forms.Button();
            this.m_IPAddressLabel = new System.Windows.Forms.Label();
            this.m_IPAddressTextBox = new System.Windows.Forms.MaskedTextBox();
            this.m_DeviceNameLabel = new System.Windows.Forms.Label();
            this.m_DeviceNameMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.m_OptionsPage = new System.Windows.Forms.TabPage();
            this.m_ActionsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_WrongVialSizeComboBox = new System.Windows.Forms.ComboBox();
            this.m_WrongVialSizeLabel = new System.Windows.Forms.Label();
            this.m_MissingVialComboBox = new System.Windows.Forms.ComboBox();
            this.m_LeakTestComboBox = new System.Windows.Forms.ComboBox();
            this.m_MissingVialLabel = new System.Windows.Forms.Label();
            this.m_LeakTestLabel = new System.Windows.Forms.Label();
            this.m_RemoteGroupBox = new System.Windows.Forms.GroupBox();
            this.m_StartOutComboBox = new System.Windows.Forms.ComboBox();
            this.m_ReadyInComboBox = new System.Windows.Forms.ComboBox();
            this.m_StartOutInLabel = new System.Windows.Forms.Label();
            this.m_ReadyInLabel = new System.Windows.Forms.Label();
            this.m_ASGroupBox = new System.Windows.Forms.GroupBox();
            this.m_TrayCapacityComboBox = new System.Windows.Forms.ComboBox();
            this.m_BarcodeCheckBox = new System.Windows.Forms.CheckBox();
            this.m_TrayCapacityLabel = new System.Windows.Forms.Label();
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox();
            this.m_CarrierGasControlLabel = new System.Windows.Forms.Label();
            this.m_CarrierGasControlComboBox = new System.Windows.Forms.ComboBox();
            this.m_PressureUnitTypeComboBox = new System.Windows.Forms.ComboBox();
            this.m_PressureUnitLabel = new System.Windows.Forms.Label();
            this.m_SHSSerialNumberTextBox = new System.Windows.Forms.TextBox();
            this.m_SHSFirmwareVersionTextBox = new System.Windows.Forms.TextBox();
            this.m_SHSSerialNumberLabel = new System.Windows.Forms.Label();
            this.m_SHSFirmwareVersionLabel = new System.Windows.Forms.Label();
            this.m_ButtonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OkButton = new System.Windows.Forms.Button();
            this.buHelp = new System.Windows.Forms.Button();
            this.m_ConfigurationTabControl.SuspendLayout();
            this.m_CommunicationPage.SuspendLayout();
            this.m_OptionsPage.SuspendLayout();
            this.m_ActionsGroupBox.SuspendLayout();
            this.m_RemoteGroupBox.SuspendLayout();
            this.m_ASGroupBox.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.m_ButtonFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // m_ConfigurationTabControl
            //
            resources.ApplyResources(this.m_ConfigurationTabControl, "m_ConfigurationTabControl");
            this.m_ConfigurationTabControl.Controls.Add(this.m_CommunicationPage);
            this.m_ConfigurationTabControl.Controls.Add(this.m_OptionsPage);
            this.m_ConfigurationTabControl.Name = "m_ConfigurationTabControl";
            this.m_ConfigurationTabControl.SelectedIndex = 0;
            //
            // m_CommunicationPage
            //
            this.m_CommunicationPage.Controls.Add(this.m_CheckBoxDemoMode);
            this.m_CommunicationPage.Controls.Add(this.m_RetrieveConfigurationButton);
            this.m_CommunicationPage.Controls.Add(this.m_IPAddressLabel);
            this.m_CommunicationPage.Controls.Add(this.m_IPAddressTextBox);
            this.m_CommunicationPage.Controls.Add(this.m_DeviceNameLabel);
            this.m_CommunicationPage.Controls.Add(this.m_DeviceNameMaskedTextBox);
            resources.ApplyResources(this.m_CommunicationPage, "m_CommunicationPage");
            this.m_CommunicationPage.Name = "m_CommunicationPage";
            this.m_CommunicationPage.UseVisualStyleBackColor = true;
            //
            // m_CheckBoxDemoMode
            //
            resources.ApplyResources(this.m_CheckBoxDemoMode, "m_CheckBoxDemoMode");
            this.m_CheckBoxDemoMode.Name = "m_CheckBoxDemoMode";
            this.m_CheckBoxDemoMode.UseVisualStyleBackColor = true;
            this.m_CheckBoxDemoMode.CheckedChanged += new System.EventHandler(this.m_checkBoxDemoMode_CheckedChanged);
            //
            // m_RetrieveConfigurationButton
            //
            resources.ApplyResources(this.m_RetrieveConfigurationButton, "m_RetrieveConfigurationButton");
            this.m_RetrieveConfigurationButton.Name = "m_RetrieveConfigurationButton";
            this.m_RetrieveConfigurationButton.UseVisualStyleBackColor = true;
            this.m_RetrieveConfigurationButton.Click += new System.EventHandler(this.mRetrieveConfigurationButton_Click);
            //
            // m_IPAddressLabel
            //
            resources.ApplyResources(this.m_IPAddressLabel, "m_IPAddressLabel");
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            //
            // m_IPAddressTextBox
            //
            resources.ApplyResources(this.m_IPAddressTextBox, "m_IPAddressTextBox");
            this.m_IPAddressTextBox.Name = "m_IPAddressTextBox";
            this.m_IPAddressTextBox.Leave += new System.EventHandler(this.mIPAddressTextBox_Leave);
            //
            // m_DeviceNameLabel
            //
            resources.ApplyResources(this.m_DeviceNameLabel, "m_DeviceNameLabel");
            this.m_DeviceNameLabel.Name = "m_DeviceNameLabel";
            //
            // m_DeviceNameMaskedTextBox
            //
            resources.ApplyResources(this.m_DeviceNameMaskedTextBox, "m_DeviceNameMaskedTextBox");
            this.m_DeviceNameMaskedTextBox.Name = "m_DeviceNameMaskedTextBox";
            //
            // m_OptionsPage
            //
            this.m_OptionsPage.Controls.Add(this.m_ActionsGroupBox);
            this.m_OptionsPage.Controls.Add(this.m_RemoteGroupBox);
            this.m_OptionsPage.Controls.Add(this.m_ASGroupBox);
            this.m_OptionsPage.Controls.Add(this.m_GeneralGroupBox);
            resources.ApplyResources(this.m_OptionsPage, "m_OptionsPage");
            this.m_OptionsPage.Name = "m_OptionsPage";
            this.m_OptionsPage.UseVisualStyleBackColor = true;
            //
            // m_ActionsGroupBox
            //
            this.m_ActionsGroupBox.Controls.Add(this.m_WrongVialSizeComboBox);
            this.m_ActionsGroupBox.Controls.Add(this.m_WrongVialSizeLabel);
            this.m_ActionsGroupBox.Controls.Add(this.m_MissingVialComboBox);
            this.m_ActionsGroupBox.Controls.Add(this.m_LeakTestComboBox);
            this.m_ActionsGroupBox.Controls.Add(this.m_MissingVialLabel);
            this.m_ActionsGroupBox.Controls.Add(this.m_LeakTestLabel);
            resources.ApplyResources(this.m_ActionsGroupBox, "m_ActionsGroupBox");
            this.m_ActionsGroupBox.Name = "m_ActionsGroupBox";
            this.m_ActionsGroupBox.TabStop = false;
            //
            // m_WrongVialSizeComboBox
            //
            this.m_WrongVialSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_WrongVialSizeComboBox.FormattingEnabled = true;
            this.m_WrongVialSizeComboBox.Items.AddRange(new object[] {
            resources.GetString("m_WrongVialSizeComboBox.Items"),
            resources.GetString("m_WrongVialSizeComboBox.Items1"),
            resources.GetString("m_WrongVialSizeComboBox.Items2")});
            resources.ApplyResources(this.m_WrongVialSizeComboBox, "m_WrongVialSizeComboBox");
            this.m_WrongVialSizeComboBox.Name = "m_WrongVialSizeComboBox";
            //
            // m_WrongVialSizeLabel
            //
            resources.ApplyResources(this.m_WrongVialSizeLabel, "m_WrongVialSizeLabel");
            this.m_WrongVialSizeLabel.Name = "m_WrongVialSizeLabel";
            //
            // m_MissingVialComboBox
            //
            this.m_MissingVialComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_MissingVialComboBox.FormattingEnabled = true;
            this.m_MissingVialComboBox.Items.AddRange(new object[] {
            resources.GetString("m_MissingVialComboBox.Items"),
            resources.GetString("m_MissingVialComboBox.Items1")});
            resources.ApplyResources(this.m_MissingVialComboBox, "m_MissingVialComboBox");
            this.m_MissingVialComboBox.Name = "m_MissingVialComboBox";
            //
            // m_LeakTestComboBox
            //
            this.m_LeakTestComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_LeakTestComboBox.FormattingEnabled = true;
            this.m_LeakTestComboBox.Items.AddRange(new object[] {
            resources.GetString("m_LeakTestComboBox.Items"),
            resources.GetString("m_LeakTestComboBox.Items1"),
            resources.GetString("m_LeakTestComboBox.Items2")});
            resources.ApplyResources(this.m_LeakTestComboBox, "m_LeakTestComboBox");
            this.m_LeakTestComboBox.Name = "m_LeakTestComboBox";
            //
            // m_MissingVialLabel
            //
            resources.ApplyResources(this.m_MissingVialLabel, "m_MissingVialLabel");
            this.m_MissingVialLabel.Name = "m_MissingVialLabel";
            //
            // m_LeakTestLabel
            //
            resources.ApplyResources(this.m_LeakTestLabel, "m_LeakTestLabel");
            this.m_LeakTestLabel.Name = "m_LeakTestLabel";
            //
            // m_RemoteGroupBox
            //
            this.m_RemoteGroupBox.Controls.Add(this.m_StartOutComboBox);
            this.m_RemoteGroupBox.Controls.Add(this.m_ReadyInComboBox);
            this.m_RemoteGroupBox.Controls.Add(this.m_StartOutInLabel);
            this.m_RemoteGroupBox.Controls.Add(this.m_ReadyInLabel);
            resources.ApplyResources(this.m_RemoteGroupBox, "m_RemoteGroupBox");
            this.m_RemoteGroupBox.Name = "m_RemoteGroupBox";
            this.m_RemoteGroupBox.TabStop = false;
            //
            // m_StartOutComboBox
            //
            this.m_StartOutComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_StartOutComboBox, "m_StartOutComboBox");
            this.m_StartOutComboBox.FormattingEnabled = true;
            this.m_StartOutComboBox.Items.AddRange(new object[] {
            resources.GetString("m_StartOutComboBox.Items"),
            resources.GetString("m_StartOutComboBox.Items1")});
            this.m_StartOutComboBox.Name = "m_StartOutComboBox";
            //
            // m_ReadyInComboBox
            //
            this.m_ReadyInComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_ReadyInComboBox, "m_ReadyInComboBox");
            this.m_ReadyInComboBox.FormattingEnabled = true;
            this.m_ReadyInComboBox.Items.AddRange(new object[] {
            resources.GetString("m_ReadyInComboBox.Items"),
            resources.GetString("m_ReadyInComboBox.Items1")});
            this.m_ReadyInComboBox.Name = "m_ReadyInComboBox";
            //
            // m_StartOutInLabel
            //
            resources.ApplyResources(this.m_StartOutInLabel, "m_StartOutInLabel");
            this.m_StartOutInLabel.Name = "m_StartOutInLabel";
            //
            // m_ReadyInLabel
            //
            resources.ApplyResources(this.m_ReadyInLabel, "m_ReadyInLabel");
            this.m_ReadyInLabel.Name = "m_ReadyInLabel";
            //
            // m_ASGroupBox
            //
            this.m_ASGroupBox.Controls.Add(this.m_TrayCapacityComboBox);
            this.m_ASGroupBox.Controls.Add(this.m_BarcodeCheckBox);
            this.m_ASGroupBox.Controls.Add(this.m_TrayCapacityLabel);
            resources.ApplyResources(this.m_ASGroupBox, "m_ASGroupBox");
            this.m_ASGroupBox.Name = "m_ASGroupBox";
            this.m_ASGroupBox.TabStop = false;
            //
            // m_TrayCapacityComboBox
            //
            this.m_TrayCapacityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_TrayCapacityComboBox, "m_TrayCapacityComboBox");
            this.m_TrayCapacityComboBox.FormattingEnabled = true;
            this.m_TrayCapacityComboBox.Items.AddRange(new object[] {
            resources.GetString("m_TrayCapacityComboBox.Items"),
            resources.GetString("m_TrayCapacityComboBox.Items1")});
            this.m_TrayCapacityComboBox.Name = "m_TrayCapacityComboBox";
            //
            // m_BarcodeCheckBox
            //
            resources.ApplyResources(this.m_BarcodeCheckBox, "m_BarcodeCheckBox");
            this.m_BarcodeCheckBox.Name = "m_BarcodeCheckBox";
            this.m_BarcodeCheckBox.UseVisualStyleBackColor = true;
            //
            // m_TrayCapacityLabel
            //
            resources.ApplyResources(this.m_TrayCapacityLabel, "m_TrayCapacityLabel");
            this.m_TrayCapacityLabel.Name = "m_TrayCapacityLabel";
            //
            // m_GeneralGroupBox
            //
            this.m_GeneralGroupBox.Controls.Add(this.m_CarrierGasControlLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_CarrierGasControlComboBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_PressureUnitTypeComboBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_PressureUnitLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_SHSSerialNumberTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_SHSFirmwareVersionTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_SHSSerialNumberLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_SHSFirmwareVersionLabel);
            resources.ApplyResources(this.m_GeneralGroupBox, "m_GeneralGroupBox");
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.TabStop = false;
            //
            // m_CarrierGasControlLabel
            //
            resources.ApplyResources(this.m_CarrierGasControlLabel, "m_CarrierGasControlLabel");
            this.m_CarrierGasControlLabel.Name = "m_CarrierGasControlLabel";
            //
            // m_CarrierGasControlComboBox
            //
            this.m_CarrierGasControlComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_CarrierGasControlComboBox, "m_CarrierGasControlComboBox");
            this.m_CarrierGasControlComboBox.FormattingEnabled = true;
            this.m_CarrierGasControlComboBox.Items.AddRange(new object[] {
            resources.GetString("m_CarrierGasControlComboBox.Items"),
            resources.GetString("m_CarrierGasControlComboBox.Items1"),
            resources.GetString("m_CarrierGasControlComboBox.Items2")});
            this.m_CarrierGasControlComboBox.Name = "m_CarrierGasControlComboBox";
            //
            // m_PressureUnitTypeComboBox
            //
            this.m_PressureUnitTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_PressureUnitTypeComboBox, "m_PressureUnitTypeComboBox");
            this.m_PressureUnitTypeComboBox.FormattingEnabled = true;
            this.m_PressureUnitTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("m_PressureUnitTypeComboBox.Items"),
            resources.GetString("m_PressureUnitTypeComboBox.Items1"),
            resources.GetString("m_PressureUnitTypeComboBox.Items2")});
            this.m_PressureUnitTypeComboBox.Name = "m_PressureUnitTypeComboBox";
            //
            // m_PressureUnitLabel
            //
            resources.ApplyResources(this.m_PressureUnitLabel, "m_PressureUnitLabel");
            this.m_PressureUnitLabel.Name = "m_PressureUnitLabel";
            //
            // m_SHSSerialNumberTextBox
            //
            this.m_SHSSerialNumberTextBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_SHSSerialNumberTextBox, "m_SHSSerialNumberTextBox");
            this.m_SHSSerialNumberTextBox.Name = "m_SHSSerialNumberTextBox";
            this.m_SHSSerialNumberTextBox.ReadOnly = true;
            //
            // m_SHSFirmwareVersionTextBox
            //
            this.m_SHSFirmwareVersionTextBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_SHSFirmwareVersionTextBox, "m_SHSFirmwareVersionTextBox");
            this.m_SHSFirmwareVersionTextBox.Name = "m_SHSFirmwareVersionTextBox";
            this.m_SHSFirmwareVersionTextBox.ReadOnly = true;
            //
            // m_SHSSerialNumberLabel
            //
            resources.ApplyResources(this.m_SHSSerialNumberLabel, "m_SHSSerialNumberLabel");
            this.m_SHSSerialNumberLabel.Name = "m_SHSSerialNumberLabel";
            //
            // m_SHSFirmwareVersionLabel
            //
            resources.ApplyResources(this.m_SHSFirmwareVersionLabel, "m_SHSFirmwareVersionLabel");
            this.m_SHSFirmwareVersionLabel.Name = "m_SHSFirmwareVersionLabel";
            //
            // m_ButtonFlowLayoutPanel
            //
            resources.ApplyResources(this.m_ButtonFlowLayoutPanel, "m_ButtonFlowLayoutPanel");
            this.m_ButtonFlowLayoutPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonFlowLayoutPanel.Controls.Add(this.m_OkButton);
            this.m_ButtonFlowLayoutPanel.Name = "m_ButtonFlowLayoutPanel";
            //
            // m_CancelButton
            //
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.mCancelButton_Click);
            //
            // m_OkButton
            //
            resources.ApplyResources(this.m_OkButton, "m_OkButton");
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new System.EventHandler(this.mOkButton_Click);
            //
            // buHelp
            //
            resources.ApplyResources(this.buHelp, "buHelp");
            this.buHelp.Name = "buHelp";
            this.buHelp.UseVisualStyleBackColor = true;
            this.buHelp.Click += new System.EventHandler(this.buHelp_Click);
            //
            // ConfigurationDialog
            //
            this.AcceptButton = this.m_OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.buHelp);
            this.Controls.Add(this.m_ButtonFlowLayoutPanel);
            this.Controls.Add(this.m_ConfigurationTabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationDialog";
            this.ShowInTaskbar = false;
            this.m_ConfigurationTabControl.ResumeLayout(false);
            this.m_CommunicationPage.ResumeLayout(false);
            this.m_CommunicationPage.PerformLayout();
            this.m_OptionsPage.ResumeLayout(false);
            this.m_ActionsGroupBox.ResumeLayout(false);
            this.m_ActionsGroupBox.PerformLayout();
            this.m_RemoteGroupBox.ResumeLayout(false);
            this.m_RemoteGroupBox.PerformLayout();
            this.m_ASGroupBox.ResumeLayout(false);
            this.m_ASGroupBox.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.m_ButtonFlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
