namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
    partial class TimeTablePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeTablePage));
            this.m_DetectorTTPage = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.DetectorTimeTablePage();
            this.SuspendLayout();
            // 
            // m_DetectorTTPage
            // 
            resources.ApplyResources(this.m_DetectorTTPage, "m_DetectorTTPage");
            this.m_DetectorTTPage.EnableController = null;
            this.m_DetectorTTPage.Name = "m_DetectorTTPage";
            this.m_DetectorTTPage.TableTitle = "";
            this.m_DetectorTTPage.OnVisibilityChanged += new System.EventHandler<Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.VisibilityChangedEventArgs>(this.TTable_VisibilityChanged);
            // 
            // TimeTablePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_DetectorTTPage);
            this.Name = "TimeTablePage";
            this.ResumeLayout(false);

        }

        #endregion

        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.DetectorTimeTablePage m_DetectorTTPage;
    }
}
