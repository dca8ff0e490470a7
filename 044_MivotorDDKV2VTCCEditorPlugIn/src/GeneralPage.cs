/*
 * Builds an instrument method editor page that shows one temperature editor for each CC, PCC and
 * preheater device found under a device symbol, and keeps those editors consistent. The
 * constructor reads each child device's InternalName, sorts the entries into three lists by module
 * index, then reuses the designer controls for the first entries and places extra controls to
 * their right, moving the separators to fit. Initialize runs next: it hides groups that have no
 * devices, registers for page enter and selects Advanced. After that, page enter, the
 * Easy/Advanced radio buttons and nominal temperature change events apply easy-mode defaults, tie
 * preheaters to their chamber's temperature and show a warning when a chamber temperature is
 * outside a column's limits. Alt shortcuts move focus to a field, searching across the controls in
 * list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
  public partial class GeneralPage : UserControl, IInitPage
  {
    /// <summary>
    /// Assigned as the page's help topic in Initialize.
    /// </summary>
    private const HelpTopicId GeneralPageTopicId = (HelpTopicId)33900100;

    /// <summary>
    /// Parent symbol: the constructor reads its device children, and FindColumns reads them again
    /// on each enumeration.
    /// </summary>
    private readonly ISymbol m_DeviceSymbol;
    /// <summary>
    /// The three lists are kept sorted by AddTemperatureControlInfo, and this order is also the
    /// order of the controls on screen and of the keyboard search.
    /// </summary>
    private readonly List<TemperatureControlInfo> m_CompDevices;
    private readonly List<TemperatureControlInfo> m_PCCDevices;
    private readonly List<TemperatureControlInfo> m_PreheaterDevices;
    /// <summary>
    /// These flags are true only while OnPageEnterEvent changes the radio buttons, so
    /// EasyCheckedChanged can tell a page-enter switch from a user switch.
    /// </summary>
    private bool m_InWizardPageEnter;
    private bool m_InEditorPageEnter;

    #region class TemperatureControlInfo

    /// <summary>
    /// Pairs a device's display name with the number before the colon in its InternalName and, for
    /// preheaters, its side; AssignedControl is filled in by the constructor's layout code and
    /// stays null until then.
    /// </summary>
    private class TemperatureControlInfo
    {
      public int ModuleIndex { get; private set; }
      public bool IsLeftSide { get; private set; }
      public string DeviceName { get; private set; }
      public TemperatureControl AssignedControl { get; set; }

      /// <summary>
      /// Used for CC and PCC entries, so IsLeftSide is false and entries with equal module index
      /// keep their insertion order when sorted.
      /// </summary>
      public TemperatureControlInfo(int moduleIndex, string deviceName)
      {
        ModuleIndex = moduleIndex;
        IsLeftSide = false;
        DeviceName = deviceName;
        AssignedControl = null;
      }
      public TemperatureControlInfo(int moduleIndex, bool isLeft, string deviceName)
      {
        ModuleIndex = moduleIndex;
        IsLeftSide = isLeft;
        DeviceName = deviceName;
        AssignedControl = null;
      }
    }

    #endregion

    /// <summary>
    /// Without a device symbol the lists stay empty and no device controls are laid out.
    /// </summary>
    public GeneralPage()
    {
      InitializeComponent();
      m_CompDevices = new List<TemperatureControlInfo>();
      m_PCCDevices = new List<TemperatureControlInfo>();
      m_PreheaterDevices = new List<TemperatureControlInfo>();
      m_WarningColumnTemperature.Icon = Properties.Resources.Exclamation;
    }

    public GeneralPage(ISymbol deviceSymbol)
    {
      InitializeComponent();
      this.m_DeviceSymbol = deviceSymbol;

      m_CompDevices = new List<TemperatureControlInfo>();
      m_PCCDevices = new List<TemperatureControlInfo>();
      m_PreheaterDevices = new List<TemperatureControlInfo>();
      m_WarningColumnTemperature.Icon = Properties.Resources.Exclamation;

      // The group colors are computed from the designer BackColor values here, before the loops
      // below overwrite BackColor with them.
      var c = SystemColors.Control;
      Color CompArtColor;
      {
        // Each channel is (3 * red value of SystemColors.Control + channel) / 4; for instance a
        // red value of 240 and LightGray's 211 give (720 + 211) / 4 = 232, and integer division
        // keeps every result in 0..255.
        var backColor = m_tcontrolCC.BackColor;
        CompArtColor = Color.FromArgb((c.R * 3 + backColor.R) / 4, (c.R * 3 + backColor.G) / 4,
          (c.R * 3 + backColor.B) / 4);
      }
      Color PccArtColor; 
      {
        var backColor = m_tcontrolPCC.BackColor;
        PccArtColor = Color.FromArgb((c.R * 3 + backColor.R) / 4, (c.R * 3 + backColor.G) / 4,
          (c.R * 3 + backColor.B) / 4);
      }
      Color PreheaterLeftArtColor; 
      {
        var backColor = m_tcontrolPrehA.BackColor;
        PreheaterLeftArtColor = Color.FromArgb((c.R * 3 + backColor.R) / 4, (c.R * 3 + backColor.G) / 4,
          (c.R * 3 + backColor.B) / 4);
      }
      Color PreheaterRightArtColor;
      {
        var backColor = m_tcontrolPrehB.BackColor;
        PreheaterRightArtColor = Color.FromArgb((c.R * 3 + backColor.R) / 4, (c.R * 3 + backColor.G) / 4,
          (c.R * 3 + backColor.B) / 4);
      }

      // InternalName has the form "index:kind", for example "2:PREH.A" for the left preheater of
      // module 2; devices with an empty name or a non-numeric prefix are skipped, as are kinds
      // other than the four below.
      foreach (ISymbol temperatureDevice in deviceSymbol.ChildrenOfType(SymbolType.Device))
      {
        var internalName = (temperatureDevice as IDevice).Child("InternalName") as IStringProperty;
        if (internalName == null || internalName.Value.Length == 0)
          continue;
        var sName = internalName.Value;
        int idxSep = sName.IndexOf(':');
        if (int.TryParse(sName.Substring(0, idxSep), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var idxIns))
        {
          sName = sName.Substring(idxSep + 1);
          switch (sName)
          {
            case "CC":
              AddTemperatureControlInfo(m_CompDevices, new TemperatureControlInfo(idxIns, temperatureDevice.Name));
              break;
            case "PCC":
              AddTemperatureControlInfo(m_PCCDevices, new TemperatureControlInfo(idxIns, temperatureDevice.Name));
              break;
            case "PREH.A":
              AddTemperatureControlInfo(m_PreheaterDevices, new TemperatureControlInfo(idxIns, true, temperatureDevice.Name));
              break;
            case "PREH.B":
              AddTemperatureControlInfo(m_PreheaterDevices, new TemperatureControlInfo(idxIns, false, temperatureDevice.Name));
              break;
          }
        }
      }
      // Layout is suspended while controls are added and moved so the page is laid out once at the
      // end.
      this.SuspendLayout();
      {
        // Init com devices
        m_CompDevices[0].AssignedControl = m_tcontrolCC;
        // Element 0 is read without a check, so this layout code expects at least one CC device;
        // the first one takes over the designer control m_tcontrolCC.
        m_tcontrolCC.ModuleName = m_CompDevices[0].DeviceName;
        m_tcontrolCC.BackColor = CompArtColor;
        m_tcontrolCC.NominalTemperatureChanged += OnChamberNominalTemperatureChanged;
        // Each extra chamber shrinks the previous control to its minimum size and hides its help
        // bubbles and range, so only the rightmost control of the group shows them.
        for (int i = 1; i < m_CompDevices.Count; ++i)
        {
          var prevEditControl = m_CompDevices[i - 1].AssignedControl;
          prevEditControl.ShowHelpBubbles = false;
          prevEditControl.RangeVisible = false;
          prevEditControl.Size = prevEditControl.MinimumSize;

          var newEditControl = new TemperatureControl();
          // The new control sits directly right of the previous one with the next tab index, so
          // tab order follows list order.
          newEditControl.Location = prevEditControl.Location + new Size(prevEditControl.Width, 0);
          newEditControl.TabIndex = prevEditControl.TabIndex + 1;
          newEditControl.ShowHelpBubbles = true;
          newEditControl.RangeVisible = true;
          newEditControl.ShowModeBox = prevEditControl.ShowModeBox;
          newEditControl.Size = newEditControl.MinimumSize;
          newEditControl.Visible = true;
          newEditControl.BackColor = CompArtColor;
          Controls.Add(newEditControl);
          newEditControl.ModuleName = m_CompDevices[i].DeviceName;
          newEditControl.PreviewKeyDown += TempControlPreviewKeyDown;
          newEditControl.NominalTemperatureChanged += OnChamberNominalTemperatureChanged;

          m_CompDevices[i].AssignedControl = newEditControl;
          // The PCC separator moves to 5 pixels past the newest chamber control and the PCC
          // control 10 pixels past that; for example a chamber control ending at x = 400 puts the
          // separator at 405 and the PCC control at 415.
          m_SeparatorPCC.Location = new Point(newEditControl.Right + 5, m_SeparatorPCC.Top);
          m_tcontrolPCC.Location = new Point(m_SeparatorPCC.Left + 10, m_tcontrolPCC.Top);

          // The CC separator then ends 20 pixels before the PCC separator starts.
          m_SeparatorCC.Size = new Size(m_SeparatorPCC.Left - m_SeparatorCC.Left - 20, m_SeparatorCC.Height);
        }

        // Init pcc devices
        if (m_PCCDevices.Count > 0)
        {
          // The first PCC device takes over the designer control m_tcontrolPCC; with no PCC device
          // that control keeps no entry and Initialize hides it.
          m_PCCDevices[0].AssignedControl = m_tcontrolPCC;
          m_tcontrolPCC.ModuleName = m_PCCDevices[0].DeviceName;
          m_tcontrolPCC.BackColor = PccArtColor;
          m_tcontrolPCC.NominalTemperatureChanged += OnPCCNominalTemperatureChanged;
        }
        // Extra PCC controls are laid out the same way as extra chambers, and the PCC separator is
        // stretched to end 15 pixels before the right edge of the newest one.
        for (int i = 1; i < m_PCCDevices.Count; ++i)
        {
          var prevEditControl = m_PCCDevices[i - 1].AssignedControl;
          prevEditControl.ShowHelpBubbles = false;
          prevEditControl.RangeVisible = false;
          prevEditControl.Size = prevEditControl.MinimumSize;

          var newEditControl = new TemperatureControl();
          newEditControl.Location = prevEditControl.Location + new Size(prevEditControl.Width, 0);
          newEditControl.TabIndex = prevEditControl.TabIndex + 1;
          newEditControl.ShowHelpBubbles = true;
          newEditControl.RangeVisible = true;
          newEditControl.ShowModeBox = prevEditControl.ShowModeBox;
          newEditControl.Size = newEditControl.MinimumSize;
          newEditControl.Visible = true;
          newEditControl.BackColor = PccArtColor;
          Controls.Add(newEditControl);
          newEditControl.ModuleName = m_PCCDevices[i].DeviceName;
          newEditControl.PreviewKeyDown += TempControlPreviewKeyDown;
          newEditControl.NominalTemperatureChanged += OnPCCNominalTemperatureChanged;

          m_PCCDevices[i].AssignedControl = newEditControl;

          m_SeparatorPCC.Size = new Size(newEditControl.Right - m_SeparatorPCC.Left - 15, m_SeparatorCC.Height);
        }

        // Init preheater devices
        var bHasLeftEdit = false;
        // Preheaters are laid out in one row at m_tcontrolPrehA's top, starting at its left edge,
        // with x advanced by the width of each previous control after it has been shrunk.
        var bHasRightEdit = false;
        var aX = m_tcontrolPrehA.Left;
        // Tab indices for preheaters count up from the designer value of m_tcontrolPrehA.
        var aT = m_tcontrolPrehA.TabIndex;
        TemperatureControl lastTempControl = null;
        // The list is ordered by module index with left before right, so the row alternates sides
        // per module, such as 1-left, 1-right, 2-left.
        foreach (var phInfo in m_PreheaterDevices)
        {
          TemperatureControl currentControl;
          // The first left and the first right preheater reuse the designer controls
          // m_tcontrolPrehA and m_tcontrolPrehB; later ones get new controls, which need the
          // PreviewKeyDown handler that the designer controls already have.
          if (phInfo.IsLeftSide)
          {
            if (bHasLeftEdit)
            {
              currentControl = new TemperatureControl();
              Controls.Add(currentControl);
              currentControl.PreviewKeyDown += TempControlPreviewKeyDown;
            }
            else
            {
              currentControl = m_tcontrolPrehA;
              bHasLeftEdit = true;
            }
          }
          else
          {
            if (bHasRightEdit)
            {
              currentControl = new TemperatureControl();
              Controls.Add(currentControl);
              currentControl.PreviewKeyDown += TempControlPreviewKeyDown;
            }
            else
            {
              currentControl = m_tcontrolPrehB;
              bHasRightEdit = true;
            }
          }

          // Only the last control of the row keeps its range visible and its full size.
          if (lastTempControl != null)
          {
            lastTempControl.RangeVisible = false;
            lastTempControl.Size = lastTempControl.MinimumSize;
            aX += lastTempControl.Width;
          }
          currentControl.Location = new Point(aX, m_tcontrolPrehA.Top);
          currentControl.ModuleName = phInfo.DeviceName;
          currentControl.BackColor = phInfo.IsLeftSide ? PreheaterLeftArtColor : PreheaterRightArtColor;
          currentControl.TabIndex = aT++;
          currentControl.ShowHelpBubbles = true;
          currentControl.RangeVisible = true;
          currentControl.ShowModeBox = false;
          currentControl.IsPreheater = true;
          currentControl.Size = currentControl.MinimumSize;
          currentControl.NominalTemperatureChanged += OnPreheaterNominalTemperatureChanged;

          phInfo.AssignedControl = currentControl;

          // The preheater separator ends 15 pixels before the right edge of the newest preheater
          // control.
          m_SeparatorPreHeater.Size = new Size(currentControl.Right - m_SeparatorPreHeater.Left - 15, m_SeparatorPreHeater.Height);
          lastTempControl = currentControl;
        }
      }
      ResumeLayout(false);
      PerformLayout();
    }

    #region IInitPage Members

    /// <summary>
    /// Needs to run after the constructor, because it reads the device lists to decide what to
    /// hide.
    /// </summary>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = GeneralPageTopicId;
      page.Component.PageEnterEvent += OnPageEnterEvent;
      // Without PCC devices the designer PCC control and its separator are hidden.
      if (m_PCCDevices.Count == 0)
      {
        m_SeparatorPCC.Visible = false;
        m_tcontrolPCC.Visible = false;
      }
      {
        // m_tcontrolPrehA is shown only if some preheater is on the left side and m_tcontrolPrehB
        // only if some preheater is on the right side, since those are the controls the first of
        // each side takes over.
        bool bShowPrehA;
        bool bShowPrehB;
        {
          bool bShowA = false;
          bool bShowB = false;
          foreach (var preHeaterInfo in m_PreheaterDevices)
          {
            if (preHeaterInfo.IsLeftSide)
              bShowA = true;
            else
              bShowB = true;
          }
          bShowPrehA = bShowA;
          bShowPrehB = bShowB;
        }
        m_tcontrolPrehA.Visible = bShowPrehA;
        m_tcontrolPrehB.Visible = bShowPrehB;
        // With no preheaters at all, the preheater labels and separator are hidden as well.
        if (m_PreheaterDevices.Count == 0)
        {
          m_SeparatorPreHeater.Visible = false;
          m_LabelPHTempCtrl.Visible = false;
          m_LabelPHTemperature.Visible = false;
          m_LabelPHEquilibrationTime.Visible = false;
          m_LabelPHReadyTempDelta.Visible = false;
        }
      }
      m_InWizardPageEnter = m_InEditorPageEnter = false;
      // Advanced is selected here; the actual mode is chosen again on each page enter.
      m_rabuAdvanced.Checked = true;
      m_rabuEasy.Checked = false;
    }

    #endregion

    /// <summary>
    /// In the wizard the page always switches to Easy, while in the editor it switches to Advanced
    /// exactly when some value differs from the defaults, so that existing settings stay visible.
    /// </summary>
    private void OnPageEnterEvent(object sender, PageEnterArgs pageEnterArgs)
    {
      if (pageEnterArgs.Context == PageEventContext.Wizard)
      {
        // Marking the wizard switch makes EasyCheckedChanged skip the confirmation prompt.
        m_InWizardPageEnter = true;
        m_rabuAdvanced.Checked = false;
        m_rabuEasy.Checked = true;
        m_InWizardPageEnter = false;
      }
      else
      {
        // Marking the editor switch stops EasyCheckedChanged from resetting chamber and PCC values
        // to easy-mode defaults, so existing settings are kept.
        m_InEditorPageEnter = true;
        m_rabuAdvanced.Checked = AnyNonDefaultValueSet();
        m_rabuEasy.Checked = !m_rabuAdvanced.Checked;
        m_InEditorPageEnter = false;
      }
      // The column check runs after every page enter, whichever mode was chosen.
      CheckColumnTemperatureLimit();
    }

    /// <summary>
    /// Senders that are not chamber controls in m_CompDevices are ignored.
    /// </summary>
    private void OnChamberNominalTemperatureChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      TemperatureControlInfo ccInfo = (from ci in m_CompDevices where ci.AssignedControl == sender select ci).FirstOrDefault();
      if (ccInfo == null)
        return;
      // In Easy mode a change of TempControl resets the chamber's other fields to easy-mode
      // defaults, and every preheater of the same module index is given the chamber's nominal
      // temperature.
      if (m_rabuEasy.Checked)
      {
        if (propertyChangedEventArgs.PropertyName == "TempControl")
          ccInfo.AssignedControl.SetDefaultsForEasyMode();
        var preHeaterDevices = m_PreheaterDevices.Where(pi => pi.ModuleIndex == ccInfo.ModuleIndex && pi.AssignedControl != null);
        foreach (var preHeaterInfo in preHeaterDevices)
        {
          preHeaterInfo.AssignedControl.SetDefaultsForEasyMode(ccInfo.AssignedControl.NominalTemperature, false);
        }
      }
      // The column warning is refreshed after every chamber change, in either mode.
      CheckColumnTemperatureLimit();
    }

    /// <summary>
    /// Only in Easy mode and only for a TempControl change: the preheater is tied again to the
    /// nominal temperature of the chamber with the same module index; with no such chamber nothing
    /// happens.
    /// </summary>
    private void OnPreheaterNominalTemperatureChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      TemperatureControlInfo phInfo = (from pi in m_PreheaterDevices where pi.AssignedControl == sender select pi).FirstOrDefault();
      if (phInfo == null)
        return;
      if (m_rabuEasy.Checked)
      {
        if (propertyChangedEventArgs.PropertyName == "TempControl")
        {
          var ccInfo = (from ci in m_CompDevices where ci.ModuleIndex == phInfo.ModuleIndex && ci.AssignedControl != null select ci).FirstOrDefault();
          if (ccInfo != null)
          {
            phInfo.AssignedControl.SetDefaultsForEasyMode(ccInfo.AssignedControl.NominalTemperature, false);
          }
        }
      }
    }

    /// <summary>
    /// In Easy mode, a TempControl change resets this PCC control to easy-mode defaults; other
    /// changes and Advanced mode leave it as is.
    /// </summary>
    private void OnPCCNominalTemperatureChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      var tc = sender as TemperatureControl;
      if (tc == null)
        return;
      if (m_rabuEasy.Checked)
      {
        if (propertyChangedEventArgs.PropertyName == "TempControl")
          tc.SetDefaultsForEasyMode();
      }
    }

    /// <summary>
    /// Insertion sort by ascending module index; at equal index a left-side entry goes before a
    /// right-side one, and otherwise the new entry goes after existing equal ones.
    /// </summary>
    private void AddTemperatureControlInfo(List<TemperatureControlInfo> list, TemperatureControlInfo info)
    {
      for (int i = 0; i < list.Count; ++i)
      {
        // Example: inserting (2, left) into [(1, left), (2, right)] stops at index 1, giving [(1,
        // left), (2, left), (2, right)]; inserting (1, right) into the same list skips index 0 and
        // is inserted at index 1.
        if (info.ModuleIndex < list[i].ModuleIndex)
        {
          list.Insert(i, info);
          return;
        }
        if (info.ModuleIndex == list[i].ModuleIndex)
        {
          if (info.IsLeftSide && !list[i].IsLeftSide)
          {
            list.Insert(i, info);
            return;
          }
        }
      }
      list.Add(info);
    }

    /// <summary>
    /// Alt alone with U, T, Q, R, M or F targets a field in the chamber and PCC controls; Alt with
    /// C, P, O or D targets the matching field in the preheater controls; every other key
    /// combination is ignored.
    /// </summary>
    private void TempControlPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      var bPreheater = false;
      TemperatureControl.InputFields nTargetInputField = TemperatureControl.InputFields.None;
      if (e.Alt && !e.Control && !e.Shift)
      {
        switch (e.KeyCode)
        {
          case Keys.U:
            nTargetInputField = TemperatureControl.InputFields.TempCtrl;
            break;
          case Keys.T:
            nTargetInputField = TemperatureControl.InputFields.TempNominal;
            break;
          case Keys.Q:
            nTargetInputField = TemperatureControl.InputFields.EquilibrationTime;
            break;
          case Keys.R:
            nTargetInputField = TemperatureControl.InputFields.ReadyTempDelta;
            break;
          case Keys.M:
            nTargetInputField = TemperatureControl.InputFields.Mode;
            break;
          case Keys.F:
            nTargetInputField = TemperatureControl.InputFields.FanSpeed;
            break;
          case Keys.C:
            nTargetInputField = TemperatureControl.InputFields.TempCtrl;
            bPreheater = true;
            break;
          case Keys.P:
            nTargetInputField = TemperatureControl.InputFields.TempNominal;
            bPreheater = true;
            break;
          case Keys.O:
            nTargetInputField = TemperatureControl.InputFields.EquilibrationTime;
            bPreheater = true;
            break;
          case Keys.D:
            nTargetInputField = TemperatureControl.InputFields.ReadyTempDelta;
            bPreheater = true;
            break;
        }
      }
      if (nTargetInputField == TemperatureControl.InputFields.None)
        return;

      // With nothing focused, the search starts from the first control of the group; without
      // preheaters, preheater keys search the chamber order.
      TemperatureControl focusedControl = GetFocusedTemperatureControl(bPreheater) ?? (bPreheater && m_PreheaterDevices.Count > 0 ? m_PreheaterDevices[0].AssignedControl : m_tcontrolCC);

      // The current control is tried only when it is not already on the target field, so pressing
      // the same shortcut again moves on to the next control.
      var activated = false;
      if (focusedControl.FocusedField != nTargetInputField)
        activated = focusedControl.ActivateByAccessKey(nTargetInputField);

      // The search cycles through the group in list order until some control accepts the field or
      // it is back at the starting control.
      var nextControl = GetNextTemperatureControl(bPreheater, focusedControl);
      while (!activated && nextControl != null && nextControl != focusedControl)
      {
        activated = nextControl.ActivateByAccessKey(nTargetInputField);
        nextControl = GetNextTemperatureControl(bPreheater, nextControl);
      }
    }

    /// <summary>
    /// The preheater group is searched on its own, while the chamber group includes the PCC
    /// controls after the chambers; the first control with a focused field wins.
    /// </summary>
    private TemperatureControl GetFocusedTemperatureControl(bool bPreheater)
    {
      if (bPreheater)
      {
        foreach (var phInfo in m_PreheaterDevices)
        {
          if (phInfo.AssignedControl != null && phInfo.AssignedControl.FocusedField != TemperatureControl.InputFields.None)
            return phInfo.AssignedControl;
        }
      }
      else
      {
        foreach (var ccInfo in m_CompDevices)
        {
          if (ccInfo.AssignedControl != null && ccInfo.AssignedControl.FocusedField != TemperatureControl.InputFields.None)
            return ccInfo.AssignedControl;
        }
        foreach (var pccInfo in m_PCCDevices)
        {
          if (pccInfo.AssignedControl != null && pccInfo.AssignedControl.FocusedField != TemperatureControl.InputFields.None)
            return pccInfo.AssignedControl;
        }
      }
      return null;
    }

    /// <summary>
    /// Gives the control after currentControl in the same cyclic order that
    /// GetFocusedTemperatureControl uses.
    /// </summary>
    private TemperatureControl GetNextTemperatureControl(bool bPreheater, TemperatureControl currentControl)
    {
      int i;
      if (bPreheater)
      {
        // Within preheaters the last one wraps to the first; with no preheaters the code falls
        // through to the chamber order.
        i = m_PreheaterDevices.FindIndex(info => info.AssignedControl == currentControl);
        if (i >= 0 && i + 1 < m_PreheaterDevices.Count)
          return m_PreheaterDevices[i + 1].AssignedControl;
        if (m_PreheaterDevices.Count > 0)
          return m_PreheaterDevices[0].AssignedControl;
      }
      // Example with chambers [A, B] and PCC [P]: after A comes B, after B comes P, and P is not
      // found among the chambers, so it is looked up among the PCC controls and, being last, wraps
      // back to A.
      i = m_CompDevices.FindIndex(info => info.AssignedControl == currentControl);
      if (i >= 0 && i + 1 < m_CompDevices.Count)
        return m_CompDevices[i + 1].AssignedControl;
      // After the last chamber, the first PCC control comes next if there is one.
      if (i + 1 == m_CompDevices.Count)
      {
        if (m_PCCDevices.Count > 0)
          return m_PCCDevices[0].AssignedControl;
      }

      if (i < 0)
        i = m_PCCDevices.FindIndex(info => info.AssignedControl == currentControl);
      if (i >= 0 && i + 1 < m_PCCDevices.Count)
        return m_PCCDevices[i + 1].AssignedControl;

      // Anything not handled above wraps to the first chamber.
      return m_CompDevices[0].AssignedControl;
    }

    /// <summary>
    /// Runs whenever Easy becomes checked or unchecked; outside the wizard, a switch to Easy with
    /// non-default values must be confirmed first.
    /// </summary>
    private void EasyCheckedChanged(object sender, EventArgs e)
    {
      if (m_rabuEasy.Checked && !m_InWizardPageEnter)
      {
        if (AnyNonDefaultValueSet())
        {
          var dialogResult = MessageBox.Show(Properties.Resources.UserLevelChangedMessage,
                                             Properties.Resources.UserLevelChangedTitle,
                                             MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question,
                                             MessageBoxDefaultButton.Button2);
          // Choosing No selects Advanced again, which unchecks Easy and runs this handler once
          // more in the Advanced branch before this call returns.
          if (dialogResult == DialogResult.No)
          {
            m_rabuAdvanced.Checked = true;
            m_rabuEasy.Checked = false;
            return;
          }
        }
      }

      var minHeight = 0;
      foreach (var ccInfo in m_CompDevices)
      {
        if (ccInfo.AssignedControl != null)
        {
          // Each control's advanced fields are hidden in Easy and shown in Advanced, and its
          // height is reset to the minimum for that mode.
          ccInfo.AssignedControl.AdvancedModeVisibility = !m_rabuEasy.Checked;
          // Chamber and PCC values are reset to easy-mode defaults only on a user or wizard
          // switch, not on editor page enter.
          if (m_rabuEasy.Checked && !m_InEditorPageEnter)
            ccInfo.AssignedControl.SetDefaultsForEasyMode();
          ccInfo.AssignedControl.Size = new Size(ccInfo.AssignedControl.Size.Width, ccInfo.AssignedControl.MinimumSize.Height);
          minHeight = ccInfo.AssignedControl.MinimumSize.Height;
        }
      }
      foreach (var pccInfo in m_PCCDevices)
      {
        if (pccInfo.AssignedControl != null)
        {
          pccInfo.AssignedControl.AdvancedModeVisibility = !m_rabuEasy.Checked;
          if (m_rabuEasy.Checked && !m_InEditorPageEnter)
            pccInfo.AssignedControl.SetDefaultsForEasyMode();
          // PCC controls take the height of the last chamber control so both groups line up, and
          // fall back to their own minimum when there is no chamber control.
          pccInfo.AssignedControl.Size = new Size(pccInfo.AssignedControl.Size.Width, minHeight > 0 ? minHeight : pccInfo.AssignedControl.MinimumSize.Height);
        }
      }
      foreach (var phInfo in m_PreheaterDevices)
      {
        if (phInfo.AssignedControl != null)
        {
          phInfo.AssignedControl.AdvancedModeVisibility = !m_rabuEasy.Checked;
          // Preheaters get easy-mode defaults based on the nominal temperature of the chamber with
          // the same module index, or null when there is no such chamber, and the editor
          // page-enter flag is passed on to them.
          if (m_rabuEasy.Checked)
          {
            double? ccTemp = null;
            var phCompInfo = m_CompDevices.FirstOrDefault(ci => ci.ModuleIndex == phInfo.ModuleIndex);
            if (phCompInfo != null)
              ccTemp = phCompInfo.AssignedControl.NominalTemperature;
            phInfo.AssignedControl.SetDefaultsForEasyMode(ccTemp, m_InEditorPageEnter);
          }
          phInfo.AssignedControl.Size = new Size(phInfo.AssignedControl.Size.Width, phInfo.AssignedControl.MinimumSize.Height);
        }
      }
      // Advanced shows the extra row labels; the preheater labels are shown only when preheaters
      // exist.
      if (!m_rabuEasy.Checked)
      {
        m_LabelReadyTempDelta.Visible = true;
        m_LabelEquilibrationTime.Visible = true;
        m_LabelFanSpeed.Visible = true;
        if (m_PreheaterDevices.Count > 0)
        {
          m_LabelPHTemperature.Visible = true;
          m_LabelPHReadyTempDelta.Visible = true;
          m_LabelPHEquilibrationTime.Visible = true;
        }
        // The Mode and ReadyTempDelta labels swap places: in Advanced, ReadyTempDelta takes the
        // upper position and in Easy, Mode does. The comparisons make each swap happen only when
        // needed, so repeated calls do not flip them back.
        if (m_LabelReadyTempDelta.Top > m_LabelMode.Top)
        {
          var nModeTop = m_LabelMode.Top;
          var nReadyTempTop = m_LabelReadyTempDelta.Top;
          m_LabelReadyTempDelta.Location = new Point(m_LabelReadyTempDelta.Left, nModeTop);
          m_LabelMode.Location = new Point(m_LabelMode.Left, nReadyTempTop);
        }
      }
      else
      {
        m_LabelReadyTempDelta.Visible = false;
        m_LabelEquilibrationTime.Visible = false;
        m_LabelFanSpeed.Visible = false;
        m_LabelPHTemperature.Visible = false;
        m_LabelPHReadyTempDelta.Visible = false;
        m_LabelPHEquilibrationTime.Visible = false;
        if (m_LabelReadyTempDelta.Top < m_LabelMode.Top)
        {
          var nReadyTempTop = m_LabelReadyTempDelta.Top;
          var nModeTop = m_LabelMode.Top;
          m_LabelMode.Location = new Point(m_LabelMode.Left, nReadyTempTop);
          m_LabelReadyTempDelta.Location = new Point(m_LabelReadyTempDelta.Left, nModeTop);
        }
      }
    }

    /// <summary>
    /// Returns true when any control reports a non-default value, or when a preheater's nominal
    /// temperature is not tied to its chamber.
    /// </summary>
    private bool AnyNonDefaultValueSet()
    {
      if (m_CompDevices.Any(info => info.AssignedControl != null && info.AssignedControl.AnyNonDefaultValueSet()))
        return true;
      if (m_PCCDevices.Any(info => info.AssignedControl != null && info.AssignedControl.AnyNonDefaultValueSet()))
        return true;
      foreach (var phInfo in m_PreheaterDevices)
      {
        if (phInfo.AssignedControl != null)
        {
          if (phInfo.AssignedControl.AnyNonDefaultValueSet())
            return true;

          // A preheater that has a nominal temperature counts as changed if its module has no
          // chamber, if the chamber has no nominal temperature, or if TemperatureUnLinked reports
          // true for the chamber's value.
          if (phInfo.AssignedControl.NominalTemperature.HasValue)
          {
            var ccInfo = m_CompDevices.FirstOrDefault(ci => ci.ModuleIndex == phInfo.ModuleIndex);
            if (ccInfo == null || !ccInfo.AssignedControl.NominalTemperature.HasValue)
              return true;
            if (phInfo.AssignedControl.TemperatureUnLinked(ccInfo.AssignedControl.NominalTemperature.Value))
              return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Compares each chamber's nominal temperature with the limits of the columns that share its
    /// module index and shows a warning for the first conflict found.
    /// </summary>
    private void CheckColumnTemperatureLimit()
    {
      var sConflictTempControl = string.Empty;
      var sConflictColumn = string.Empty;
      // The label text is replaced by the formatted message only when there is more than one
      // chamber, because only then does the message need to name the chamber.
      bool bMultipleChambers = m_CompDevices.Count > 1;
      foreach (var ccInfo in m_CompDevices)
      {
        if (ccInfo.AssignedControl != null)
        {
          var ccTemp = ccInfo.AssignedControl.NominalTemperature;
          if (ccTemp.HasValue)
          {
            ccTemp = ccInfo.AssignedControl.NominalTemperature;
            var dCCTemp = ccTemp.Value;
            // A limit counts only if it has a value above 0.0. Example: with Temp_LowerLimit 20
            // and Temp_UpperLimit 60, a chamber at 65 conflicts, while a column with an upper
            // limit of 0 is never checked against its upper limit.
            foreach (var columnSymbol in FindColumns(ccInfo.ModuleIndex))
            {
              var tempToCompare = (columnSymbol as IDevice).Child("Temp_LowerLimit") as INumericProperty;
              if (tempToCompare != null && tempToCompare.Value.HasValue && tempToCompare.Value > 0.0 && dCCTemp < tempToCompare.Value)
              {
                sConflictTempControl = ccInfo.DeviceName;
                sConflictColumn = columnSymbol.Name;
                break;
              }
              tempToCompare = (columnSymbol as IDevice).Child("Temp_UpperLimit") as INumericProperty;
              if (tempToCompare != null && tempToCompare.Value.HasValue && tempToCompare.Value > 0.0 && dCCTemp > tempToCompare.Value)
              {
                sConflictTempControl = ccInfo.DeviceName;
                sConflictColumn = columnSymbol.Name;
                break;
              }
            }
            // The first conflict ends both loops, so at most one chamber and one column are
            // reported.
            if (sConflictColumn.Length > 0)
              break;
          }
        }
      }
      if (sConflictColumn.Length > 0)
      {
        m_LabelColumnTempWarning.Visible = true;
        // The error provider icon sits at the left of the label and carries the full message as
        // its error text.
        m_WarningColumnTemperature.SetIconAlignment(m_LabelColumnTempWarning, ErrorIconAlignment.MiddleLeft);
        var sLabel = string.Format(Properties.Resources.ColumnTemperatureWarning, sConflictTempControl, sConflictColumn);
        m_WarningColumnTemperature.SetError(m_LabelColumnTempWarning, sLabel);
        if (bMultipleChambers)
          m_LabelColumnTempWarning.Text = sLabel;
      }
      else
      {
        // With no conflict the icon is cleared and the label is hidden.
        m_WarningColumnTemperature.Clear();
        m_LabelColumnTempWarning.Visible = false;
      }
    }

    /// <summary>
    /// Lazily yields the column devices whose InternalName prefix, parsed like in the constructor,
    /// equals searchIndex; devices that are not columns or have an empty InternalName are skipped.
    /// </summary>
    private IEnumerable<ISymbol> FindColumns(int searchIndex)
    {
      foreach (var child in m_DeviceSymbol.ChildrenOfType(SymbolType.Device))
      {
        if (child.IsColumn())
        {
          if ((child as IDevice).Child("InternalName") is IStringProperty deviceSymbol && deviceSymbol.Value.Length > 0)
          {
            var sName = deviceSymbol.Value;
            int idxSep = sName.IndexOf(':');
            if (int.TryParse(sName.Substring(0, idxSep), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var idxIns) && searchIndex == idxIns)
            {
              yield return child;
            }
          }
        }
      }
    }
  }
}
