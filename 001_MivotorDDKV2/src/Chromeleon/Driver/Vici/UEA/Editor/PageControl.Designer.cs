using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.Chromeleon.Driver.Vici.UEA.Editor
{
    partial class PageControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TimeGridControl mValveTimeGridControl;
        private System.Windows.Forms.Label mDirectionLabel;
        private System.Windows.Forms.Label mRotationLabel;
        private System.Windows.Forms.Button mValveTimeGridAddButton;
        private System.Windows.Forms.Button mValveTimeGridDeleteButton;
        private System.Windows.Forms.CheckBox mToggleAtInstrumentSetupCheckbox;
        private System.Windows.Forms.CheckBox mToggleAtInjectionCheckbox;
        private System.Windows.Forms.CheckBox mToggleAtRunCheckbox;
        private System.Windows.Forms.CheckBox mToggleAtPostRunCheckbox;
        private System.Windows.Forms.GroupBox mTimeProgramTabeGroupBox;
        private System.Windows.Forms.GroupBox mMultipositionModeSettingsGroupbox;
        private System.Windows.Forms.GroupBox mTwoPositionsModeSettingsGroupBox;
        private System.Windows.Forms.Label mToggleTittleLabel;
        private PropertyStepComboBox mNamePropertyStepComboBox;
        private PropertyStepComboBox mDirectionPropertyStepComboBox;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageControl));
            this.mValveTimeGridControl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.TimeGridControl();
            this.mDirectionLabel = new System.Windows.Forms.Label();
            this.mRotationLabel = new System.Windows.Forms.Label();
            this.mValveTimeGridAddButton = new System.Windows.Forms.Button();
            this.mValveTimeGridDeleteButton = new System.Windows.Forms.Button();
            this.mToggleAtInstrumentSetupCheckbox = new System.Windows.Forms.CheckBox();
            this.mToggleAtInjectionCheckbox = new System.Windows.Forms.CheckBox();
            this.mToggleAtRunCheckbox = new System.Windows.Forms.CheckBox();
            this.mToggleAtPostRunCheckbox = new System.Windows.Forms.CheckBox();
            this.mTimeProgramTabeGroupBox = new System.Windows.Forms.GroupBox();
            this.mMultipositionModeSettingsGroupbox = new System.Windows.Forms.GroupBox();
            this.mNamePropertyStepComboBox = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.mDirectionPropertyStepComboBox = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.mTwoPositionsModeSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.mToggleTittleLabel = new System.Windows.Forms.Label();
            this.mTimeProgramTabeGroupBox.SuspendLayout();
            this.mMultipositionModeSettingsGroupbox.SuspendLayout();
            this.mTwoPositionsModeSettingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mValveTimeGridControl
            // 
            resources.ApplyResources(this.mValveTimeGridControl, "mValveTimeGridControl");
            this.mValveTimeGridControl.Name = "mValveTimeGridControl";
            // 
            // mDirectionLabel
            // 
            resources.ApplyResources(this.mDirectionLabel, "mDirectionLabel");
            this.mDirectionLabel.Name = "mDirectionLabel";
            // 
            // mRotationLabel
            // 
            resources.ApplyResources(this.mRotationLabel, "mRotationLabel");
            this.mRotationLabel.Name = "mRotationLabel";
            // 
            // mValveTimeGridAddButton
            // 
            resources.ApplyResources(this.mValveTimeGridAddButton, "mValveTimeGridAddButton");
            this.mValveTimeGridAddButton.Name = "mValveTimeGridAddButton";
            this.mValveTimeGridAddButton.UseVisualStyleBackColor = true;
            this.mValveTimeGridAddButton.Click += new System.EventHandler(this.mValveTimeGridAddButton_Click);
            // 
            // mValveTimeGridDeleteButton
            // 
            resources.ApplyResources(this.mValveTimeGridDeleteButton, "mValveTimeGridDeleteButton");
            this.mValveTimeGridDeleteButton.Name = "mValveTimeGridDeleteButton";
            this.mValveTimeGridDeleteButton.UseVisualStyleBackColor = true;
            this.mValveTimeGridDeleteButton.Click += new System.EventHandler(this.mValveTimeGridDeleteButton_Click);
            // 
            // mToggleAtInstrumentSetupCheckbox
            // 
            resources.ApplyResources(this.mToggleAtInstrumentSetupCheckbox, "mToggleAtInstrumentSetupCheckbox");
            this.mToggleAtInstrumentSetupCheckbox.Name = "mToggleAtInstrumentSetupCheckbox";
            this.mToggleAtInstrumentSetupCheckbox.UseVisualStyleBackColor = true;
            this.mToggleAtInstrumentSetupCheckbox.Click += new System.EventHandler(this.mToggleAtInstrumentSetupCheckbox_Click);
            // 
            // mToggleAtInjectionCheckbox
            // 
            resources.ApplyResources(this.mToggleAtInjectionCheckbox, "mToggleAtInjectionCheckbox");
            this.mToggleAtInjectionCheckbox.Name = "mToggleAtInjectionCheckbox";
            this.mToggleAtInjectionCheckbox.UseVisualStyleBackColor = true;
            this.mToggleAtInjectionCheckbox.Click += new System.EventHandler(this.mToggleAtInjectionCheckbox_Click);
            // 
            // mToggleAtRunCheckbox
            // 
            resources.ApplyResources(this.mToggleAtRunCheckbox, "mToggleAtRunCheckbox");
            this.mToggleAtRunCheckbox.Name = "mToggleAtRunCheckbox";
            this.mToggleAtRunCheckbox.UseVisualStyleBackColor = true;
            this.mToggleAtRunCheckbox.Click += new System.EventHandler(this.mToggleAtRunCheckbox_Click);
            // 
            // mToggleAtPostRunCheckbox
            // 
            resources.ApplyResources(this.mToggleAtPostRunCheckbox, "mToggleAtPostRunCheckbox");
            this.mToggleAtPostRunCheckbox.Name = "mToggleAtPostRunCheckbox";
            this.mToggleAtPostRunCheckbox.UseVisualStyleBackColor = true;
            this.mToggleAtPostRunCheckbox.Click += new System.EventHandler(this.mToggleAtPostRunCheckbox_Click);
            // 
            // mTimeProgramTabeGroupBox
            // 
            resources.ApplyResources(this.mTimeProgramTabeGroupBox, "mTimeProgramTabeGroupBox");
            this.mTimeProgramTabeGroupBox.Controls.Add(this.mValveTimeGridControl);
            this.mTimeProgramTabeGroupBox.Controls.Add(this.mValveTimeGridAddButton);
            this.mTimeProgramTabeGroupBox.Controls.Add(this.mValveTimeGridDeleteButton);
            this.mTimeProgramTabeGroupBox.Name = "mTimeProgramTabeGroupBox";
            this.mTimeProgramTabeGroupBox.TabStop = false;
            // 
            // mMultipositionModeSettingsGroupbox
            // 
            this.mMultipositionModeSettingsGroupbox.Controls.Add(this.mNamePropertyStepComboBox);
            this.mMultipositionModeSettingsGroupbox.Controls.Add(this.mDirectionPropertyStepComboBox);
            this.mMultipositionModeSettingsGroupbox.Controls.Add(this.mRotationLabel);
            this.mMultipositionModeSettingsGroupbox.Controls.Add(this.mDirectionLabel);
            resources.ApplyResources(this.mMultipositionModeSettingsGroupbox, "mMultipositionModeSettingsGroupbox");
            this.mMultipositionModeSettingsGroupbox.Name = "mMultipositionModeSettingsGroupbox";
            this.mMultipositionModeSettingsGroupbox.TabStop = false;
            // 
            // mNamePropertyStepComboBox
            // 
            this.mNamePropertyStepComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mNamePropertyStepComboBox, "mNamePropertyStepComboBox");
            this.mNamePropertyStepComboBox.Name = "mNamePropertyStepComboBox";
            this.mNamePropertyStepComboBox.SymbolPath = "Rotation";
            // 
            // mDirectionPropertyStepComboBox
            // 
            this.mDirectionPropertyStepComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mDirectionPropertyStepComboBox, "mDirectionPropertyStepComboBox");
            this.mDirectionPropertyStepComboBox.Name = "mDirectionPropertyStepComboBox";
            this.mDirectionPropertyStepComboBox.SymbolPath = "Direction";
            // 
            // mTwoPositionsModeSettingsGroupBox
            // 
            this.mTwoPositionsModeSettingsGroupBox.Controls.Add(this.mToggleTittleLabel);
            this.mTwoPositionsModeSettingsGroupBox.Controls.Add(this.mToggleAtInstrumentSetupCheckbox);
            this.mTwoPositionsModeSettingsGroupBox.Controls.Add(this.mToggleAtInjectionCheckbox);
            this.mTwoPositionsModeSettingsGroupBox.Controls.Add(this.mToggleAtRunCheckbox);
            this.mTwoPositionsModeSettingsGroupBox.Controls.Add(this.mToggleAtPostRunCheckbox);
            resources.ApplyResources(this.mTwoPositionsModeSettingsGroupBox, "mTwoPositionsModeSettingsGroupBox");
            this.mTwoPositionsModeSettingsGroupBox.Name = "mTwoPositionsModeSettingsGroupBox";
            this.mTwoPositionsModeSettingsGroupBox.TabStop = false;
            // 
            // mToggleTittleLabel
            // 
            resources.ApplyResources(this.mToggleTittleLabel, "mToggleTittleLabel");
            this.mToggleTittleLabel.Name = "mToggleTittleLabel";
            // 
            // PageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mTimeProgramTabeGroupBox);
            this.Controls.Add(this.mTwoPositionsModeSettingsGroupBox);
            this.Controls.Add(this.mMultipositionModeSettingsGroupbox);
            this.Name = "PageControl";
            this.VisibleChanged += new System.EventHandler(this.PageControl_VisibleChanged);
            this.mTimeProgramTabeGroupBox.ResumeLayout(false);
            this.mMultipositionModeSettingsGroupbox.ResumeLayout(false);
            this.mMultipositionModeSettingsGroupbox.PerformLayout();
            this.mTwoPositionsModeSettingsGroupBox.ResumeLayout(false);
            this.mTwoPositionsModeSettingsGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
