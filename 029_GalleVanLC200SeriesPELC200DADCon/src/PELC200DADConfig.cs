/*
 * Implements a configuration dialog plugin for a two-channel detector driver: the host sets an XML
 * configuration string, opens the dialog, and reads back the edited XML and a text report. The
 * Configuration setter parses the XML, keeps the /Configuration element and a parser over the same
 * string, and stores each editable parameter's XmlNode in the Tag of its control.
 * ShowConfigurationDialog then asks the driver for the demo file list, builds a two-row signal
 * table bound to the grid, and shows the form modally. When OK passes validation, okButton_Click
 * writes the control values and grid rows back into those same XML nodes, so the Configuration
 * getter returns the edited document. The setter must therefore run before
 * ShowConfigurationDialog, and the getter and report reflect edits only after OK.
 */
namespace GalleVan.LC200Series.PELC200DADConfig
{
  using System;
  using System.Data;
  using System.IO;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using System.Xml;

  using Mivotor.Chromeleon.DDK;

  using GalleVan.LC200Series.PELC200DADConfig.Properties;
  using GalleVan.LC200Series.PELC200DADUtils;

  [DriverID("Mivotor.GalleVan.LC200.DAD"), CustomIcon("Detector.bmp")]
  public partial class PELC200DADConfig : Form, IConfigurationPlugin
  {
    #region Member vars

    /// <summary>
    /// Root /Configuration element of the document parsed in the Configuration setter; the getter,
    /// the report and okButton_Click all read or edit this node, so it must be set before any of
    /// them runs.
    /// </summary>
    private XmlNode m_ConfigurationNode;

    #endregion

    #region member vars for the channel page

    /// <summary>
    /// Two-row table, one row per channel, created anew on each ShowConfigurationDialog call and
    /// bound to the signal grid; grid edits land here and are copied into the channel XML only on
    /// OK.
    /// </summary>
    private DataTable m_SignalData;

    /// <summary>
    /// Built from the same XML string as m_ConfigurationNode; supplies the demo file name and the
    /// per-channel values used to fill the dialog.
    /// </summary>
    private PELC200DADConfigParser m_ConfigParser;

    /// <summary>
    /// Driver link taken from the argument of ShowConfigurationDialog and cleared again once the
    /// dialog closes.
    /// </summary>
    private IConfigSendReceive m_sendReceive;
    /// <summary>
    /// Created in the constructor and used by both help handlers to open the topic for the current
    /// tab.
    /// </summary>
    private HelpManager m_HelpManager;
    /// <summary>
    /// Demo file names reported by the driver, split on ';'; stays null when the driver sends no
    /// list, and then Read mode cannot pass the OK check.
    /// </summary>
    private String[] m_existingDemoFileNames;
    #endregion

    #region public properties

    /// <summary>
    /// Exposes the signal table; it is null until ShowConfigurationDialog has built it.
    /// </summary>
    public DataTable SignalData
    {
      get { return m_SignalData; }
      set { m_SignalData = value; }
    }
    #endregion

    #region constructor

    /// <summary>
    /// Controls are created first, because the Configuration setter writes straight into them.
    /// </summary>
    public PELC200DADConfig()
    {

      this.InitializeComponent();

      this.m_sendReceive = null;
      m_HelpManager = new HelpManager();

    }
    #endregion

    #region interface implementation of IConfigurationPlugin

