namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class DetectorTimedEventsPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectorTimedEventsPage));
            this.SuspendLayout();
            // 
            // DetectorTimedEventsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DetectorTimedEventsPage";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
