/*
 * Builds the settings page of a method editor, where every input and range label is bound by its
 * SymbolPath string to one device symbol such as SampleHeight, DispSpeed or Temperature.Nominal.
 * The constructor only lays out controls from resources. The editor must then call Initialize,
 * which stores the page, sets its help topic, subscribes to the wizard finish event and lets the
 * TempCtrl checkbox enable or disable the temperature input. When the wizard finishes,
 * Component_WizardFinishEvent reads the stored page to add an Inject step to the edited method, so
 * it needs Initialize to have run first.
 */
using System;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.SamplerG1367.EditorPlugIn
{
    /// <summary>
    /// UserControl representing the page with the settings: SampleHeight, EquilibrationTime, WashTime, ...
    /// </summary>
    public class OptionsPage : UserControl, Chromeleon.DDK.V2.InstrumentMethodEditor.IInitPage {

        // Help topic of the options page
        private const int OptionsPageHelpTopicId = 14900100;

        // Stage the Inject command is added to
        private const Chromeleon.DDK.V2.InstrumentMethodEditor.SeparationMethodStage InjectCommandStage =
            (Chromeleon.DDK.V2.InstrumentMethodEditor.SeparationMethodStage)0;

        // Member variable for Chromeleon interface   
        private Chromeleon.DDK.V2.InstrumentMethodEditor.IPage m_Page;

        /// <summary>
        /// Holds designer components so Dispose can release them; Dispose checks it for null before
        /// use.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_LabelWashTime;
        private System.Windows.Forms.Label m_LabelSampleHeight;
        private System.Windows.Forms.Label m_LabelDispSpeed;
        private System.Windows.Forms.Label m_LabelDrawSpeed;
        /// <summary>
        /// Range labels and step text boxes pair up by sharing a SymbolPath. For example, this
        /// label and m_TextBoxSampleHeight both use "SampleHeight", so the label shows the range
        /// for the value typed in the box.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelSampleHeight;
        private System.Windows.Forms.Label m_LabelTemperature;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDispSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDrawSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxSampleHeight;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelTemperature;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDispSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDrawSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTemperature;
        /// <summary>
        /// Bound to "TempCtrl"; its Controller is what Initialize passes to the EnableController
        /// that switches the temperature input on and off.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxTempCtrl;
        private System.Windows.Forms.Label m_LabelFlushFactor;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelFlushFactor;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelEquilibrationTime;
        private System.Windows.Forms.Label m_LabelEquilibrationTime;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelWashVial;
        private System.Windows.Forms.Label m_LabelWashVial;
        /// <summary>
        /// Bound to "WashVial", the same path as m_RangeLabelWashVial, with the choice made from a
        /// list instead of typed text.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxWashVial;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelWashRepeat;
        private System.Windows.Forms.Label m_LabelWashRepeat;
        /// <summary>
        /// Bound to "DelayVolumeReduction"; unlike the other inputs, it has no range label.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxDelayVolumeReduction;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxFlushFactor;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEquilibrationTime;
        /// <summary>
        /// Bound to "WashTime". Its range label is a local in InitializeComponent, not a field, so
        /// no later code can reach it.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxWashTime;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxWashRepeat;

        /// <summary>
        /// Create an instance representing the G1367 options page.
        /// </summary>
        public OptionsPage() {
            // Only creates and places the controls; nothing here connects them to the edited
            // method, which waits for the editor's call to Initialize.
            InitializeComponent();
        }
        #region IInitPage
        /// <summary>
        /// This method is called by the Chromeleon Method Editor to
        /// initialize the page of the PlugIn.
        /// </summary>
        /// <param name="page">IPage provides access to information about the page itself.</param>
        /// <param name="editMethod">IEditMethod represents the method to be edited.</param>
        public void Initialize(Chromeleon.DDK.V2.InstrumentMethodEditor.IPage page, Chromeleon.DDK.V2.InstrumentMethodEditor.IEditMethod editMethod) {

            // 1. Save the IPage in a member variable to access its properties late.
            m_Page = page;

            // 2. Assign the help topic of the page.
            ((Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport)page).TopicId =
                (Mivotor.Chromeleon.Help.HelpTopicId)OptionsPageHelpTopicId;

            // 3. Be informed when the wizard finishes.
            m_Page.Component.WizardFinishEvent += new EventHandler<EventArgs>(Component_WizardFinishEvent);

            // 4. Enable or disable the temperature controls depending on the value of TempControl.
            //    We do not enable/disable the Checkbox itself.
            var disableTemperature = new Chromeleon.DDK.V2.InstrumentMethodEditor.Components.EnableController(
            m_Page.Component, (Chromeleon.DDK.V2.InstrumentMethodEditor.PropertyStepController)m_CheckBoxTempCtrl.Controller);
            // These controls are disabled when temperature control is off
            disableTemperature.ControlledItems.Add(this.m_TextBoxTemperature);
            // Only the text box and this label are in ControlledItems, so m_RangeLabelTemperature
            // and the checkbox keep their state when TempCtrl is off.
            disableTemperature.ControlledItems.Add(this.m_LabelTemperature);
        }
        #endregion

        #region WizardFinishEvent

        /// <summary>
        /// Adds the Inject command to the method when the wizard finishes.
        /// </summary>
        /// <param name="sender">The WizardComponent which is actual active.</param>
        /// <param name="e">The parameter does not contain any additional information.</param>
        void Component_WizardFinishEvent(object sender, EventArgs e) {

            // Do not add the command if the component is inactive.
            if (m_Page.Component.IsActive.HasValue && !m_Page.Component.IsActive.Value) {

                // IsActive is nullable, and only an explicit false stops the step. When IsActive
                // has no value, the check fails and the Inject step is still added.
                return;
            }

            // Get the Inject command
            var injectCommand =
                m_Page.Component.Symbol.Child("Inject") as Chromeleon.DDK.V2.Symbols.Client.ICommand;

            // Create the inject command step.
            var injectCommandStep = m_Page.Component.EditMethod.CreateStep(
                injectCommand, m_Page.Component);

            // Add the command step
            var stage = m_Page.Component.EditMethod.Stages.GetStage(
                InjectCommandStage, true);
            // Add the step to the first time step of the stage
            stage.TimeSteps[0].SymbolSteps.Add(injectCommandStep);
        }

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Managed components are released only on an explicit dispose (disposing true) and
            // only if the container exists.
            if (disposing && components != null) {
                // Disposes every component in the container.
                components.Dispose();
            }
            // Runs in both cases, so the UserControl base always does its own cleanup, including
            // when disposing is false.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mivotor.DDK.V2.SamplerG1367.EditorPlugIn.OptionsPage));
            this.m_LabelWashTime = new System.Windows.Forms.Label();
            this.m_LabelSampleHeight = new System.Windows.Forms.Label();
            this.m_LabelDispSpeed = new System.Windows.Forms.Label();
            this.m_LabelDrawSpeed = new System.Windows.Forms.Label();
            this.m_RangeLabelSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_LabelTemperature = new System.Windows.Forms.Label();
            this.m_RangeLabelDispSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelDrawSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_TextBoxSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_RangeLabelTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_TextBoxDispSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxDrawSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_CheckBoxTempCtrl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_LabelFlushFactor = new System.Windows.Forms.Label();
            this.m_RangeLabelFlushFactor = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelEquilibrationTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_LabelEquilibrationTime = new System.Windows.Forms.Label();
            this.m_RangeLabelWashVial = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_LabelWashVial = new System.Windows.Forms.Label();
            this.m_ComboBoxWashVial = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_RangeLabelWashRepeat = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_LabelWashRepeat = new System.Windows.Forms.Label();
            this.m_CheckBoxDelayVolumeReduction = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_TextBoxFlushFactor = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxEquilibrationTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxWashTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxWashRepeat = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            var rangeLabelWashTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.SuspendLayout();
            // 
            // m_LabelWashTime
            // 
            resources.ApplyResources(this.m_LabelWashTime, "m_LabelWashTime");
            this.m_LabelWashTime.Name = "m_LabelWashTime";
            // 
            // m_LabelSampleHeight
            // 
            resources.ApplyResources(this.m_LabelSampleHeight, "m_LabelSampleHeight");
            this.m_LabelSampleHeight.Name = "m_LabelSampleHeight";
            // 
            // m_LabelDispSpeed
            // 
            resources.ApplyResources(this.m_LabelDispSpeed, "m_LabelDispSpeed");
            this.m_LabelDispSpeed.Name = "m_LabelDispSpeed";
            // 
            // m_LabelDrawSpeed
            // 
            resources.ApplyResources(this.m_LabelDrawSpeed, "m_LabelDrawSpeed");
            this.m_LabelDrawSpeed.Name = "m_LabelDrawSpeed";
            // 
            // m_RangeLabelWashTime
            // 
            resources.ApplyResources(rangeLabelWashTime, "m_RangeLabelWashTime");
            rangeLabelWashTime.Name = "m_RangeLabelWashTime";
            rangeLabelWashTime.SymbolPath = "WashTime";
            // 
            // m_RangeLabelSampleHeight
            // 
            resources.ApplyResources(this.m_RangeLabelSampleHeight, "m_RangeLabelSampleHeight");
            this.m_RangeLabelSampleHeight.Name = "m_RangeLabelSampleHeight";
            this.m_RangeLabelSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_LabelTemperature
            // 
            resources.ApplyResources(this.m_LabelTemperature, "m_LabelTemperature");
            this.m_LabelTemperature.Name = "m_LabelTemperature";
            // 
            // m_RangeLabelDispSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelDispSpeed, "m_RangeLabelDispSpeed");
            this.m_RangeLabelDispSpeed.Name = "m_RangeLabelDispSpeed";
            this.m_RangeLabelDispSpeed.SymbolPath = "DispSpeed";
            // 
            // m_RangeLabelDrawSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelDrawSpeed, "m_RangeLabelDrawSpeed");
            this.m_RangeLabelDrawSpeed.Name = "m_RangeLabelDrawSpeed";
            this.m_RangeLabelDrawSpeed.SymbolPath = "DrawSpeed";
            // 
            // m_TextBoxSampleHeight
            // 
            this.m_TextBoxSampleHeight.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxSampleHeight, "m_TextBoxSampleHeight");
            this.m_TextBoxSampleHeight.Name = "m_TextBoxSampleHeight";
            this.m_TextBoxSampleHeight.SymbolInfoToolTip = null;
            this.m_TextBoxSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_RangeLabelTemperature
            // 
            resources.ApplyResources(this.m_RangeLabelTemperature, "m_RangeLabelTemperature");
            this.m_RangeLabelTemperature.Name = "m_RangeLabelTemperature";
            this.m_RangeLabelTemperature.SymbolPath = "Temperature.Nominal";
            // 
            // m_TextBoxDispSpeed
            // 
            this.m_TextBoxDispSpeed.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxDispSpeed, "m_TextBoxDispSpeed");
            this.m_TextBoxDispSpeed.Name = "m_TextBoxDispSpeed";
            this.m_TextBoxDispSpeed.SymbolInfoToolTip = null;
            this.m_TextBoxDispSpeed.SymbolPath = "DispSpeed";
            // 
            // m_TextBoxDrawSpeed
            // 
            this.m_TextBoxDrawSpeed.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxDrawSpeed, "m_TextBoxDrawSpeed");
            this.m_TextBoxDrawSpeed.Name = "m_TextBoxDrawSpeed";
            this.m_TextBoxDrawSpeed.SymbolInfoToolTip = null;
            this.m_TextBoxDrawSpeed.SymbolPath = "DrawSpeed";
            // 
            // m_TextBoxTemperature
            // 
            this.m_TextBoxTemperature.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxTemperature, "m_TextBoxTemperature");
            this.m_TextBoxTemperature.Name = "m_TextBoxTemperature";
            this.m_TextBoxTemperature.SymbolInfoToolTip = null;
            this.m_TextBoxTemperature.SymbolPath = "Temperature.Nominal";
            // 
            // m_CheckBoxTempCtrl
            // 
            resources.ApplyResources(this.m_CheckBoxTempCtrl, "m_CheckBoxTempCtrl");
            this.m_CheckBoxTempCtrl.Name = "m_CheckBoxTempCtrl";
            this.m_CheckBoxTempCtrl.SymbolPath = "TempCtrl";
            this.m_CheckBoxTempCtrl.UseVisualStyleBackColor = true;
            // 
            // m_LabelFlushFactor
            // 
            resources.ApplyResources(this.m_LabelFlushFactor, "m_LabelFlushFactor");
            this.m_LabelFlushFactor.Name = "m_LabelFlushFactor";
            // 
            // m_RangeLabelFlushFactor
            // 
            resources.ApplyResources(this.m_RangeLabelFlushFactor, "m_RangeLabelFlushFactor");
            this.m_RangeLabelFlushFactor.Name = "m_RangeLabelFlushFactor";
            this.m_RangeLabelFlushFactor.SymbolPath = "FlushFactor";
            // 
            // m_RangeLabelEquilibrationTime
            // 
            resources.ApplyResources(this.m_RangeLabelEquilibrationTime, "m_RangeLabelEquilibrationTime");
            this.m_RangeLabelEquilibrationTime.Name = "m_RangeLabelEquilibrationTime";
            this.m_RangeLabelEquilibrationTime.SymbolPath = "EquilibrationTime";
            // 
            // m_LabelEquilibrationTime
            // 
            resources.ApplyResources(this.m_LabelEquilibrationTime, "m_LabelEquilibrationTime");
            this.m_LabelEquilibrationTime.Name = "m_LabelEquilibrationTime";
            // 
            // m_RangeLabelWashVial
            // 
            resources.ApplyResources(this.m_RangeLabelWashVial, "m_RangeLabelWashVial");
            this.m_RangeLabelWashVial.Name = "m_RangeLabelWashVial";
            this.m_RangeLabelWashVial.SymbolPath = "WashVial";
            // 
            // m_LabelWashVial
            // 
            resources.ApplyResources(this.m_LabelWashVial, "m_LabelWashVial");
            this.m_LabelWashVial.Name = "m_LabelWashVial";
            // 
            // m_ComboBoxWashVial
            // 
            this.m_ComboBoxWashVial.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxWashVial, "m_ComboBoxWashVial");
            this.m_ComboBoxWashVial.Name = "m_ComboBoxWashVial";
            this.m_ComboBoxWashVial.SymbolPath = "WashVial";
            // 
            // m_RangeLabelWashRepeat
            // 
            resources.ApplyResources(this.m_RangeLabelWashRepeat, "m_RangeLabelWashRepeat");
            this.m_RangeLabelWashRepeat.Name = "m_RangeLabelWashRepeat";
            this.m_RangeLabelWashRepeat.SymbolPath = "WashRepeat";
            // 
            // m_LabelWashRepeat
            // 
            resources.ApplyResources(this.m_LabelWashRepeat, "m_LabelWashRepeat");
            this.m_LabelWashRepeat.Name = "m_LabelWashRepeat";
            // 
            // m_CheckBoxDelayVolumeReduction
            // 
            resources.ApplyResources(this.m_CheckBoxDelayVolumeReduction, "m_CheckBoxDelayVolumeReduction");
            this.m_CheckBoxDelayVolumeReduction.Name = "m_CheckBoxDelayVolumeReduction";
            this.m_CheckBoxDelayVolumeReduction.SymbolPath = "DelayVolumeReduction";
            this.m_CheckBoxDelayVolumeReduction.UseVisualStyleBackColor = true;
            // 
            // m_TextBoxFlushFactor
            // 
            this.m_TextBoxFlushFactor.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxFlushFactor, "m_TextBoxFlushFactor");
            this.m_TextBoxFlushFactor.Name = "m_TextBoxFlushFactor";
            this.m_TextBoxFlushFactor.SymbolInfoToolTip = null;
            this.m_TextBoxFlushFactor.SymbolPath = "FlushFactor";
            // 
            // m_TextBoxEquilibrationTime
            // 
            this.m_TextBoxEquilibrationTime.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxEquilibrationTime, "m_TextBoxEquilibrationTime");
            this.m_TextBoxEquilibrationTime.Name = "m_TextBoxEquilibrationTime";
            this.m_TextBoxEquilibrationTime.SymbolInfoToolTip = null;
            this.m_TextBoxEquilibrationTime.SymbolPath = "EquilibrationTime";
            // 
            // m_TextBoxWashTime
            // 
            this.m_TextBoxWashTime.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxWashTime, "m_TextBoxWashTime");
            this.m_TextBoxWashTime.Name = "m_TextBoxWashTime";
            this.m_TextBoxWashTime.SymbolInfoToolTip = null;
            this.m_TextBoxWashTime.SymbolPath = "WashTime";
            // 
            // m_TextBoxWashRepeat
            // 
            this.m_TextBoxWashRepeat.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxWashRepeat, "m_TextBoxWashRepeat");
            this.m_TextBoxWashRepeat.Name = "m_TextBoxWashRepeat";
            this.m_TextBoxWashRepeat.SymbolInfoToolTip = null;
            this.m_TextBoxWashRepeat.SymbolPath = "WashRepeat";
            // 
            // OptionsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_LabelEquilibrationTime);
            this.Controls.Add(this.m_RangeLabelEquilibrationTime);
            this.Controls.Add(this.m_LabelFlushFactor);
            this.Controls.Add(this.m_RangeLabelFlushFactor);
            this.Controls.Add(this.m_ComboBoxWashVial);
            this.Controls.Add(this.m_LabelWashRepeat);
            this.Controls.Add(this.m_LabelWashVial);
            this.Controls.Add(this.m_LabelWashTime);
            this.Controls.Add(this.m_LabelSampleHeight);
            this.Controls.Add(this.m_RangeLabelWashRepeat);
            this.Controls.Add(this.m_LabelDispSpeed);
            this.Controls.Add(this.m_RangeLabelWashVial);
            this.Controls.Add(this.m_LabelDrawSpeed);
            this.Controls.Add(rangeLabelWashTime);
            this.Controls.Add(this.m_RangeLabelSampleHeight);
            this.Controls.Add(this.m_LabelTemperature);
            this.Controls.Add(this.m_RangeLabelDispSpeed);
            this.Controls.Add(this.m_RangeLabelDrawSpeed);
            this.Controls.Add(this.m_TextBoxWashRepeat);
            this.Controls.Add(this.m_TextBoxWashTime);
            this.Controls.Add(this.m_TextBoxEquilibrationTime);
            this.Controls.Add(this.m_TextBoxFlushFactor);
            this.Controls.Add(this.m_TextBoxSampleHeight);
            this.Controls.Add(this.m_RangeLabelTemperature);
            this.Controls.Add(this.m_TextBoxDispSpeed);
            this.Controls.Add(this.m_TextBoxDrawSpeed);
            this.Controls.Add(this.m_TextBoxTemperature);
            this.Controls.Add(this.m_CheckBoxDelayVolumeReduction);
            this.Controls.Add(this.m_CheckBoxTempCtrl);
            this.Name = "OptionsPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