    /// <summary>
    /// Returns the XML of the stored node, including any values okButton_Click has written into it.
    /// </summary>
    string IConfigurationPlugin.Configuration
    {
      get { return m_ConfigurationNode.OuterXml; }
      set
      {
        // parse the given xml string into the xml document
        XmlDocument doc = new XmlDocument();
        // LoadXml throws on malformed input, and since the fields are assigned only afterwards
        // they keep their previous values in that case.
        doc.LoadXml(value);

        // take the configuration node from the new document
        m_ConfigurationNode = doc.SelectSingleNode("/Configuration");

        // init the parser with the config string
        m_ConfigParser = new PELC200DADConfigParser(value);

        // get the debug file name
        string debugModeXPath = "Driver/Parameter[@name=\"Debug Mode\"]";
        // Every parameter looked up in this setter must exist in the XML, since its InnerText is
        // read without a null check.
        XmlNode debugModeNode = m_ConfigurationNode.SelectSingleNode(debugModeXPath);

        String debugFileNameXPath = "Driver/Parameter[@name=\"Debug File\"]";
        XmlNode debugFileNameNode = m_ConfigurationNode.SelectSingleNode(debugFileNameXPath);

        checkBoxDebugFL.Tag = debugModeNode;
        // Boolean.Parse accepts "True" or "False" in any case and throws on other text.
        checkBoxDebugFL.Checked = Boolean.Parse(debugModeNode.InnerText);
        textBoxDebugFileName.Tag = debugFileNameNode;
        textBoxDebugFileName.Text = debugFileNameNode.InnerText;

        // get demo parameter
        string demoFileNameXPath = "Driver/Parameter[@name=\"Demo Filename\"]";
        XmlNode demoFileNameNode = m_ConfigurationNode.SelectSingleNode(demoFileNameXPath);

        string demoModeXPath = "Driver/Parameter[@name=\"Demo Mode\"]";
        XmlNode demoModeNode = m_ConfigurationNode.SelectSingleNode(demoModeXPath);

        //Tag stores the XmlNode and will be initialized when the dialog is shown
        comboBoxDemoFiles.Tag = demoFileNameNode;

        // All three radio buttons share the one Demo Mode node; "0" checks Off, "1" Read and "2"
        // Write, and any other text leaves none checked. Setting Checked raises CheckedChanged,
        // which re-runs UpdateDemoModeSettings.
        radioButtonOff.Tag = demoModeNode;
        radioButtonOff.Checked = string.Compare(demoModeNode.InnerText, "0") == 0;

        radioButtonRead.Tag = demoModeNode;
        radioButtonRead.Checked = string.Compare(demoModeNode.InnerText, "1") == 0;
        
        radioButtonWrite.Tag = demoModeNode;
        radioButtonWrite.Checked = string.Compare(demoModeNode.InnerText, "2") == 0;

        // get device name
        string modelNameXPath = "Driver/Device[@name=\"MainDevice\"]/Parameter[@name=\"Device Name\"]";
        XmlNode modelNameNode = m_ConfigurationNode.SelectSingleNode(modelNameXPath);
        textBoxDeviceName.Tag = modelNameNode;
        textBoxDeviceName.Text = modelNameNode.InnerText;

        //communicaton
        string comPortXPath = "Driver/Communication/Parameter[@name=\"Port\"]";
        XmlNode comPortNode = m_ConfigurationNode.SelectSingleNode(comPortXPath);
        textBoxCOMPort.Tag = comPortNode;
        textBoxCOMPort.Text = comPortNode.InnerText;
      }
    }

