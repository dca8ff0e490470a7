/*
 * Time table page for the detector: it wraps a generic detector time table and two wavelength
 * combo boxes bound to the first detector channel. On validation it rejects the method when the
 * table has too many rows, or when a row's excitation wavelength is not below its emission
 * wavelength and both are positive. The constructor binds the controls, Initialize later hooks
 * validation into the page, and the inner table's visibility drives the page's own visibility.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn
{
  public class TimeTablePage : UserControl, IInitPage
  {
    /// <summary>
    /// Must be set by Initialize before the inner table reports a visibility change, since the
    /// handler writes through it.
    /// </summary>
    private IPage m_Page;
    private System.ComponentModel.IContainer components;
    private DetectorTimeTablePage m_DetectorTTPage;
    private PropertyStepComboBox m_ComboBoxExWavelength;
    private PropertyStepComboBox m_ComboBoxEmWavelength;

    /// <summary>
    /// Builds only the controls; the combo boxes keep their designer paths and the inner table is
    /// not initialized.
    /// </summary>
    public TimeTablePage(string driverId)
    {
      InitializeComponent();
    }

    public TimeTablePage(IDetector detector, IList<ChannelGridColumnInfo> propertiesToEdit)
    {
      InitializeComponent();
      m_DetectorTTPage.Init(detector, propertiesToEdit);
      // Without channels the combo boxes keep the designer paths set in InitializeComponent;
      // otherwise a first channel named X gives X.ExWavelength and X.EmWavelength.
      if (detector.Channels.Count > 0)
      {
        m_ComboBoxExWavelength.SymbolPath = detector.Channels[0].Name + "." +
            SymbolName.ExWavelength;
        m_ComboBoxEmWavelength.SymbolPath = detector.Channels[0].Name + "." +
            SymbolName.EmWavelength;
      }
    }

    public IPageEnableController EnableController
    {
      get 
      { 
        return m_DetectorTTPage.EnableController; 
      }
      set
      {
        m_DetectorTTPage.EnableController = value;
      }
    }

    #region IInitPage Members

    public void Initialize(IPage page, IEditMethod editMethod)
    {
      m_Page = page;
      m_Page.Component.PageValidationEvent += PageValidationEvent;
      IPageHelpSupport pageHelp = page as IPageHelpSupport;
      pageHelp.TopicId = Mivotor.Chromeleon.Help.HelpTopicId.TSP_FL_TimeTableChannelPage;
    }

    private void TTable_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
    {
      // Mirrors the inner table's visibility onto the page, so the page hides whenever the table
      // does.
      m_Page.Visible = e.Visible;
    }

    private void TTable_UpdateButtons(object sender, EventArgs e)
    {
    }

    private void TTable_GridRowAdded(object sender, EventArgs e)
    {
    }

    private void PageValidationEvent(object sender, PageValidationArgs e)
    {
      var gridRows = m_DetectorTTPage.GetGridRowValues();
      // Nine or more rows fail before any single row is checked.
      if (gridRows.Count > 8)
      {
        string message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
            Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn.Properties.Resources.TooManyWvlChanges);
        e.Fail(message);
        return;
      }

      foreach (var row in gridRows)
      {

        ICollection<ISymbolValue> symbolValues = row.Values;
        // Each row starts from the current combo box values and overrides them with any wavelength
        // the row itself sets, so a row that changes only the emission wavelength is checked
        // against the current excitation wavelength.
        double? ex = m_ComboBoxExWavelength.Controller.ValueAsDouble;
        double? em = m_ComboBoxEmWavelength.Controller.ValueAsDouble;

        /*
         * Check whether the excitation wavelength is not smaller than
         * the emission wavelength.
         */
        foreach (var val in symbolValues)
        {
          INumericSymbolValue numericValue = val as INumericSymbolValue;
          if (null != numericValue)
          {
            try
            {
              if (numericValue.Symbol.Name == SymbolName.ExWavelength)
              {
                ex = numericValue.Value;
              }

              if (numericValue.Symbol.Name == SymbolName.EmWavelength)
              {
                em = numericValue.Value;
              }
            }
            catch (FormatException exc)
            {
              e.Fail(exc.Message);
              return;
            }
            catch (OverflowException exc)
            {
              e.Fail(exc.Message);
              return;
            }
          }
        }
        // Runs once the row's values are read, and missing or non-positive wavelengths skip it.
        // Equal values fail: ex 300, em 300 is rejected; ex 280, em 300 passes.
        if (ex.HasValue && ex.Value > 0
            && em.HasValue && em.Value > 0
            && ex.Value >= em.Value)
        {
          string message = string.Format(CultureInfo.CurrentCulture,
              Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn.Properties.Resources.ExEmMismatch);
          e.Fail(message);
          return;
        }
      }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeTablePage));
      this.m_DetectorTTPage = new DetectorTimeTablePage();
      this.m_ComboBoxExWavelength = new PropertyStepComboBox();
      this.m_ComboBoxEmWavelength = new PropertyStepComboBox();
      this.SuspendLayout();
      // 
      // m_DetectorTTPage
      // 
      resources.ApplyResources(this.m_DetectorTTPage, "m_DetectorTTPage");
      this.m_DetectorTTPage.Name = "m_DetectorTTPage";
      this.m_DetectorTTPage.ShowChannelColumn = false;
      this.m_DetectorTTPage.TableTitle = "";
      this.m_DetectorTTPage.OnVisibilityChanged += new EventHandler<VisibilityChangedEventArgs>(this.TTable_VisibilityChanged);
      // 
      // m_ComboBoxExWavelength
      // 
      this.m_ComboBoxExWavelength.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxExWavelength, "m_ComboBoxExWavelength");
      this.m_ComboBoxExWavelength.Name = "m_ComboBoxExWavelength";
      this.m_ComboBoxExWavelength.SymbolPath = "ExWavelength";
      // 
      // m_ComboBoxEmWavelength
      // 
      this.m_ComboBoxEmWavelength.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxEmWavelength, "m_ComboBoxEmWavelength");
      this.m_ComboBoxEmWavelength.Name = "m_ComboBoxEmWavelength";
      this.m_ComboBoxEmWavelength.SymbolPath = "EmWavelength";
      // 
      // TimeTablePage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_ComboBoxEmWavelength);
      this.Controls.Add(this.m_ComboBoxExWavelength);
      this.Controls.Add(this.m_DetectorTTPage);
      this.Name = "TimeTablePage";
      this.ResumeLayout(false);
    }
  }
}
