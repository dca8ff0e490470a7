/*
 * Borderless popup that lists a command step's parameters in a property grid and closes itself on
 * the close button, when it loses activation, or when focus leaves it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  public class CommandStepParameterForm : Form {
    private ICommandStep m_CommandStep;

    #region Windows Form Designer generated code

    /// <summary>Required designer variable.</summary>
    private System.ComponentModel.IContainer components = null;

    private InternalComponents.CommandStepPropertyGrid m_CommandStepPropertyGrid;
    private Button m_butClose;

    #endregion

    #region Public Properties

    public CommandStepParameterForm() {
      InitializeComponent();
      m_CommandStepPropertyGrid.ShowColumnHeaders = true;
    }

    public ICommandStep CommandStep {
      get {
        return m_CommandStep;
      }

      // The value must not be null, because its Parameters are handed straight to the property
      // grid.
      set {
        m_CommandStep = value;
        m_CommandStepPropertyGrid.Parameters = m_CommandStep.Parameters;
      }
    }

    #endregion Public Properties

    #region Event Handlers

    private void OnClick_Close(object sender, EventArgs e) {
      Close();
    }

    /// <summary>
    /// Both Deactivate and Leave come here, so activating anything outside the popup dismisses it.
    /// </summary>
    private void OnLeave(object sender, EventArgs e) {
      Close();
    }

    #endregion Event Handlers

    #region IDisposable Members

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion IDisposable Members

    #region Component Designer generated code

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandStepParameterForm));
      m_CommandStepPropertyGrid = new InternalComponents.CommandStepPropertyGrid();
      m_butClose = new Button();
      Panel m_Panel = new Panel();
      m_Panel.SuspendLayout();
      SuspendLayout();
      // 
      // m_Panel
      // 
      m_Panel.BorderStyle = BorderStyle.FixedSingle;
      m_Panel.Controls.Add(m_CommandStepPropertyGrid);
      m_Panel.Controls.Add(m_butClose);
      resources.ApplyResources(m_Panel, "m_Panel");
      m_Panel.Name = "m_Panel";
      // 
      // m_CommandStepPropertyGrid
      // 
      resources.ApplyResources(m_CommandStepPropertyGrid, "m_CommandStepPropertyGrid");
      m_CommandStepPropertyGrid.Name = "m_CommandStepPropertyGrid";
      // 
      // m_butClose
      // 
      m_butClose.DialogResult = DialogResult.Cancel;
      m_butClose.Image = InternalComponents.Properties.Resources.Group_Close_16x16;
      resources.ApplyResources(m_butClose, "m_butClose");
      m_butClose.Name = "m_butClose";
      m_butClose.UseVisualStyleBackColor = true;
      m_butClose.Click += new System.EventHandler(OnClick_Close);
      // 
      // CommandStepParameterForm
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_Panel);
      FormBorderStyle = FormBorderStyle.None;
      Name = "CommandStepParameterForm";
      Deactivate += new System.EventHandler(OnLeave);
      Leave += new System.EventHandler(OnLeave);
      m_Panel.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion
  }
}