    string IConfigurationPlugin.ConfigurationReport
    {
      get
      {
        StringBuilder report = new StringBuilder();

        //General Parameter
        XmlNode driverNode = m_ConfigurationNode.SelectSingleNode("Driver");

        String deviceNameXPath = "Driver/Device[@name=\"MainDevice\"]";
        XmlNode deviceNameDeviceNode = m_ConfigurationNode.SelectSingleNode(deviceNameXPath);
        String deviceNameParameterXPath = "Parameter[@name=\"Device Name\"]";
        // The device name comes from the MainDevice element; each report line is tab-indented and
        // ends in CRLF.
        XmlNode deviceNameNode = deviceNameDeviceNode.SelectSingleNode( deviceNameParameterXPath );

        report.AppendFormat( "\t" + Resources.MSG_PEDAD_REP_DEVICE_NAME_F + "\r\n", deviceNameNode.InnerText);
      
        XmlNode demoModeNode = driverNode.SelectSingleNode("Parameter[@name=\"Demo Mode\"]");
        XmlNode demoFileNode = driverNode.SelectSingleNode("Parameter[@name=\"Demo Filename\"]");

        // Demo and COM port lines are written only when both demo parameters exist.
        if ( demoModeNode != null && demoFileNode != null )
        {
          // Convert.ToInt32 throws FormatException on non-numeric text; numbers other than 0, 1 or
          // 2 add no demo lines but still go on to the COM port check.
          int demoMode = Convert.ToInt32(demoModeNode.InnerText);

          // Modes 1 and 2 print the demo file name, while mode 0 prints the not-used text in its
          // place.
          switch ( demoMode )
          {
            case 0:
              report.AppendLine("\t" + Resources.MSG_PEDAD_REP_DEMO_OFF);
              report.AppendFormat( "\t" + Resources.MSG_PEDAD_REP_WRITE_DEMO_FILE_F + "\r\n", Resources.MSG_PEDAD_REP_NOT_USED);
              break;
            case 1:
              report.AppendLine("\t" + Resources.MSG_PEDAD_REP_DEMO_ON);
              report.AppendFormat( "\t" + Resources.MSG_PEDAD_REP_WRITE_DEMO_FILE_F + "\r\n", demoFileNode.InnerText);
              break;
            case 2:
              report.AppendLine("\t" + Resources.MSG_PEDAD_REP_DEMO_OFF);
              report.AppendFormat( "\t" + Resources.MSG_PEDAD_REP_WRITE_DEMO_FILE_F + "\r\n", demoFileNode.InnerText);
              break;
          }

          // In mode 1 the COM port line is left out, in step with the dialog, which disables the
          // connection group when Read is selected.
          if ( demoMode != 1 )
          {
            String comPortXPath = "Driver/Communication";
            XmlNode comPortDeviceNode = m_ConfigurationNode.SelectSingleNode(comPortXPath);
            String comPortParameterXPath = "Parameter[@name=\"Port\"]";
            XmlNode comPortNode = comPortDeviceNode.SelectSingleNode(comPortParameterXPath);

            if ( comPortNode != null )
            {
              report.AppendFormat( "\t" + Resources.MSG_PEDAD_COM_PORT_F +  "\r\n", comPortNode.InnerText);
            }
          }
        }

        // iterating over all channels
        for ( int channelIndex = 0; channelIndex < 2; channelIndex++ )
        {
          // Stays false unless the Used parameter exists and equals exactly Boolean.TrueString,
          // "True"; the compare is case-sensitive, so "true" counts as not used.
          Boolean channelUsed = false;

          // building the XPath for the channel
          string channelNodeXPath = string.Format("Driver/Channels/Channel[@name=\"SingleChannel{0:d}\"]", channelIndex + 1);
          // Channel indices 0 and 1 give the elements SingleChannel1 and SingleChannel2; both must
          // exist, as channelNode is used without a null check.
          XmlNode channelNode = m_ConfigurationNode.SelectSingleNode(channelNodeXPath);

          report.AppendFormat( "\t" + Resources.MSG_PEDAD_REP_CHANNEL_IDX_F + "\r\n", channelIndex + 1);

          XmlNode channelUsedNode = channelNode.SelectSingleNode("Parameter[@name=\"Used\"]");
          if ( channelUsedNode != null )
          {
            if ( string.Compare( channelUsedNode.InnerText, Boolean.TrueString ) == 0 )
            {
              // When the channel is used, all channel information are saved to the report
              channelUsed = true;

              XmlNode channelDeviceNameNode = channelNode.SelectSingleNode("Parameter[@name=\"Device Name\"]");
              if (channelDeviceNameNode != null)
              {
                report.AppendFormat( "\t\t" + Resources.MSG_PEDAD_REP_DEVICE_NAME_F + "\r\n", channelDeviceNameNode.InnerText);
              }

              XmlNode channelUnitNode = channelNode.SelectSingleNode("Parameter[@name=\"Unit\"]");
              if (channelUnitNode != null)
              {
                report.AppendFormat( "\t\t" + Resources.MSG_PEDAD_REP_UNIT_F + "\r\n", channelUnitNode.InnerText);
              }

              XmlNode factorNode = channelNode.SelectSingleNode("Parameter[@name=\"Factor\"]");
              if (factorNode != null)
              {
                report.AppendFormat( "\t\t" + Resources.MSG_PEDAD_REP_FACTOR_F + "\r\n", factorNode.InnerText);
              }

              XmlNode offsetNode = channelNode.SelectSingleNode("Parameter[@name=\"Offset\"]");
              if (offsetNode != null)
              {
                report.AppendFormat("\t\t" + Resources.MSG_PEDAD_REP_OFFSET_F + "\r\n", offsetNode.InnerText);
              }
            }
          }

          // An unused channel gets a single not-used line under its header in place of the
          // details.
          if ( !channelUsed )
          {
            report.AppendLine( "\t\t" + Resources.MSG_PEDAD_REP_NOT_USED );
          }
        }

        return report.ToString();
      }
    }

