/*
 * Editor page for the conductivity detector's settings: a Yes/No autozero choice, data collection
 * rate, cell and column temperatures, and a channel control. Initialize binds the page to its host
 * page and edit method and subscribes to the page events. In Method mode, entering the page
 * reloads autozero from the run stage and leaving commits it. In Wizard mode, autozero is read
 * from the symbol and written only at wizard finish, and only if the detector is selected. Leaving
 * the page in either mode makes the channel control write its scripts.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.DDK.V2.Helpers;

namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
    public partial class ECD_1Page : UserControl, IInitPage
    {
        /// <summary>
        /// Builds the controls only; it sets neither the detector nor the autozero choices that
        /// Initialize and the handlers use.
        /// </summary>
        public ECD_1Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the detector whose Selected flag drives wizard visibility and the finish commit,
        /// then fills the autozero combo box with Yes/No once the controls exist.
        /// </summary>
        public ECD_1Page(IDetector detector)
        {
            if (detector == null)
                throw new ArgumentNullException("detector");

            m_Detector = detector;
            InitializeComponent();
            autozero.DataSource = m_AutozeroChoices;
        }

        /// <summary>
        /// Symbol path of the Autozero command under the page's symbol, built once and cached; for
        /// a symbol named ECD it is "ECD.Autozero". It reads m_Page, so it can only be used after
        /// Initialize.
        /// </summary>
        private string AutozeroPath
        {
            get
            {
                if (m_AutozeroPath == null)
                    m_AutozeroPath = String.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        "{0}.{1}",
                        m_Page.Component.Symbol.Name,
                        "Autozero"
                    );

                return m_AutozeroPath;
            }
        }

        #region IInitPage Members

        /// <summary>
        /// Order matters: m_Page and m_EditMethod are stored before InitAutozero and the channel
        /// control read them, and the help topic is set through the page's help-support interface.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport).TopicId = EcdPageTopicId;

            m_Page = page;
            m_EditMethod = editMethod;
            switch (m_EditMethod.Mode)
            {
                case EditMode.Method:
                    // show the current setting of the symbol
                    m_Page.Component.PageEnterEvent += new EventHandler<PageEnterArgs>(OnPageEnter);
                    break;
                case EditMode.Wizard:
                    m_Page.Component.WizardFinishEvent += new EventHandler<EventArgs>(OnWizardFinish);
                    break;
            }

            // commit the settings to the method / instrument step
            m_Page.Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(OnPageLeave);

            InitAutozero();
            m_ChannelControl.InitializeChannels(m_Page, m_EditMethod);
            m_Detector.SelectedChanged += new EventHandler<EventArgs>(OnDetectorSelectedChanged);
        }

        /// <summary>
        /// Leaving the page writes the channel scripts. In Method mode it also commits autozero;
        /// in Wizard mode autozero waits for the wizard finish.
        /// </summary>
        private void OnPageLeave(object sender, EventArgs e)
        {
            if (m_EditMethod.Mode == EditMode.Method)
                CommitAutozero();
            m_ChannelControl.WriteScripts();
        }

        private void OnPageEnter(object sender, EventArgs e)
        {
            // PageEnterEvent is only subscribed in Method mode, so this re-reads the run stage
            // each time the user returns to the page.
            if (m_EditMethod.Mode == EditMode.Method)
            {
                // update controls when entering the page
                InitAutozero();
            }
        }

        private void OnWizardFinish(object sender, EventArgs e)
        {
            // Autozero is written only when the detector is part of the system; otherwise the run
            // stage is left as it is.
            if (m_Detector.Selected)
            {
                CommitAutozero();
            }
        }

        private void OnDetectorSelectedChanged(object sender, EventArgs e)
        {
            // Only in Wizard mode does the page follow the detector selection: deselecting the
            // detector hides the page and tells the channel control that there is no detector.
            if (m_Page.Component.EditMethod.Mode == EditMode.Wizard)
            {
                m_Page.Visible = m_Detector.Selected;

                m_ChannelControl.NoDetector = !m_Detector.Selected;
            }
        }

        /// <summary>
        /// Selects all the text when a temperature input gets focus, so typing replaces the value;
        /// senders that are not NumericUpDown are ignored.
        /// </summary>
        private void OnNumericUpDownControlEnter(object sender, EventArgs e)
        {
            NumericUpDown edit = sender as NumericUpDown;

            if (edit != null)
                edit.Select(0, edit.Text.Length);
        }

        #endregion

        /// <summary>
        /// Sets the combo box to Yes (index 0) or No (index 1). In Wizard mode Yes means the symbol
        /// has an Autozero command child; in Method mode Yes means the run stage already holds a
        /// step at AutozeroPath. Exceptions are traced and rethrown.
        /// </summary>
        private void InitAutozero()
        {
            bool selected = false;

            try
            {
                if (m_EditMethod.Mode == EditMode.Wizard)
                {
                    if (m_Page.Component.Symbol.Children["Autozero"] is Chromeleon.DDK.V2.Symbols.Client.ICommand)
                        selected = true;
                }
                else if (m_EditMethod.Mode == EditMode.Method)
                {
                    ITimeStep runStep = DDKHelper.PrepareRunStage(m_EditMethod);

                    if (DDKHelper.FindStepInStage(AutozeroPath, runStep) != null)
                        selected = true;
                }

                autozero.SelectedIndex = selected ? 0 : 1;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Makes the run stage match the combo box: No removes an existing autozero step, and Yes
        /// adds a command step only if none exists, so repeated commits never add a second step.
        /// </summary>
        private void CommitAutozero()
        {
            try
            {
                ITimeStep runStep = DDKHelper.PrepareRunStage(m_EditMethod);
                ISymbolStep step = DDKHelper.FindStepInStage(AutozeroPath, runStep);

                if (autozero.SelectedIndex == 1)
                {
                    if (step != null)
                        step.Remove();
                }
                else
                {
                    if (step == null)
                    {
                        // This local autozero is the symbol's command and shadows the combo box
                        // field of the same name.
                        Chromeleon.DDK.V2.Symbols.Client.ICommand autozero = m_Page.Component.Symbol.Child("Autozero") as Chromeleon.DDK.V2.Symbols.Client.ICommand;
                        ICommandStep commandStep = m_Page.Component.CreateStep(autozero) as ICommandStep;

                        runStep.SymbolSteps.Add(commandStep);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                throw;
            }
        }

        #region Dispose, InitializeComponent
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        /// Text and layout come from the resource file through ApplyResources, and SymbolPath ties
        /// each property control and range label to a symbol property.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ECD_1Page));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dataCollectionRate = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.autozero = new System.Windows.Forms.ComboBox();
            this.cellTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
            this.temperatureGroup = new System.Windows.Forms.GroupBox();
            this.propertyRangeLabel1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.propertyRangeLabel2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.columnTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_ChannelControl = new Mivotor.DDK.V2.CommonPages.Channels.ChannelControl();
            ((ISupportInitialize)(this.cellTemperature)).BeginInit();
            this.temperatureGroup.SuspendLayout();
            ((ISupportInitialize)(this.columnTemperature)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // dataCollectionRate
            // 
            this.dataCollectionRate.FormattingEnabled = true;
            resources.ApplyResources(this.dataCollectionRate, "dataCollectionRate");
            this.dataCollectionRate.Name = "dataCollectionRate";
            this.dataCollectionRate.SymbolPath = "Data_Collection_Rate";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // autozero
            // 
            this.autozero.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.autozero.FormattingEnabled = true;
            resources.ApplyResources(this.autozero, "autozero");
            this.autozero.Name = "autozero";
            // 
            // cellTemperature
            // 
            resources.ApplyResources(this.cellTemperature, "cellTemperature");
            this.cellTemperature.Name = "cellTemperature";
            this.cellTemperature.SymbolPath = "CellTemperature.Nominal";
            this.cellTemperature.Enter += new System.EventHandler(this.OnNumericUpDownControlEnter);
            // 
            // temperatureGroup
            // 
            this.temperatureGroup.Controls.Add(this.propertyRangeLabel1);
            this.temperatureGroup.Controls.Add(this.propertyRangeLabel2);
            this.temperatureGroup.Controls.Add(this.columnTemperature);
            this.temperatureGroup.Controls.Add(this.label7);
            this.temperatureGroup.Controls.Add(this.cellTemperature);
            this.temperatureGroup.Controls.Add(this.label2);
            resources.ApplyResources(this.temperatureGroup, "temperatureGroup");
            this.temperatureGroup.Name = "temperatureGroup";
            this.temperatureGroup.TabStop = false;
            // 
            // propertyRangeLabel1
            // 
            resources.ApplyResources(this.propertyRangeLabel1, "propertyRangeLabel1");
            this.propertyRangeLabel1.Name = "propertyRangeLabel1";
            this.propertyRangeLabel1.SymbolPath = "ColumnTemperature.Nominal";
            // 
            // propertyRangeLabel2
            // 
            resources.ApplyResources(this.propertyRangeLabel2, "propertyRangeLabel2");
            this.propertyRangeLabel2.Name = "propertyRangeLabel2";
            this.propertyRangeLabel2.SymbolPath = "CellTemperature.Nominal";
            // 
            // columnTemperature
            // 
            resources.ApplyResources(this.columnTemperature, "columnTemperature");
            this.columnTemperature.Name = "columnTemperature";
            this.columnTemperature.SymbolPath = "ColumnTemperature.Nominal";
            this.columnTemperature.Enter += new System.EventHandler(this.OnNumericUpDownControlEnter);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_ChannelControl
            // 
            resources.ApplyResources(this.m_ChannelControl, "m_ChannelControl");
            this.m_ChannelControl.Name = "m_ChannelControl";
            this.m_ChannelControl.NoDetector = false;
            // 
            // ECD_1Page
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ChannelControl);
            this.Controls.Add(this.temperatureGroup);
            this.Controls.Add(this.autozero);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dataCollectionRate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "ECD_1Page";
            ((ISupportInitialize)(this.cellTemperature)).EndInit();
            this.temperatureGroup.ResumeLayout(false);
            this.temperatureGroup.PerformLayout();
            ((ISupportInitialize)(this.columnTemperature)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Help topic set on the hosting page in Initialize.
        /// </summary>
        private const Chromeleon.Help.HelpTopicId EcdPageTopicId = (Chromeleon.Help.HelpTopicId)21000100;

        /// <summary>
        /// Index 0 is Yes and 1 is No; InitAutozero and CommitAutozero depend on this order.
        /// </summary>
        private readonly string[] m_AutozeroChoices = new string[] { "Yes", "No" };

        private IDetector       m_Detector;
        private IEditMethod     m_EditMethod;
        private IPage           m_Page;

        /// <summary>
        /// Cache for AutozeroPath; null until it is first read.
        /// </summary>
        private string          m_AutozeroPath;

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private PropertyStepComboBox dataCollectionRate;
        private Label label4;
        private ComboBox autozero;
        private PropertyStepNumericUpDown cellTemperature;
        private GroupBox temperatureGroup;
        private PropertyStepNumericUpDown columnTemperature;
        private Label label7;
        private PropertyRangeLabel propertyRangeLabel1;
        private PropertyRangeLabel propertyRangeLabel2;
        private Mivotor.DDK.V2.CommonPages.Channels.ChannelControl m_ChannelControl;
    }
}
