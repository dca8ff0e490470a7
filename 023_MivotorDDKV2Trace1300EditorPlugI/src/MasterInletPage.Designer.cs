namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    partial class MasterInletPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicates whether managed resources should be released.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_LviAssistantProcess != null)
                {
                    m_LviAssistantProcess.Kill();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterInletPage));
            this.checkBoUseInlet = new System.Windows.Forms.CheckBox();
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.btnDefaultMethod = new System.Windows.Forms.Button();
            this.leftPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lowerLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.middleLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.upperLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rightPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lowerRightPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ptvRampPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label10 = new System.Windows.Forms.Label();
            this.m_TextBoxCleanRate = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxCleanTemp = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxCleanTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxCleanFlow = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.m_TextBoxTransPressure = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxTransRate = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxTransTemp = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxTransTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_TextBoxEvapPressure = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxEvapRate = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxEvapTemp = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxEvapTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxEvapFlow = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_CheckBoxInjEvapBackflush = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_TextBoxInjPressure = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxInjTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxInjFlow = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.labelPressure = new System.Windows.Forms.Label();
            this.labelTempRate = new System.Windows.Forms.Label();
            this.labelTemp = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelFlow = new System.Windows.Forms.Label();
            this.labelBackflush = new System.Windows.Forms.Label();
            this.m_CheckBoxCleanBackflush = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.upperRightPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mainPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.ptvRampPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoUseInlet
            // 
            resources.ApplyResources(this.checkBoUseInlet, "checkBoUseInlet");
            this.checkBoUseInlet.Name = "checkBoUseInlet";
            this.checkBoUseInlet.UseVisualStyleBackColor = true;
            this.checkBoUseInlet.CheckedChanged += new System.EventHandler(this.checkBoUseInlet_CheckedChanged);
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.btnDefaultMethod, 1, 0);
            this.mainPanel.Controls.Add(this.checkBoUseInlet, 0, 0);
            this.mainPanel.Controls.Add(this.leftPanel, 0, 1);
            this.mainPanel.Controls.Add(this.rightPanel, 1, 1);
            this.mainPanel.Name = "mainPanel";
            // 
            // btnDefaultMethod
            // 
            resources.ApplyResources(this.btnDefaultMethod, "btnDefaultMethod");
            this.btnDefaultMethod.Name = "btnDefaultMethod";
            this.btnDefaultMethod.UseVisualStyleBackColor = true;
            this.btnDefaultMethod.Click += new System.EventHandler(this.btnDefaultMethod_Click);
            // 
            // leftPanel
            // 
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Controls.Add(this.lowerLeftPanel, 0, 2);
            this.leftPanel.Controls.Add(this.middleLeftPanel, 0, 1);
            this.leftPanel.Controls.Add(this.upperLeftPanel, 0, 0);
            this.leftPanel.Name = "leftPanel";
            // 
            // lowerLeftPanel
            // 
            resources.ApplyResources(this.lowerLeftPanel, "lowerLeftPanel");
            this.lowerLeftPanel.Name = "lowerLeftPanel";
            // 
            // middleLeftPanel
            // 
            resources.ApplyResources(this.middleLeftPanel, "middleLeftPanel");
            this.middleLeftPanel.Name = "middleLeftPanel";
            // 
            // upperLeftPanel
            // 
            resources.ApplyResources(this.upperLeftPanel, "upperLeftPanel");
            this.upperLeftPanel.Name = "upperLeftPanel";
            // 
            // rightPanel
            // 
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Controls.Add(this.lowerRightPanel, 0, 2);
            this.rightPanel.Controls.Add(this.ptvRampPanel, 0, 1);
            this.rightPanel.Controls.Add(this.upperRightPanel, 0, 0);
            this.rightPanel.Name = "rightPanel";
            // 
            // lowerRightPanel
            // 
            resources.ApplyResources(this.lowerRightPanel, "lowerRightPanel");
            this.lowerRightPanel.Name = "lowerRightPanel";
            // 
            // ptvRampPanel
            // 
            resources.ApplyResources(this.ptvRampPanel, "ptvRampPanel");
            this.ptvRampPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.ptvRampPanel.Controls.Add(this.label10, 0, 4);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxCleanRate, 2, 4);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxCleanTemp, 3, 4);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxCleanTime, 4, 4);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxCleanFlow, 5, 4);
            this.ptvRampPanel.Controls.Add(this.label9, 0, 3);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxTransPressure, 1, 3);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxTransRate, 2, 3);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxTransTemp, 3, 3);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxTransTime, 4, 3);
            this.ptvRampPanel.Controls.Add(this.label8, 0, 2);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxEvapPressure, 1, 2);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxEvapRate, 2, 2);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxEvapTemp, 3, 2);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxEvapTime, 4, 2);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxEvapFlow, 5, 2);
            this.ptvRampPanel.Controls.Add(this.m_CheckBoxInjEvapBackflush, 6, 1);
            this.ptvRampPanel.Controls.Add(this.label7, 0, 1);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxInjPressure, 1, 1);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxInjTime, 4, 1);
            this.ptvRampPanel.Controls.Add(this.m_TextBoxInjFlow, 5, 1);
            this.ptvRampPanel.Controls.Add(this.labelPressure, 1, 0);
            this.ptvRampPanel.Controls.Add(this.labelTempRate, 2, 0);
            this.ptvRampPanel.Controls.Add(this.labelTemp, 3, 0);
            this.ptvRampPanel.Controls.Add(this.labelTime, 4, 0);
            this.ptvRampPanel.Controls.Add(this.labelFlow, 5, 0);
            this.ptvRampPanel.Controls.Add(this.labelBackflush, 6, 0);
            this.ptvRampPanel.Controls.Add(this.m_CheckBoxCleanBackflush, 6, 4);
            this.ptvRampPanel.Name = "ptvRampPanel";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // m_TextBoxCleanRate
            // 
            resources.ApplyResources(this.m_TextBoxCleanRate, "m_TextBoxCleanRate");
            this.m_TextBoxCleanRate.Name = "m_TextBoxCleanRate";
            this.m_TextBoxCleanRate.SymbolPath = "CleanRamp";
            // 
            // m_TextBoxCleanTemp
            // 
            resources.ApplyResources(this.m_TextBoxCleanTemp, "m_TextBoxCleanTemp");
            this.m_TextBoxCleanTemp.Name = "m_TextBoxCleanTemp";
            this.m_TextBoxCleanTemp.SymbolPath = "CleanTemperature";
            // 
            // m_TextBoxCleanTime
            // 
            resources.ApplyResources(this.m_TextBoxCleanTime, "m_TextBoxCleanTime");
            this.m_TextBoxCleanTime.Name = "m_TextBoxCleanTime";
            this.m_TextBoxCleanTime.SymbolPath = "CleanTime";
            // 
            // m_TextBoxCleanFlow
            // 
            resources.ApplyResources(this.m_TextBoxCleanFlow, "m_TextBoxCleanFlow");
            this.m_TextBoxCleanFlow.Name = "m_TextBoxCleanFlow";
            this.m_TextBoxCleanFlow.SymbolPath = "CleanFlow";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_TextBoxTransPressure
            // 
            resources.ApplyResources(this.m_TextBoxTransPressure, "m_TextBoxTransPressure");
            this.m_TextBoxTransPressure.Name = "m_TextBoxTransPressure";
            this.m_TextBoxTransPressure.SymbolPath = "TransferPressure";
            // 
            // m_TextBoxTransRate
            // 
            resources.ApplyResources(this.m_TextBoxTransRate, "m_TextBoxTransRate");
            this.m_TextBoxTransRate.Name = "m_TextBoxTransRate";
            this.m_TextBoxTransRate.SymbolPath = "TransferRamp";
            // 
            // m_TextBoxTransTemp
            // 
            resources.ApplyResources(this.m_TextBoxTransTemp, "m_TextBoxTransTemp");
            this.m_TextBoxTransTemp.Name = "m_TextBoxTransTemp";
            this.m_TextBoxTransTemp.SymbolPath = "TransferTemperature";
            // 
            // m_TextBoxTransTime
            // 
            resources.ApplyResources(this.m_TextBoxTransTime, "m_TextBoxTransTime");
            this.m_TextBoxTransTime.Name = "m_TextBoxTransTime";
            this.m_TextBoxTransTime.SymbolPath = "TransferTime";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_TextBoxEvapPressure
            // 
            resources.ApplyResources(this.m_TextBoxEvapPressure, "m_TextBoxEvapPressure");
            this.m_TextBoxEvapPressure.Name = "m_TextBoxEvapPressure";
            this.m_TextBoxEvapPressure.SymbolPath = "EvapPressure";
            // 
            // m_TextBoxEvapRate
            // 
            resources.ApplyResources(this.m_TextBoxEvapRate, "m_TextBoxEvapRate");
            this.m_TextBoxEvapRate.Name = "m_TextBoxEvapRate";
            this.m_TextBoxEvapRate.SymbolPath = "EvapRamp";
            this.m_TextBoxEvapRate.EnabledChanged += new System.EventHandler(this.UpdatePTVGridEnabledState);
            // 
            // m_TextBoxEvapTemp
            // 
            resources.ApplyResources(this.m_TextBoxEvapTemp, "m_TextBoxEvapTemp");
            this.m_TextBoxEvapTemp.Name = "m_TextBoxEvapTemp";
            this.m_TextBoxEvapTemp.SymbolPath = "EvapTemperature";
            // 
            // m_TextBoxEvapTime
            // 
            resources.ApplyResources(this.m_TextBoxEvapTime, "m_TextBoxEvapTime");
            this.m_TextBoxEvapTime.Name = "m_TextBoxEvapTime";
            this.m_TextBoxEvapTime.SymbolPath = "EvapTime";
            // 
            // m_TextBoxEvapFlow
            // 
            resources.ApplyResources(this.m_TextBoxEvapFlow, "m_TextBoxEvapFlow");
            this.m_TextBoxEvapFlow.Name = "m_TextBoxEvapFlow";
            this.m_TextBoxEvapFlow.SymbolPath = "EvapFlow";
            // 
            // m_CheckBoxInjEvapBackflush
            // 
            resources.ApplyResources(this.m_CheckBoxInjEvapBackflush, "m_CheckBoxInjEvapBackflush");
            this.m_CheckBoxInjEvapBackflush.Name = "m_CheckBoxInjEvapBackflush";
            this.ptvRampPanel.SetRowSpan(this.m_CheckBoxInjEvapBackflush, 2);
            this.m_CheckBoxInjEvapBackflush.SymbolPath = "InjEvapBackflushCtrl";
            this.m_CheckBoxInjEvapBackflush.ThreeState = true;
            this.m_CheckBoxInjEvapBackflush.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_TextBoxInjPressure
            // 
            resources.ApplyResources(this.m_TextBoxInjPressure, "m_TextBoxInjPressure");
            this.m_TextBoxInjPressure.Name = "m_TextBoxInjPressure";
            this.m_TextBoxInjPressure.SymbolPath = "InjectPressure";
            this.m_TextBoxInjPressure.EnabledChanged += new System.EventHandler(this.UpdatePTVGridEnabledState);
            // 
            // m_TextBoxInjTime
            // 
            resources.ApplyResources(this.m_TextBoxInjTime, "m_TextBoxInjTime");
            this.m_TextBoxInjTime.Name = "m_TextBoxInjTime";
            this.m_TextBoxInjTime.SymbolPath = "InjectTime";
            // 
            // m_TextBoxInjFlow
            // 
            resources.ApplyResources(this.m_TextBoxInjFlow, "m_TextBoxInjFlow");
            this.m_TextBoxInjFlow.Name = "m_TextBoxInjFlow";
            this.m_TextBoxInjFlow.SymbolPath = "InjectionFlow";
            // 
            // labelPressure
            // 
            resources.ApplyResources(this.labelPressure, "labelPressure");
            this.labelPressure.Name = "labelPressure";
            // 
            // labelTempRate
            // 
            resources.ApplyResources(this.labelTempRate, "labelTempRate");
            this.labelTempRate.Name = "labelTempRate";
            // 
            // labelTemp
            // 
            resources.ApplyResources(this.labelTemp, "labelTemp");
            this.labelTemp.Name = "labelTemp";
            // 
            // labelTime
            // 
            resources.ApplyResources(this.labelTime, "labelTime");
            this.labelTime.Name = "labelTime";
            // 
            // labelFlow
            // 
            resources.ApplyResources(this.labelFlow, "labelFlow");
            this.labelFlow.Name = "labelFlow";
            // 
            // labelBackflush
            // 
            resources.ApplyResources(this.labelBackflush, "labelBackflush");
            this.labelBackflush.Name = "labelBackflush";
            // 
            // m_CheckBoxCleanBackflush
            // 
            resources.ApplyResources(this.m_CheckBoxCleanBackflush, "m_CheckBoxCleanBackflush");
            this.m_CheckBoxCleanBackflush.Name = "m_CheckBoxCleanBackflush";
            this.m_CheckBoxCleanBackflush.SymbolPath = "CleanBackflushCtrl";
            this.m_CheckBoxCleanBackflush.ThreeState = true;
            this.m_CheckBoxCleanBackflush.UseVisualStyleBackColor = true;
            // 
            // upperRightPanel
            // 
            resources.ApplyResources(this.upperRightPanel, "upperRightPanel");
            this.upperRightPanel.Name = "upperRightPanel";
            // 
            // MasterInletPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Name = "MasterInletPage";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.ptvRampPanel.ResumeLayout(false);
            this.ptvRampPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private System.Windows.Forms.CheckBox checkBoUseInlet;
        private System.Windows.Forms.TableLayoutPanel mainPanel;
        private System.Windows.Forms.TableLayoutPanel leftPanel;
        private System.Windows.Forms.FlowLayoutPanel middleLeftPanel;
        private System.Windows.Forms.FlowLayoutPanel upperLeftPanel;
        private System.Windows.Forms.TableLayoutPanel rightPanel;
        private System.Windows.Forms.FlowLayoutPanel lowerRightPanel;
        private System.Windows.Forms.TableLayoutPanel ptvRampPanel;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxCleanBackflush;
        private System.Windows.Forms.Label label10;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxCleanRate;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxCleanTemp;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxCleanTime;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxCleanFlow;
        private System.Windows.Forms.Label label9;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTransPressure;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTransRate;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTransTemp;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxTransTime;
        private System.Windows.Forms.Label label8;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEvapPressure;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEvapRate;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEvapTemp;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEvapTime;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxEvapFlow;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_CheckBoxInjEvapBackflush;
        private System.Windows.Forms.Label label7;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxInjPressure;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxInjTime;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxInjFlow;
        private System.Windows.Forms.Label labelPressure;
        private System.Windows.Forms.Label labelTempRate;
        private System.Windows.Forms.Label labelTemp;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.Label labelFlow;
        private System.Windows.Forms.Label labelBackflush;
        private System.Windows.Forms.FlowLayoutPanel upperRightPanel;
        private System.Windows.Forms.FlowLayoutPanel lowerLeftPanel;
        private System.Windows.Forms.Button btnDefaultMethod;

    }
}
