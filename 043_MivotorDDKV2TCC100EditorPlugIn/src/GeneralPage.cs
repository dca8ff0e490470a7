/*
 * Binds the temperature-control page of the instrument-method editor. The designer ties each text
 * box, range label and the check box to a symbol path. Initialize then sets the help topic and
 * allows three check-box states only in device-editing mode. It also gives an EnableController,
 * built on the check box's controller, the text boxes, labels and range labels to govern. Finally,
 * it links the lower-limit, upper-limit and nominal text boxes to the Temperature symbol through a
 * MinMaxNominalController.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
#endregion

namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    public class GeneralPage : UserControl, IInitPage
    {
        /// <summary>
        /// Created in Initialize from the temperature-control check box's controller; holds the
        /// list of controls it governs.
        /// </summary>
        private EnableController m_EnableController;
        #region Constructor

        public GeneralPage()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Created in Initialize over the Temperature symbol and the lower, upper and nominal text
        /// box controllers.
        /// </summary>
        private MinMaxNominalController m_TemperatureController;
        #region IInitPage Members

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as IPageHelpSupport).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.GeneralPage;
            
            // Replaces the ThreeState value of true set in InitializeComponent: outside EditDevice
            // mode, the box has only two states.
            m_TempControlCheckBox.ThreeState = (editMethod.Mode == EditMode.EditDevice); // Refer to DDK Guide "Default, Three-State Boolean Properties"

            // Assign the enable/disable controller for controlling the properties on the general page
            m_EnableController = new EnableController(page.Component, m_TempControlCheckBox.Controller);
            // Only the input text boxes go into this first batch; the MinMaxNominalController is
            // built before the labels are added.
            m_EnableController.ControlledItems.AddRange(new Control[] {m_TextBoxLowerLimit,
                m_TextBoxUpperLimit,
                m_TextBoxNominal,
                m_TextBoxEquilibrationTime,
                m_TextBoxReadyTempDelta });

            // Initialize the validation ranges for the Temperature properties
            m_TemperatureController = new MinMaxNominalController(page.Component, page.Component.Symbol.Child("Temperature"),
                m_TextBoxLowerLimit.Controller, m_TextBoxUpperLimit.Controller, m_TextBoxNominal.Controller);
            // Labels and range labels are added to the same controlled list, so they follow the
            // same enable state as the inputs they describe.
            m_EnableController.ControlledItems.AddRange(new Control[] {m_LabelLowerLimit, 
                m_LabelUpperLimit,
                m_LabelTemperature,
                m_LabelEquilibrationTime,
                m_LabelReadyTempDelta,
                m_RangeLabelLowerLimit,
                m_RangeLabelUpperLimit,
                m_RangeLabelNominalTemperature,
                m_RangeLabelEquilibrationTime,
                m_RangeLabelReadyTempDelta});
        }
        #endregion

        #region Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPage));
            this.m_LabelTemperature = new System.Windows.Forms.Label();
            this.m_LabelLowerLimit = new System.Windows.Forms.Label();
            this.m_LabelEquilibrationTime = new System.Windows.Forms.Label();
            this.m_LabelReadyTempDelta = new System.Windows.Forms.Label();
            this.m_TempControlCheckBox = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_LabelUpperLimit = new System.Windows.Forms.Label();
            this.m_TextBoxEquilibrationTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxReadyTempDelta = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_RangeLabelNominalTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelLowerLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelUpperLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelEquilibrationTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelReadyTempDelta = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_TextBoxNominal = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxLowerLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxUpperLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.SuspendLayout();
            // 
            // m_LabelTemperature
            // 
            resources.ApplyResources(this.m_LabelTemperature, "m_LabelTemperature");
            this.m_LabelTemperature.Name = "m_LabelTemperature";
            // 
            // m_LabelLowerLimit
            // 
            resources.ApplyResources(this.m_LabelLowerLimit, "m_LabelLowerLimit");
            this.m_LabelLowerLimit.Name = "m_LabelLowerLimit";
            // 
            // m_LabelEquilibrationTime
            // 
            resources.ApplyResources(this.m_LabelEquilibrationTime, "m_LabelEquilibrationTime");
            this.m_LabelEquilibrationTime.Name = "m_LabelEquilibrationTime";
            // 
            // m_LabelReadyTempDelta
            // 
            resources.ApplyResources(this.m_LabelReadyTempDelta, "m_LabelReadyTempDelta");
            this.m_LabelReadyTempDelta.Name = "m_LabelReadyTempDelta";
            // 
            // m_TempControlCheckBox
            // 
            resources.ApplyResources(this.m_TempControlCheckBox, "m_TempControlCheckBox");
            this.m_TempControlCheckBox.Name = "m_TempControlCheckBox";
            this.m_TempControlCheckBox.SymbolPath = "TempCtrl";
            this.m_TempControlCheckBox.ThreeState = true;
            this.m_TempControlCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_LabelUpperLimit
            // 
            resources.ApplyResources(this.m_LabelUpperLimit, "m_LabelUpperLimit");
            this.m_LabelUpperLimit.Name = "m_LabelUpperLimit";
            // 
            // m_TextBoxEquilibrationTime
            // 
            this.m_TextBoxEquilibrationTime.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxEquilibrationTime, "m_TextBoxEquilibrationTime");
            this.m_TextBoxEquilibrationTime.Name = "m_TextBoxEquilibrationTime";
            this.m_TextBoxEquilibrationTime.SymbolInfoToolTip = null;
            this.m_TextBoxEquilibrationTime.SymbolPath = "EquilibrationTime";
            // 
            // m_TextBoxReadyTempDelta
            // 
            this.m_TextBoxReadyTempDelta.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxReadyTempDelta, "m_TextBoxReadyTempDelta");
            this.m_TextBoxReadyTempDelta.Name = "m_TextBoxReadyTempDelta";
            this.m_TextBoxReadyTempDelta.SymbolInfoToolTip = null;
            this.m_TextBoxReadyTempDelta.SymbolPath = "ReadyTempDelta";
            // 
            // m_RangeLabelNominalTemperature
            // 
            resources.ApplyResources(this.m_RangeLabelNominalTemperature, "m_RangeLabelNominalTemperature");
            this.m_RangeLabelNominalTemperature.Name = "m_RangeLabelNominalTemperature";
            this.m_RangeLabelNominalTemperature.SymbolPath = "Temperature.Nominal";
            // 
            // m_RangeLabelLowerLimit
            // 
            resources.ApplyResources(this.m_RangeLabelLowerLimit, "m_RangeLabelLowerLimit");
            this.m_RangeLabelLowerLimit.Name = "m_RangeLabelLowerLimit";
            this.m_RangeLabelLowerLimit.SymbolPath = "Temperature.LowerLimit";
            // 
            // m_RangeLabelUpperLimit
            // 
            resources.ApplyResources(this.m_RangeLabelUpperLimit, "m_RangeLabelUpperLimit");
            this.m_RangeLabelUpperLimit.Name = "m_RangeLabelUpperLimit";
            this.m_RangeLabelUpperLimit.SymbolPath = "Temperature.UpperLimit";
            // 
            // m_RangeLabelEquilibrationTime
            // 
            resources.ApplyResources(this.m_RangeLabelEquilibrationTime, "m_RangeLabelEquilibrationTime");
            this.m_RangeLabelEquilibrationTime.Name = "m_RangeLabelEquilibrationTime";
            this.m_RangeLabelEquilibrationTime.SymbolPath = "EquilibrationTime";
            // 
            // m_RangeLabelReadyTempDelta
            // 
            resources.ApplyResources(this.m_RangeLabelReadyTempDelta, "m_RangeLabelReadyTempDelta");
            this.m_RangeLabelReadyTempDelta.Name = "m_RangeLabelReadyTempDelta";
            this.m_RangeLabelReadyTempDelta.SymbolPath = "ReadyTempDelta";
            // 
            // m_TextBoxNominal
            // 
            this.m_TextBoxNominal.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxNominal, "m_TextBoxNominal");
            this.m_TextBoxNominal.Name = "m_TextBoxNominal";
            this.m_TextBoxNominal.SymbolInfoToolTip = null;
            this.m_TextBoxNominal.SymbolPath = "Temperature.Nominal";
            // 
            // m_TextBoxLowerLimit
            // 
            this.m_TextBoxLowerLimit.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxLowerLimit, "m_TextBoxLowerLimit");
            this.m_TextBoxLowerLimit.Name = "m_TextBoxLowerLimit";
            this.m_TextBoxLowerLimit.SymbolInfoToolTip = null;
            this.m_TextBoxLowerLimit.SymbolPath = "Temperature.LowerLimit";
            // 
            // m_TextBoxUpperLimit
            // 
            this.m_TextBoxUpperLimit.HasInfoProvider = true;
            resources.ApplyResources(this.m_TextBoxUpperLimit, "m_TextBoxUpperLimit");
            this.m_TextBoxUpperLimit.Name = "m_TextBoxUpperLimit";
            this.m_TextBoxUpperLimit.SymbolInfoToolTip = null;
            this.m_TextBoxUpperLimit.SymbolPath = "Temperature.UpperLimit";
            // 
            // GeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.m_TempControlCheckBox);
            this.Controls.Add(this.m_TextBoxNominal);
            this.Controls.Add(this.m_TextBoxLowerLimit);
            this.Controls.Add(this.m_TextBoxUpperLimit);
            this.Controls.Add(this.m_TextBoxEquilibrationTime);
            this.Controls.Add(this.m_TextBoxReadyTempDelta);
            this.Controls.Add(this.m_RangeLabelReadyTempDelta);
            this.Controls.Add(this.m_RangeLabelEquilibrationTime);
            this.Controls.Add(this.m_RangeLabelUpperLimit);
            this.Controls.Add(this.m_RangeLabelLowerLimit);
            this.Controls.Add(this.m_RangeLabelNominalTemperature);
            this.Controls.Add(this.m_LabelEquilibrationTime);
            this.Controls.Add(this.m_LabelReadyTempDelta);
            this.Controls.Add(this.m_LabelUpperLimit);
            this.Controls.Add(this.m_LabelLowerLimit);
            this.Controls.Add(this.m_LabelTemperature);
            this.Name = "GeneralPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Bound to the TempCtrl symbol; its controller drives m_EnableController.
        /// </summary>
        private PropertyStepCheckBox m_TempControlCheckBox;
        private System.Windows.Forms.Label m_LabelUpperLimit;
        private PropertyStepTextBox m_TextBoxEquilibrationTime;
        private PropertyStepTextBox m_TextBoxReadyTempDelta;
        private PropertyRangeLabel m_RangeLabelNominalTemperature;
        private PropertyRangeLabel m_RangeLabelLowerLimit;
        private PropertyRangeLabel m_RangeLabelUpperLimit;
        private PropertyRangeLabel m_RangeLabelEquilibrationTime;
        private PropertyRangeLabel m_RangeLabelReadyTempDelta;
        private System.Windows.Forms.Label m_LabelTemperature;
        private System.Windows.Forms.Label m_LabelLowerLimit;
        private System.Windows.Forms.Label m_LabelEquilibrationTime;
        private System.Windows.Forms.Label m_LabelReadyTempDelta;
        /// <summary>
        /// The nominal, lower and upper boxes are bound to children of Temperature, and their
        /// controllers are handed to m_TemperatureController.
        /// </summary>
        private PropertyStepTextBox m_TextBoxNominal;
        private PropertyStepTextBox m_TextBoxLowerLimit;
        private PropertyStepTextBox m_TextBoxUpperLimit;

        #endregion
    }
}
