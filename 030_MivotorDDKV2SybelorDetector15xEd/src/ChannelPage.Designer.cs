namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
    partial class ChannelPage
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">TRUE, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls FALSE.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelPage));
            this.m_LabelStartSettings = new System.Windows.Forms.Label();
            this.m_ChannelGridControl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl();
            this.m_SeparatorLineSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_CheckBoxLampSaver = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_ComboBoxMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_LabelResponse = new System.Windows.Forms.Label();
            this.laRangeResponse = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.teboResponse = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.SuspendLayout();
            // 
            // m_LabelStartSettings
            // 
            resources.ApplyResources(this.m_LabelStartSettings, "m_LabelStartSettings");
            this.m_LabelStartSettings.Name = "m_LabelStartSettings";
            // 
            // m_ChannelGridControl
            // 
            resources.ApplyResources(this.m_ChannelGridControl, "m_ChannelGridControl");
            this.m_ChannelGridControl.MinimumSize = new System.Drawing.Size(450, 100);
            this.m_ChannelGridControl.Name = "m_ChannelGridControl";
            // 
            // m_SeparatorLineSettings
            // 
            resources.ApplyResources(this.m_SeparatorLineSettings, "m_SeparatorLineSettings");
            this.m_SeparatorLineSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLineSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_SeparatorLineSettings.LineColor = System.Drawing.Color.LightGray;
            this.m_SeparatorLineSettings.Name = "m_SeparatorLineSettings";
            this.m_SeparatorLineSettings.TabStop = false;
            // 
            // m_CheckBoxLampSaver
            // 
            resources.ApplyResources(this.m_CheckBoxLampSaver, "m_CheckBoxLampSaver");
            this.m_CheckBoxLampSaver.Name = "m_CheckBoxLampSaver";
            this.m_CheckBoxLampSaver.SymbolPath = "LampSaver";
            this.m_CheckBoxLampSaver.UseVisualStyleBackColor = true;
            // 
            // m_ComboBoxMode
            // 
            this.m_ComboBoxMode.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxMode, "m_ComboBoxMode");
            this.m_ComboBoxMode.Name = "m_ComboBoxMode";
            this.m_ComboBoxMode.SymbolPath = "Mode";
            // 
            // m_LabelResponse
            // 
            resources.ApplyResources(this.m_LabelResponse, "m_LabelResponse");
            this.m_LabelResponse.Name = "m_LabelResponse";
            // 
            // laRangeResponse
            // 
            resources.ApplyResources(this.laRangeResponse, "laRangeResponse");
            this.laRangeResponse.Name = "laRangeResponse";
            this.laRangeResponse.SymbolPath = "Response";
            // 
            // teboResponse
            // 
            resources.ApplyResources(this.teboResponse, "teboResponse");
            this.teboResponse.Name = "teboResponse";
            this.teboResponse.SymbolPath = "Response";
            // 
            // ChannelPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.laRangeResponse);
            this.Controls.Add(this.teboResponse);
            this.Controls.Add(this.m_LabelResponse);
            this.Controls.Add(this.m_ComboBoxMode);
            this.Controls.Add(this.m_CheckBoxLampSaver);
            this.Controls.Add(this.m_LabelStartSettings);
            this.Controls.Add(this.m_ChannelGridControl);
            this.Controls.Add(this.m_SeparatorLineSettings);
            this.Name = "ChannelPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_LabelStartSettings;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl m_ChannelGridControl;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_SeparatorLineSettings;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxLampSaver;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxMode;
        private System.Windows.Forms.Label m_LabelResponse;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel laRangeResponse;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox teboResponse;
    }
}
