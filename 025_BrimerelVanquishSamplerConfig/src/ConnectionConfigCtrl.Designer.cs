namespace Brimerel.Vanquish.Sampler.Config
{
    partial class ConnectionConfigCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionConfigCtrl));
            this.grBoConnectionCtrl = new System.Windows.Forms.GroupBox();
            this.cB_ExternalRackTransfer = new System.Windows.Forms.CheckBox();
            this.rS232ConfigControl = new Brimerel.Vanquish.Utils.Controls.RS232ConfigControl();
            this.chBoCharger = new System.Windows.Forms.CheckBox();
            this.usbConfigControl = new Brimerel.Vanquish.Utils.Controls.USBConfigControl();
            this.chBoVirtualMode = new System.Windows.Forms.CheckBox();
            this.lbDeviceType = new System.Windows.Forms.Label();
            this.coBo_DeviceType = new System.Windows.Forms.ComboBox();
            this.grBoConnectionCtrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // grBoConnectionCtrl
            // 
            this.grBoConnectionCtrl.Controls.Add(this.cB_ExternalRackTransfer);
            this.grBoConnectionCtrl.Controls.Add(this.lbDeviceType);
            this.grBoConnectionCtrl.Controls.Add(this.coBo_DeviceType);
            this.grBoConnectionCtrl.Controls.Add(this.rS232ConfigControl);
            this.grBoConnectionCtrl.Controls.Add(this.chBoCharger);
            this.grBoConnectionCtrl.Controls.Add(this.usbConfigControl);
            this.grBoConnectionCtrl.Controls.Add(this.chBoVirtualMode);
            resources.ApplyResources(this.grBoConnectionCtrl, "grBoConnectionCtrl");
            this.grBoConnectionCtrl.Name = "grBoConnectionCtrl";
            this.grBoConnectionCtrl.TabStop = false;
            // 
            // cB_ExternalRackTransfer
            // 
            resources.ApplyResources(this.cB_ExternalRackTransfer, "cB_ExternalRackTransfer");
            this.cB_ExternalRackTransfer.Name = "cB_ExternalRackTransfer";
            this.cB_ExternalRackTransfer.UseVisualStyleBackColor = true;
            this.cB_ExternalRackTransfer.CheckedChanged += new System.EventHandler(this.cB_ExternalRackTransfer_CheckedChanged);
            // 
            // rS232ConfigControl
            // 
            resources.ApplyResources(this.rS232ConfigControl, "rS232ConfigControl");
            this.rS232ConfigControl.Name = "rS232ConfigControl";
            this.rS232ConfigControl.OnDialogStateUpdated += new Brimerel.Vanquish.Utils.DialogStateUpdate(this.rS232ConfigControl1_OnDialogStateUpdated);
            // 
            // chBoCharger
            // 
            resources.ApplyResources(this.chBoCharger, "chBoCharger");
            this.chBoCharger.Name = "chBoCharger";
            this.chBoCharger.UseVisualStyleBackColor = true;
            this.chBoCharger.CheckStateChanged += new System.EventHandler(this.chBoCharger_CheckStateChanged);
            // 
            // usbConfigControl
            // 
            resources.ApplyResources(this.usbConfigControl, "usbConfigControl");
            this.usbConfigControl.Name = "usbConfigControl";
            this.usbConfigControl.OnDialogStateUpdated += new Brimerel.Vanquish.Utils.DialogStateUpdate(this.usbConfigControl1_OnDialogStateUpdated);
            // 
            // chBoVirtualMode
            // 
            resources.ApplyResources(this.chBoVirtualMode, "chBoVirtualMode");
            this.chBoVirtualMode.Name = "chBoVirtualMode";
            this.chBoVirtualMode.UseVisualStyleBackColor = true;
            this.chBoVirtualMode.CheckStateChanged += new System.EventHandler(this.chBoVirtualMode_CheckStateChanged);
            // 
            // lbDeviceType
            // 
            resources.ApplyResources(this.lbDeviceType, "lbDeviceType");
            this.lbDeviceType.Name = "lbDeviceType";
            // 
            // coBo_DeviceType
            // 
            this.coBo_DeviceType.FormattingEnabled = true;
            resources.ApplyResources(this.coBo_DeviceType, "coBo_DeviceType");
            this.coBo_DeviceType.Name = "coBo_DeviceType";
            this.coBo_DeviceType.SelectedIndexChanged += new System.EventHandler(this.coBo_DeviceType_SelectedIndexChanged);
            // 
            // ConnectionConfigCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grBoConnectionCtrl);
            this.Name = "ConnectionConfigCtrl";
            this.Validating += new System.ComponentModel.CancelEventHandler(this.ConnectionConfigCtrl_Validating);
            this.grBoConnectionCtrl.ResumeLayout(false);
            this.grBoConnectionCtrl.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox grBoConnectionCtrl;
        private Utils.Controls.RS232ConfigControl rS232ConfigControl;
        private System.Windows.Forms.CheckBox chBoCharger;
        private Utils.Controls.USBConfigControl usbConfigControl;
        private System.Windows.Forms.CheckBox chBoVirtualMode;
        private System.Windows.Forms.ComboBox coBo_DeviceType;
        private System.Windows.Forms.Label lbDeviceType;
        private System.Windows.Forms.CheckBox cB_ExternalRackTransfer;
    }
}
