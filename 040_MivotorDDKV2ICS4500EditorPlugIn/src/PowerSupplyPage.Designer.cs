namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
    partial class PowerSupplyPage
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerSupplyPage));
            this.powerSupplyComponent1 = new PowerSupplyComponent();
            this.powerSupplyComponent2 = new PowerSupplyComponent();
            this.SuspendLayout();
            // 
            // powerSupplyComponent1
            // 
            this.powerSupplyComponent1.ComponentName = "<Name>";
            this.powerSupplyComponent1.DeviceName = null;
            this.powerSupplyComponent1.DeviceSymbolPath = null;
            resources.ApplyResources(this.powerSupplyComponent1, "powerSupplyComponent1");
            this.powerSupplyComponent1.Name = "powerSupplyComponent1";
            this.powerSupplyComponent1.ParameterName = "Parameter";
            // 
            // powerSupplyComponent2
            // 
            this.powerSupplyComponent2.ComponentName = "<Name>";
            this.powerSupplyComponent2.DeviceName = null;
            this.powerSupplyComponent2.DeviceSymbolPath = null;
            resources.ApplyResources(this.powerSupplyComponent2, "powerSupplyComponent2");
            this.powerSupplyComponent2.Name = "powerSupplyComponent2";
            this.powerSupplyComponent2.ParameterName = "Parameter";
            // 
            // PowerSupplyPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.powerSupplyComponent2);
            this.Controls.Add(this.powerSupplyComponent1);
            this.Name = "PowerSupplyPage";
            this.ResumeLayout(false);
        }

        #endregion

        private PowerSupplyComponent powerSupplyComponent1;
        private PowerSupplyComponent powerSupplyComponent2;
    }
}
