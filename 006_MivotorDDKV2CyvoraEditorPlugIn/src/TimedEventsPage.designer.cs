namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class TimedEventsPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimedEventsPage));
            this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_InitialStateFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_RunTimeSeparatorLine = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TableLayout
            // 
            resources.ApplyResources(this.m_TableLayout, "m_TableLayout");
            this.m_TableLayout.Controls.Add(this.m_InitialStateFlowPanel, 0, 0);
            this.m_TableLayout.Controls.Add(this.m_RunTimeSeparatorLine, 0, 1);
            this.m_TableLayout.Name = "m_TableLayout";
            // 
            // m_InitialStateFlowPanel
            // 
            resources.ApplyResources(this.m_InitialStateFlowPanel, "m_InitialStateFlowPanel");
            this.m_InitialStateFlowPanel.Name = "m_InitialStateFlowPanel";
            // 
            // m_RunTimeSeparatorLine
            // 
            resources.ApplyResources(this.m_RunTimeSeparatorLine, "m_RunTimeSeparatorLine");
            this.m_RunTimeSeparatorLine.BackColor = System.Drawing.Color.Transparent;
            this.m_RunTimeSeparatorLine.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_RunTimeSeparatorLine.LineColor = System.Drawing.Color.LightGray;
            this.m_RunTimeSeparatorLine.Name = "m_RunTimeSeparatorLine";
            this.m_RunTimeSeparatorLine.TabStop = false;
            // 
            // TimedEventsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayout);
            this.Name = "TimedEventsPage";
            this.m_TableLayout.ResumeLayout(false);
            this.m_TableLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_RunTimeSeparatorLine;
        private System.Windows.Forms.TableLayoutPanel m_TableLayout;
        private System.Windows.Forms.FlowLayoutPanel m_InitialStateFlowPanel;
    }
}
