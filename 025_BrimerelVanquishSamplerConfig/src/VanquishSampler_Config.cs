/*
 * Configuration plug-in for the autosampler driver. It holds the configuration as a
 * SamplerConfigurationParser built from the XML string set through Configuration, and derives
 * report, connection and per-instrument texts from it. ShowConfigurationDialog opens the
 * connection wizard while the configuration is still the default one, and the full configuration
 * dialog afterwards. After either dialog closes with OK, the sampler instrument maps are merged
 * into the main device's map. The AttachedTo setter goes the other way, pushing the host's
 * instrument assignment down into the main device and sampler nodes.
 */
namespace Brimerel.Vanquish.Sampler.Config {
  using Mivotor.Chromeleon.DDK;
  using System;
  using System.Windows.Forms;
  using System.Xml;
  using Brimerel.Vanquish.Sampler.Config.Properties;
  using Brimerel.Vanquish.Utils;

  /// <summary>
  /// Summary description for VanquishSampler_Config.
  /// </summary>
  [DriverID("Brimerel.Vanquish.Autosampler")]
  [CustomIcon("VanquishSampler.bmp")]
  public class VanquishSampler_Config : IConfigurationPluginSharedInstruments, IConfigurationPlugin, IConfigurationDescriptors {
    /// <summary>
    /// Null until Configuration is set; AttachedTo and ConnectInfo check for that case.
    /// </summary>
    private SamplerConfigurationParser m_config = null;

    IInstrumentInfo m_instrumentCfg = null;
    private long m_attachedInstruments;

