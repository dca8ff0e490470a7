using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn {
	partial class InjectorSelectionPage {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InjectorSelectionPage));
            this.m_ListBoxInjectors = new System.Windows.Forms.ListBox();
            System.Windows.Forms.Label labelInfo;
            System.Windows.Forms.Label labelInjectUsing;
            labelInfo = new System.Windows.Forms.Label();
            labelInjectUsing = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            resources.ApplyResources(labelInfo, "labelInfo");
            labelInfo.Name = "labelInfo";
            // 
            // labelInjectUsing
            // 
            resources.ApplyResources(labelInjectUsing, "labelInjectUsing");
            labelInjectUsing.Name = "labelInjectUsing";
            // 
            // m_ListBoxInjectors
            // 
            this.m_ListBoxInjectors.FormattingEnabled = true;
            resources.ApplyResources(this.m_ListBoxInjectors, "m_ListBoxInjectors");
            this.m_ListBoxInjectors.Name = "m_ListBoxInjectors";
            // 
            // InjectorSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ListBoxInjectors);
            this.Controls.Add(labelInjectUsing);
            this.Controls.Add(labelInfo);
            this.Name = "InjectorSelectionPage";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion //Component Designer generated code

		ListBox m_ListBoxInjectors;
	}
}