    /// <summary>
    /// Takes the host's exchange object, fills the dialog, shows it modally and reports whether the
    /// user accepted. Configuration must have been set first, because the parser and the XML nodes
    /// in the control Tags come from it.
    /// </summary>
    bool IConfigurationPlugin.ShowConfigurationDialog(IConfigDriverExchange configDriverExchange)
    {
      // The as cast yields null when the exchange object does not implement IConfigSendReceive;
      // the next call relies on it doing so.
      this.m_sendReceive = configDriverExchange as IConfigSendReceive;

      /*################# GeneralPage(Start) ################## */
      string fileNames = null;

      m_sendReceive.SendReceive("GetDemoFiles", out fileNames);

      // A reply that is null, empty or starts with '@' is taken as no list, leaving the combo box
      // unfilled and m_existingDemoFileNames unset.
      if (fileNames != null && fileNames.Length > 0 && fileNames[0] != '@')
      {
        // Example: "A;B;" splits into "A", "B" and an empty entry, and the empty one is skipped
        // below.
        this.m_existingDemoFileNames = fileNames.Split(new char[] { ';' });
        String demoFileName = m_ConfigParser.DemoFileName();
        Boolean fileNameFound = false;

        foreach (string file in this.m_existingDemoFileNames)
        {
          if (file.Length > 0)
          {
            comboBoxDemoFiles.Items.Add(file);

            // Matching here uses CompareTo, which is case-sensitive.
            if (demoFileName != null && demoFileName.Length > 0
              && demoFileName.CompareTo(file) == 0)
            {
              comboBoxDemoFiles.SelectedItem = file;
              fileNameFound = true;
            }
          }
        }

        // A configured file the driver did not list is still added and selected, so the saved name
        // stays in the box; in Read mode the OK check then rejects it, because it is not in
        // m_existingDemoFileNames.
        if ( !fileNameFound && demoFileName != null && demoFileName.Length > 0 )
        {
          comboBoxDemoFiles.Items.Add(demoFileName);
          comboBoxDemoFiles.SelectedItem = demoFileName;
        }
      }

      // Column names match the grid columns' DataPropertyName values, which is how the binding
      // pairs them; the Double type of Factor and Offset makes the grid raise DataError on
      // non-numeric input.
      this.m_SignalData = new DataTable("Signals");
      this.m_SignalData.Columns.Add("Index", Type.GetType("System.Int32"));
      this.m_SignalData.Columns.Add("Use", Type.GetType("System.Boolean"));
      this.m_SignalData.Columns.Add("Name", Type.GetType("System.String"));
      this.m_SignalData.Columns.Add("Unit", Type.GetType("System.String"));
      this.m_SignalData.Columns.Add("Factor", Type.GetType("System.Double"));
      this.m_SignalData.Columns.Add("Offset", Type.GetType("System.Double"));
      for ( int i = 0; i < 2; i++ )
      {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
        DataRow newRow = this.m_SignalData.NewRow();
        // The third argument of each ChannelParameter call is passed as the default value;
        // bool.Parse throws if the returned Used text is not a boolean.
        bool channelUsed = bool.Parse(this.m_ConfigParser.ChannelParameter(i, "Used", "false"));

        // Index is 1-based for display, while the row position stays 0-based and equals channel i.
        newRow["Index"] = i + 1;
        newRow["Use"] = channelUsed;
        newRow["Name"] = this.m_ConfigParser.ChannelParameter(i, "Device Name", "UV_VIS_1");
        newRow["Unit"] = this.m_ConfigParser.ChannelParameter(i, "Unit", "µAU");
        // The invariant culture makes "1.5" parse as 1.5 even under a locale with a decimal comma;
        // okButton_Click writes the values back with the same culture.
        newRow["Factor"] = Convert.ToDouble(this.m_ConfigParser.ChannelParameter(i, "Factor", "1.0"), culture);
        newRow["Offset"] = Convert.ToDouble(this.m_ConfigParser.ChannelParameter(i, "Offset", "1.0"), culture);

        this.m_SignalData.Rows.Add(newRow);
      }

      //Bind Create SignalData
      this.dataGridViewSignals.DataSource = this.m_SignalData;
            
      //if the driver not in debug mode debug parameters can not be edit
      //disable them to prevent the changes
      if(configDriverExchange.DebugMode == false)
      {
        this.checkBoxDebugFL.Visible = false;
        this.checkBoxDebugFL.Enabled = false;
        this.labelDebugFileName.Visible = false;
        this.labelDebugFileName.Enabled = false;
        this.textBoxDebugFileName.Visible = false;
        this.textBoxDebugFileName.Enabled = false;
      }
      else
      {
        // In debug mode the file name controls are enabled here whatever the checkbox state;
        // checkBoxDebugFL_CheckedChanged adjusts them only on later changes.
        this.checkBoxDebugFL.Visible = true;
        this.checkBoxDebugFL.Enabled = true;
        this.labelDebugFileName.Visible = true;
        this.labelDebugFileName.Enabled = true;
        this.textBoxDebugFileName.Visible = true;
        this.textBoxDebugFileName.Enabled = true;
      }

      // Brings enabled states, combo style and error icons in line with the radio buttons and the
      // file selected above before the form appears.
      UpdateDemoModeSettings();

      // Blocks until the form closes; okButton_Click either lets it close with OK or resets
      // DialogResult to None to keep it open.
      ShowDialog(configDriverExchange.ParentWindow);

      m_sendReceive = null;

      // The Cancel button, the Escape key through CancelButton and the window's close box all
      // leave Cancel here, so true is returned only after an accepted OK.
      if (DialogResult == DialogResult.Cancel)
      {
        return false;
      }
      return true;      
    }