    public long AttachedTo {
      get {
        return m_attachedInstruments;
      }
      // Always records the value; the XML is changed only once a configuration is loaded.
      set {
        m_attachedInstruments = value;

        if (m_config != null) {
          XmlNode mainAttachedTo = m_config.GetDeviceParameterNode("MainDevice", "Instruments");
          if (mainAttachedTo != null) {
            mainAttachedTo.InnerText = m_attachedInstruments.ToString();
          }

          // A default configuration gives both samplers the full map.
          if (m_config.IsDefaultConfiguration) {
            for (int i = 1; i <= 2; ++i) {
              string sampler = String.Format("Sampler{0:d1}", i);
              XmlNode samplerConnectionTo = m_config.GetDeviceParameterNode(sampler, "Instruments");
              if (samplerConnectionTo != null) {
                samplerConnectionTo.InnerText = m_attachedInstruments.ToString();
              }
            }
          }
          else {
            // Otherwise finds the lowest set bit among the 16 instrument bits: for 12 (binary
            // 1100) it steps 1, 2, 4 and stops at 4. A sampler whose map shares no bit with the
            // new assignment is moved to that single instrument, and a map that still overlaps is
            // kept. When none of the 16 bits is set, the samplers are left as they are.
            int lowestBitSet = 1;
            while (lowestBitSet < 0x10000 && (m_attachedInstruments & lowestBitSet) == 0) {
              lowestBitSet *= 2;
            }

            if (lowestBitSet < 0x10000) {
              for (int i = 1; i <= 2; ++i) {
                string sampler = String.Format("Sampler{0:d1}", i);
                XmlNode samplerConnectionTo = m_config.GetDeviceParameterNode(sampler, "Instruments");
                if (samplerConnectionTo != null) {
                  long connectedInstruments = Convert.ToInt64(samplerConnectionTo.InnerText);
                  if ((m_attachedInstruments & connectedInstruments) == 0) {
                    samplerConnectionTo.InnerText = lowestBitSet.ToString();
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Property that indicates whether to support shared instruments.
    /// </summary>
    public IInstrumentInfo InstrumentConfiguration {
      set { m_instrumentCfg = value; }
    }

    /// <summary>
    /// Property used by to get and set the configuration.
    /// </summary>
    public string Configuration {
      get {
        return m_config.XML;
      }
      set {
        // Builds a new parser from the string each time it is set.
        m_config = new SamplerConfigurationParser(value);
      }
    }

    /// <summary>
    /// Provides additional comments or details about the device configuration
    /// </summary>
    public string ConfigurationReport {
      get { return new ReportGenerator(m_config, m_instrumentCfg).ToString(); }
    }

    /// <summary>
    /// Shows the configuration dialog for editing.
    /// </summary>
    /// <param name="configDriverExchange">Interface that can be
    /// used by the configuration parser to send message to the driver.</param>
    /// <returns> true = configuration changed by OK,
    ///           false = configuration was not changed, Cancel was used to exit.</returns>
    public bool ShowConfigurationDialog(IConfigDriverExchange configDriverExchange) {
      HelpManager helpManager = new HelpManager();

      // The Default Config driver parameter decides which dialog opens. Setting it to "false"
      // after the wizard's OK makes later calls open SamplerConfigurationDialog instead.
      if (m_config.IsDefaultConfiguration) {
        SamplerConnectionWizard connectionWizard = new SamplerConnectionWizard();

        if (connectionWizard != null) {
          // Passes the exchange cast to IConfigSendReceive; Init takes it as IConfigDriverExchange
          // and reads DebugMode from it.
          connectionWizard.Init(m_config, configDriverExchange as IConfigSendReceive, helpManager, m_instrumentCfg);
          if (connectionWizard.ShowDialog() == DialogResult.OK) {
            XmlNode defConfigNode = m_config.GetDriverParameterNode("Default Config");
            if (defConfigNode != null) {
              defConfigNode.InnerText = "false";
            }

            CollectandUpdateInstrumentMapInformation();

            return true;
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        SamplerConfigurationDialog samplerConfigDialog = new SamplerConfigurationDialog();
        if (samplerConfigDialog != null) {
          samplerConfigDialog.Init(m_config, configDriverExchange, helpManager, m_instrumentCfg);
          if (samplerConfigDialog.ShowDialog() == DialogResult.OK) {
            CollectandUpdateInstrumentMapInformation();
            return true;
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
    }

    /// <summary>
    /// ORs both samplers' maps together, e.g. 1 and 2 give 3, and stores the result as the main
    /// device's map and as the AttachedTo value. A union of 0 leaves both unchanged.
    /// </summary>
    private void CollectandUpdateInstrumentMapInformation() {
      long connectionUnion = 0;

      for (int i = 1; i <= 2; ++i) {
        string sampler = String.Format("Sampler{0:d1}", i);
        XmlNode samplerConnectionTo = m_config.GetDeviceParameterNode(sampler, "Instruments");
        if (samplerConnectionTo != null) {
          long connectedInstruments = Convert.ToInt64(samplerConnectionTo.InnerText);
          connectionUnion |= connectedInstruments;
        }
      }

      if (connectionUnion != 0) {
        m_attachedInstruments = connectionUnion;

        XmlNode mainAttachedTo = m_config.GetDeviceParameterNode("MainDevice", "Instruments");
        if (mainAttachedTo != null) {
          mainAttachedTo.InnerText = connectionUnion.ToString();
        }
      }
    }

    /// <summary>
    /// Provides additional description regarding the connection to the device.
    /// Instead of the ConnectInfo, a short name is shown besides the driver name.
    /// </summary>
    public string ConnectInfo {
      // Demo mode shows the virtual text. Otherwise it shows the USB address, followed by a slash
      // and the charger COM port when the charger is enabled. With no configuration it returns an
      // empty string.
      get {
        if (m_config != null) {
          if (m_config.IsDemoMode)
            return Resources.ConnectInfo_Virtual;

          string connectInfo = m_config.USBAddress;
          if (m_config.ChargerEnabled)
            connectInfo = connectInfo + "/" + m_config.ChargerCOMPort;

          return connectInfo;
        }

        return "";
      }
    }

    /// <summary>
    /// Provides additional comments or details about the device configuration
    /// </summary>
    public string InstrumentInfo(InstrumentID Instrument) {
      // With more than one injection unit, and the instrument among the attached ones, the subtype
      // gets a side suffix: Left/Right when the attached map equals Sampler1's map, Left when
      // Sampler1's map is exactly this instrument, and Right when Sampler2's is. For attached 3,
      // Sampler1 1, Sampler2 2 and instrument 2, the Right text is used. Every other case returns
      // the bare subtype.
      string subType = m_config.DriverParameter(ConfigurationParser.STR_Subtype, "");

      if (m_config.NumberOfInjectionUnits > 1) {
        long gate4SamplerLeft = m_config.GetDeviceInstrumentMap("Sampler1");
        long gate4SamplerRight = m_config.GetDeviceInstrumentMap("Sampler2");

        if ((m_attachedInstruments & (int)Instrument) != 0) {
          if (m_attachedInstruments == gate4SamplerLeft) {
            return String.Format("{0} - {1}", subType, Resources.HID_ConnectInfoLeftRight);
          }
          else if (gate4SamplerLeft == (int)Instrument) {
            return String.Format("{0} - {1}", subType, Resources.HID_ConnectInfoLeft);
          }
          else if (gate4SamplerRight == (int)Instrument) {
            return String.Format("{0} - {1}", subType, Resources.HID_ConnectInfoRight);
          }
        }
      }

      return subType;
    }
  }
}