    #endregion

    #region private methods

    #region event handlers



    /// <summary>
    /// Checks run in a fixed order, and the first failure shows a message, sets DialogResult back
    /// to None so the modal form stays open, and switches to the tab holding the bad value. Only
    /// when every check passes are the values written into the XML nodes kept in the controls'
    /// Tags.
    /// </summary>
    private void okButton_Click (object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;

      // "Demo" in any case is refused as a file name for Write mode, the same rule
      // UpdateDemoModeSettings marks with error icons.
      if ( this.radioButtonWrite.Checked && string.Compare( this.comboBoxDemoFiles.Text, "Demo", true) == 0)
      {
        // reset DialogResult to None, because, then we do not close
        MessageBox.Show( Resources.PEDAD_CFG_WRITE_NO_DEF_DEMO, Resources.PEDAD_CFG_CHL_ERROR_CAPTION,
          MessageBoxButtons.OK, MessageBoxIcon.Error );
        this.DialogResult = DialogResult.None;
        this.configPages.SelectedTab = this.generalPage;
        this.generalPage.Focus();
        return;
      }

      // Read mode needs a file the driver reported; this comparison ignores case, so "demo"
      // matches "Demo".
      if ( this.radioButtonRead.Checked )
      {
        String fileName = comboBoxDemoFiles.Text;
        Boolean found = false;
        if ( m_existingDemoFileNames != null )
        {
          foreach ( String existingFile in m_existingDemoFileNames )
          {
            if ( string.Compare( fileName, existingFile, true ) == 0 )
            {
              found = true;
              break;
            }
          }
        }

        if ( !found )
        {
          MessageBox.Show( String.Format(Resources.PEDAD_CFG_DEMO_READ_NO_EX_FILE_F, fileName ),
            Resources.PEDAD_CFG_CHL_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
          this.DialogResult = DialogResult.None;
          this.configPages.SelectedTab = this.generalPage;
          this.generalPage.Focus();
          return;
        }
      }

      // The port is checked in every mode, including Read, where its box is disabled.
      if ( !this.IsValidCOMPort() )
      {
        MessageBox.Show(Resources.MSG_PEDAD_WRONG_COM_PORT, Resources.PEDAD_CFG_CHL_ERROR_CAPTION,
          MessageBoxButtons.OK, MessageBoxIcon.Error );
        this.DialogResult = DialogResult.None;
        this.configPages.SelectedTab = this.generalPage;
        this.generalPage.Focus();
        return;
      }

      String errorMessage;
      if ( !IsValidDeviceName(textBoxDeviceName.Text, out errorMessage) )
      {
        MessageBox.Show(errorMessage, Resources.PEDAD_CFG_CHL_ERROR_CAPTION,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.DialogResult = DialogResult.None;
        this.configPages.SelectedTab = this.generalPage;
        this.generalPage.Focus();
        return;
      }

      // The grid's error text is set by dataGridViewSignals_CellValueChanged, and any text left
      // there blocks OK.
      if ( this.errorProviderGeneralPage.GetError(this.dataGridViewSignals).Length > 0 )
      {
        MessageBox.Show( this.errorProviderGeneralPage.GetError( this.dataGridViewSignals ),
          Resources.PEDAD_CFG_CHL_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.DialogResult = DialogResult.None;
        this.configPages.SelectedTab = this.signalPage;
        this.signalPage.Focus();
        return;
      }

      // debug mode fl
      XmlNode currentNode = (XmlNode) checkBoxDebugFL.Tag;
      currentNode.InnerText = this.checkBoxDebugFL.Checked.ToString();

      // debug mode fil
      currentNode = (XmlNode)textBoxDebugFileName.Tag;
      currentNode.InnerText = this.textBoxDebugFileName.Text;

      // device name
      currentNode = (XmlNode)textBoxDeviceName.Tag;
      currentNode.InnerText = this.textBoxDeviceName.Text;

      // Read from or write to demo mode
      currentNode = (XmlNode)radioButtonRead.Tag;
      // One node holds the demo mode for all three buttons, so the Read button's Tag is enough;
      // the codes written match those read in the Configuration setter.
      if ( radioButtonRead.Checked )
        currentNode.InnerText = "1";
      else if ( radioButtonWrite.Checked )
        currentNode.InnerText = "2";
      else
        currentNode.InnerText = "0";

      // Demo Filename
      currentNode = (XmlNode)comboBoxDemoFiles.Tag;
      // An empty demo file name leaves the stored value unchanged.
      if ( (this.comboBoxDemoFiles.Text != null) && (this.comboBoxDemoFiles.Text.Length > 0) )
        currentNode.InnerText = this.comboBoxDemoFiles.Text;
      
      //communication
      currentNode = (XmlNode)textBoxCOMPort.Tag;
      currentNode.InnerText = this.textBoxCOMPort.Text;

      // copy integrator settings back into the xml structure for config translator
      for ( int currentIndex = 0; currentIndex < 2; currentIndex++ )
      {
        // Row n of the signal table is written to the element SingleChannel(n+1); channel
        // parameters absent from the XML are skipped.
        XmlNode driverNode = this.m_ConfigurationNode.SelectSingleNode( "Driver" );

        string channelXPath = string.Format("Driver/Channels/Channel[@name=\"SingleChannel{0:d}\"]", currentIndex + 1);
        XmlNode currentChannelNode = m_ConfigurationNode.SelectSingleNode(channelXPath);

        DataRow row = this.m_SignalData.Rows[currentIndex];

        if ( row != null && currentChannelNode != null )
        {
          XmlNode tempNode = currentChannelNode.SelectSingleNode( "Parameter[@name=\"Factor\"]" );
          if ( tempNode != null )
          {
            // The invariant culture keeps '.' as decimal separator, so 2.5 is stored as "2.5".
            tempNode.InnerText = ((double) row["Factor"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
          }
          
          tempNode = currentChannelNode.SelectSingleNode( "Parameter[@name=\"Offset\"]" );
          if ( tempNode != null )
          {
            tempNode.InnerText = ((double) row["Offset"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
          }

          tempNode = currentChannelNode.SelectSingleNode( "Parameter[@name=\"Unit\"]" );
          if ( tempNode != null )
          {
            tempNode.InnerText = (string) row["Unit"];
          }

          tempNode = currentChannelNode.SelectSingleNode( "Parameter[@name=\"Device Name\"]" );
          if ( tempNode != null )
          {
            tempNode.InnerText = (string)row["Name"];
          }
          
          tempNode = currentChannelNode.SelectSingleNode( "Parameter[@name=\"Used\"]" );
          if ( tempNode != null )
          {
            // bool.ToString gives "True" or "False", the exact form the report's case-sensitive
            // Used check expects.
            tempNode.InnerText = ((bool) row["Use"]).ToString();
          }
        }

        // Marks the configuration as no longer the default one; this runs on each loop pass and
        // sets the same node each time.
        XmlNode defaultConfigNode = driverNode.SelectSingleNode( "Parameter[@name=\"Default Config\"]" );
        defaultConfigNode.InnerText = "false";
      }
    }

    /// <summary>
    /// Returns false with a resource message at the first failed rule, checked as empty or null,
    /// then the character pattern, then length; on success errorMessage is null.
    /// </summary>
    private Boolean IsValidDeviceName( String deviceName, out String errorMessage  )
    {
      if ( String.IsNullOrEmpty(deviceName) )
      {
        errorMessage = Resources.PEDAD_CFG_NO_DEVICE_NAME;
        return false;
      }
      Regex regEx;
      const int deviceNameMaxLength = 24;
      // The pattern matches a leading digit or any character other than ASCII letters, digits, '_'
      // and '%'. Examples: "UV_VIS_1" passes, "1UV" fails on its first digit, "UV VIS" fails on
      // the space.
      regEx = new Regex("^\\d|[^a-zA-Z0-9_%]");
      if (regEx.Match(deviceName).Success)
      {
        errorMessage = String.Format(Resources.PEDAD_CFG_DEVICENAME_INVALID_F, deviceName);
        return false;
      }
      // Length is checked after the pattern, so a 25-character name of valid characters fails
      // here, while a name that also breaks the pattern reports the pattern message instead.
      if (deviceName.Length > deviceNameMaxLength)
      {
        errorMessage = String.Format(Resources.PEDAD_CFG_DEVICENAME_TO_LONG_F, deviceName);
        return false;
      }
      errorMessage = null;
      return true;
    }

    private void cancelButton_Click (object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Only the enabled state follows the checkbox; visibility is set once in
    /// ShowConfigurationDialog from the host's debug mode.
    /// </summary>
    private void checkBoxDebugFL_CheckedChanged (object sender, EventArgs e)
    {
      labelDebugFileName.Enabled = checkBoxDebugFL.Checked;
      textBoxDebugFileName.Enabled = checkBoxDebugFL.Checked;
    }

    /// <summary>
    /// The three radio handlers and both combo box handlers all call UpdateDemoModeSettings, which
    /// recomputes every dependent control from the current checked states.
    /// </summary>
    private void radioButtonDemoRead_CheckedChanged( object sender, EventArgs e )
    {
      UpdateDemoModeSettings();
    }
    
    private void radioButtonWrite_CheckedChanged(object sender, EventArgs e)
    {
      UpdateDemoModeSettings();
    }

    private void radioButtonOff_CheckedChanged(object sender, EventArgs e)
    {
      UpdateDemoModeSettings();
    }

    /// <summary>
    /// If the user selects a different demo file from the dropdown box,
    /// the demo mode settings are updated
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void comboBoxDemoFiles_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.UpdateDemoModeSettings();
    }

    /// <summary>
    /// TextChanged covers names typed in Write mode, where the box is editable, so the "Demo"
    /// warning follows the typing.
    /// </summary>
    private void comboBoxDemoFiles_DemoFileNameChanged(object sender, EventArgs e)
    {
      this.UpdateDemoModeSettings();
    }

    /// <summary>
    /// Called only for its side effect of setting or clearing the error icon; the result is
    /// discarded.
    /// </summary>
    private void textBoxCOMPort_TextChanged( object sender, EventArgs e )
    {
      this.IsValidCOMPort();
    }

    /// <summary>
    /// Checks a string for a valid COM port name. The Name of the Port
    /// must be "COM" + Integer whereas the integer can have multiple digits.
    /// </summary>
    /// <returns>True if valid port name, false if not</returns>
    private Boolean IsValidCOMPort()
    {
      string textEntered = this.textBoxCOMPort.Text;
      string portNumberSubString;
      // Everything after the first three characters is taken as the port number; three characters
      // or fewer give an empty number, which TryParse rejects. Example: "COM12" gives "12" and
      // passes, "COM" fails.
      if ( textEntered.Length > 3 )
        portNumberSubString = textEntered.Substring( 3, textEntered.Length - 3 );
      else
        portNumberSubString = "";

      Int32 portNumber;
      // The prefix compare ignores case, so "com3" passes; Int32.TryParse with its default styles
      // also accepts surrounding white space and a leading sign.
      if ( String.Compare( textEntered, 0, "COM", 0, 3, true ) != 0 ||
        !Int32.TryParse( portNumberSubString, out portNumber ) )
      {
        errorProviderGeneralPage.SetError( this.textBoxCOMPort, Resources.MSG_PEDAD_WRONG_COM_PORT );
        return false;
      }

      // An empty string clears the icon.
      errorProviderGeneralPage.SetError( this.textBoxCOMPort, "" );

      return true;
    }

    /// <summary>
    /// This function updates the controls depending on the selected demo mode
    /// </summary>
    private void UpdateDemoModeSettings()
    {
      //setting depending on the demo mode
      this.groupBoxConnection.Enabled = !this.radioButtonRead.Checked;
      // Read mode disables the connection group and its two controls; Off disables the file box.
      this.labelCOMPort.Enabled = !radioButtonRead.Checked;
      this.textBoxCOMPort.Enabled = !radioButtonRead.Checked;

      this.comboBoxDemoFiles.Enabled = !this.radioButtonOff.Checked;
      // Only Write mode lets the user type a new file name (DropDown); the other modes limit the
      // box to listed items (DropDownList).
      this.comboBoxDemoFiles.DropDownStyle = this.radioButtonWrite.Checked ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;


      // In Write mode a file name equal to "Demo", ignoring case, puts error icons on the Write
      // button and the combo box; otherwise both icons are cleared.
      if ( this.radioButtonWrite.Checked  && (this.comboBoxDemoFiles.Text != null) && (string.Compare( this.comboBoxDemoFiles.Text, "Demo", true ) == 0) )
      {
        errorProviderGeneralPage.SetError( this.radioButtonWrite, Resources.PEDAD_CFG_WRITE_NO_DEF_DEMO );
        errorProviderGeneralPage.SetError( this.comboBoxDemoFiles, Resources.PEDAD_CFG_WRITE_NO_DEF_DEMO );
      }
      else
      {
        errorProviderGeneralPage.SetError( this.radioButtonWrite, "" );
        errorProviderGeneralPage.SetError( this.comboBoxDemoFiles, "" );
      }
    }

    /// <summary>
    /// The grid raises DataError when a typed value cannot be stored in the bound column, for
    /// example "abc" in the Double Factor column; the message gives the 1-based row, the typed text
    /// and the column header.
    /// </summary>
    private void dataGridViewSignals_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      DataGridView dataGridViewSignals = (DataGridView) sender;
      String ErrorMessage = String.Format( Resources.PEDAD_CFG_CHL_NO_NUMBER_F, e.RowIndex + 1,
        dataGridViewSignals.CurrentCell.EditedFormattedValue.ToString(),
        dataGridViewSignals.CurrentCell.OwningColumn.HeaderText );

      string Caption = Resources.PEDAD_CFG_CHL_ERROR_CAPTION;
      MessageBox.Show(ErrorMessage, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Column 2 is Name in the grid order Index, Use, Name, Unit, Factor, Offset, and only rows 0
    /// and 1 exist. deviceNameError becomes true when an error was recorded, and
    /// the grid's error text is cleared only when the edited name passes both checks.
    /// </summary>
    private void dataGridViewSignals_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Name column and rows of this dialog
      int deviceNameIndex = 2;
      int rowCount = 2;

      // Device Name is edited and row is valid
      if (e.ColumnIndex == deviceNameIndex && e.RowIndex >= 0 && e.RowIndex < rowCount)
      {
        string deviceName = m_SignalData.Rows[e.RowIndex]["Name"].ToString();

        bool deviceNameError = false;
        // check whether the device name is valid
        string errorMessage;
        if (!IsValidDeviceName(deviceName, out errorMessage))
        {
          // The error is attached to the whole grid rather than the cell, and okButton_Click reads
          // it from there.
          errorProviderGeneralPage.SetError(this.dataGridViewSignals, errorMessage);
          deviceNameError = true;
        }
        else // Whether the device names are valid
        {
          for (int i = 0; i < rowCount; i++)
          {
            if (i != e.RowIndex)
            {
              // Check device name of other rows against this one
              string otherDeviceName = m_SignalData.Rows[i]["Name"].ToString();
              // Names that differ only in case count as duplicates, such as "UV_VIS_1" and
              // "uv_vis_1"; only the edited row is compared with the other row.
              if (string.Compare(deviceName, otherDeviceName, true) == 0)
              {
                errorProviderGeneralPage.SetError(this.dataGridViewSignals, Resources.PEDAD_CFG_DUPLICATE_DEVICE_NAMES);
                deviceNameError = true;
              }
            }
          }
        }
        // Device name is valid
        if (!deviceNameError)
        {
          errorProviderGeneralPage.SetError(this.dataGridViewSignals, "");
        }
      }
    }
    #region help

    private void PELC200DADConfig_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // F1 opens help for the selected tab; setting Handled stops the request from passing on to
      // parent controls.
      m_HelpManager.CallHelpSystem(Handle, GetCurrentHelpTopic());
      hlpevent.Handled = true;
    }

    private void PELC200DADConfig_ButtonHelp_Click(object sender, EventArgs e)
    {
      // Uses the same topic choice as the F1 handler.
      m_HelpManager.CallHelpSystem(Handle, GetCurrentHelpTopic());
    }

    /// <summary>
    /// Get the current selected help topic
    /// </summary>
    private HelpTopics.TopicId GetCurrentHelpTopic()
    {
      // Matches on the tab's Name set in the designer; any other tab falls back to the general
      // page topic.
      switch (configPages.SelectedTab.Name)
      {
        case "generalPage":
          return HelpTopics.TopicId.SHELPID_GENERAL_PAGE;
        case "signalPage":
          return HelpTopics.TopicId.SHELPID_SIGNAL_PAGE;
        default:
          return HelpTopics.TopicId.SHELPID_GENERAL_PAGE;
      }
    }
    #endregion

    #endregion

    #endregion

  }
}
