/*
 * Adapts the pump to the Chromeleon driver interfaces. The constructor loads configuration XML
 * from an embedded default, and IDriver.Configuration can replace it. That XML is parsed into
 * fields for device name, port, demo flag, module type and micro-pump flag. Init must run before
 * Connect, because it parses the configuration again, builds a PELC200PumpSpecification of limits
 * and solvent names, and creates the PELC200PumpDevice and IDevice that Connect and Disconnect
 * rely on. Connect opens a PELC200PumpComm on the configured port and has the device confirm it,
 * Disconnect and ErrorDisconnect close that port, and a send/receive hook answers the port-list
 * request.
 */
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Xml;
using GalleVan.LC200Series.PELC200Pump.Properties;

namespace GalleVan.LC200Series.PELC200Pump
{
  [DriverID("Mivotor.GalleVan.LC200.Pump")]
  public class PELC200PumpDriver : IDriver, IDriverSendReceive
  {
    /// <summary>
    /// Starting value only; GetValuesFromConfiguration overwrites it from the Communication "Port"
    /// parameter, which the constructor already calls.
    /// </summary>
    private string m_COMPort = "COM1";
    private IDDK m_DDK;
    /// <summary>
    /// Driver-side device object built in Init from the specification; Connect and Disconnect call
    /// its OnConnect and OnDisconnect.
    /// </summary>
    private PELC200PumpDevice m_MyDevice;
    /// <summary>
    /// Open communication object; null means no port is open, which Connect, Disconnect and
    /// ErrorDisconnect all test before acting.
    /// </summary>
    private PELC200PumpComm m_Comm;
    /// <summary>
    /// IDevice returned by m_MyDevice.Create in Init, used here as the target of every audit
    /// message.
    /// </summary>
    private IDevice m_PumpDevice;
    /// <summary>
    /// Raw configuration XML; the setter only stores it, and the values are read from it again in
    /// Init.
    /// </summary>
    private string m_Configuration;
    private string m_DeviceName;
    private string m_PumpType;
    /// <summary>
    /// Both flags are parsed with Boolean.Parse, so configuration text other than "true" or "false"
    /// in any letter case makes parsing throw.
    /// </summary>
    public bool m_DemoMode;
    public bool m_IsMicroPump;

    public PELC200PumpComm Comm { get { return m_Comm; } }

    /// <summary>
    /// Reads the embedded default configuration so the driver holds parsed values before any
    /// configuration is assigned; any failure is traced and rethrown, and the finally block closes
    /// the stream even when reading fails.
    /// </summary>
    public PELC200PumpDriver()
    {
      Stream input = null;

      try
      {
        input = GetType().Assembly.GetManifestResourceStream("GalleVan.LC200Series.PELC200Pump.DefaultConfiguration.xml");
        using (StreamReader sr = new StreamReader(input))
        {
          m_Configuration = sr.ReadToEnd();
        }

        GetValuesFromConfiguration();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
        throw;
      }
      finally
      {
        if (input != null)
          input.Close();
      }
    }

    #region IDriver Members

    /// <summary>
    /// The setter does not parse; a new configuration takes effect only at the next Init.
    /// </summary>
    string IDriver.Configuration
    {
      get
      {
        return m_Configuration;
      }
      set
      {
        m_Configuration = value;
      }
    }

    /// <summary>
    /// If a port is already open, only an error is audited and the existing connection still goes
    /// through the device check below. An IOException while opening is audited and turned into a
    /// DDK disconnect request instead of being thrown.
    /// </summary>
    void IDriver.Connect()
    {
      try
      {
        if (m_Comm == null)
        {
          m_Comm = new PELC200PumpComm(m_COMPort, m_DemoMode, m_PumpDevice);
        }
        else
        {
          m_PumpDevice.AuditMessage(AuditLevel.Error, Properties.Resources.ERR_PortOpen);
        }
      }
      catch (IOException e)
      {
        m_PumpDevice.AuditMessage(AuditLevel.Error, e.Message);
        m_DDK.Disconnect();
        return;
      }

      if (m_Comm != null) /// Device check
      {
        // When OnConnect reports failure the port is closed and cleared before throwing, so a
        // later Connect creates a fresh PELC200PumpComm.
        if (!m_MyDevice.OnConnect())
        {
          m_Comm.CloseCOMPort(); m_Comm = null;
          throw new Exception(Properties.Resources.ERR_Communication);
        }
      }
      else
      {
        m_PumpDevice.AuditMessage(AuditLevel.Fatal, Properties.Resources.ERR_Connect);
      }
    }

    /// <summary>
    /// The device is told first, while m_Comm is still set, and only then is the port closed and
    /// cleared.
    /// </summary>
    void IDriver.Disconnect()
    {
      m_MyDevice.OnDisconnect();
      if (m_Comm != null)
      {
        m_Comm.CloseCOMPort();
        m_Comm = null;
      }
    }

    void IDriver.Exit()
    {
    }

    /// <summary>
    /// Keeps the DDK for later disconnect requests and parses the current configuration again
    /// before building the specification; a missing Configuration/Driver node yields a null
    /// specification and an ArgumentNullException.
    /// </summary>
    void IDriver.Init(IDDK ddk)
    {
      m_DDK = ddk;
      XmlDocument doc = GetValuesFromConfiguration();
      PumpType pType = GetPumpType();
      PELC200PumpSpecification spec = GetPumpSpecification(pType, doc.SelectSingleNode("Configuration/Driver"));
      if (spec == null)
      {
        throw new ArgumentNullException("pumpSpecification");
      }
      m_MyDevice = new PELC200PumpDevice(this, spec, pType, m_IsMicroPump);
      m_PumpDevice = m_MyDevice.Create(ddk, m_DeviceName);
    }

    #endregion

    /// <summary>
    /// Loads m_Configuration and copies five values into fields through fixed XPath queries, each
    /// of which must find its node. The IsMicroPump query takes the first Device element, unlike
    /// the name-filtered MainDevice queries. The document is returned so Init can read the limits
    /// from it.
    /// </summary>
    private XmlDocument GetValuesFromConfiguration()
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(m_Configuration);
      m_DeviceName = doc.SelectSingleNode("Configuration/Driver/Device[@name=\"MainDevice\"]/" +
        "Parameter[@name=\"Device Name\"]").InnerText;
      m_COMPort = doc.SelectSingleNode("Configuration/Driver/Communication/Parameter[@name=\"Port\"]").InnerText;
      m_DemoMode = Boolean.Parse(doc.SelectSingleNode("Configuration/Driver/Parameter[@name=\"Demo Mode\"]").InnerText);
      m_PumpType = doc.SelectSingleNode("Configuration/Driver/Device[@name=\"MainDevice\"]/" +
        "Parameter[@name=\"Module\"]").InnerText;
      m_IsMicroPump = Boolean.Parse(doc.SelectSingleNode("Configuration/Driver/Device/IsMicroPump").InnerText);
      return doc;
    }

    /// <summary>
    /// Enum.IsDefined is case-sensitive, so only an exact PumpType name passes: "Binary" gives
    /// Binary, while "binary" or an empty module falls back to Quarternary.
    /// </summary>
    private PumpType GetPumpType()
    {
      if (String.IsNullOrEmpty(m_PumpType) || !Enum.IsDefined(typeof(PumpType), m_PumpType))
      {
        return PumpType.Quarternary;
      }
      return (PumpType)Enum.Parse(typeof(PumpType), m_PumpType, true);
    }

    /// <summary>
    /// All three pump types read the shared PELC200Limits node and differ only in which solvent
    /// node follows. For a micro pump, PELC200MicroLimits then overwrites all eight limit fields
    /// while the solvent data stays.
    /// </summary>
    private PELC200PumpSpecification GetPumpSpecification(PumpType pType, XmlNode driverNode)
    {
      if (driverNode != null)
      {
        PELC200PumpSpecification spec = null;
        switch (pType)
        {
          case PumpType.Binary:
            spec = ReadLimits(driverNode.SelectSingleNode("PELC200Limits"));
            spec = ReadSolvents(driverNode.SelectSingleNode("BinarySolvents"), spec);
            break;
          case PumpType.Isocratic:
            spec = ReadLimits(driverNode.SelectSingleNode("PELC200Limits"));
            spec = ReadSolvents(driverNode.SelectSingleNode("IsoSolvents"), spec);
            break;
          case PumpType.Quarternary:
            spec = ReadLimits(driverNode.SelectSingleNode("PELC200Limits"));
            spec = ReadSolvents(driverNode.SelectSingleNode("QuarternarySolvents"), spec);
            break;
        }

        if (m_IsMicroPump)
        {
          UpdateLimits(ref spec, driverNode.SelectSingleNode("PELC200MicroLimits"));
        }
        return spec;
      }
      return null;
    }

    private PELC200PumpSpecification ReadLimits(XmlNode limitsNode)
    {
      PELC200PumpSpecification spec = new PELC200PumpSpecification();
      UpdateLimits(ref spec, limitsNode);
      return spec;
    }

    private void UpdateLimits(ref PELC200PumpSpecification spec, XmlNode limitsNode)
    {
      // Parsing with the invariant culture reads a value such as "0.001" the same way under any
      // system locale.
      spec.LowerFlowLimit = double.Parse(limitsNode.SelectSingleNode("Flow/Minimum").InnerText, NumberFormatInfo.InvariantInfo);
      spec.UpperFlowLimit = double.Parse(limitsNode.SelectSingleNode("Flow/Maximum").InnerText, NumberFormatInfo.InvariantInfo);
      spec.LowerPressureLimit = double.Parse(limitsNode.SelectSingleNode("Pressure/Minimum").InnerText, NumberFormatInfo.InvariantInfo);
      spec.UpperPressureLimit = double.Parse(limitsNode.SelectSingleNode("Pressure/Maximum").InnerText, NumberFormatInfo.InvariantInfo);
      spec.FlowUnit = limitsNode.SelectSingleNode("Flow/Unit").InnerText;
      spec.FlowPrecision = int.Parse(limitsNode.SelectSingleNode("Flow/RangePrecision").InnerText, NumberFormatInfo.InvariantInfo);
      spec.PressurePrecision = int.Parse(limitsNode.SelectSingleNode("Pressure/RangePrecision").InnerText, NumberFormatInfo.InvariantInfo);
      spec.PressureUnit = limitsNode.SelectSingleNode("Pressure/Unit").InnerText;
    }

    /// <summary>
    /// NumberOfSolvents keeps the configured count, but at most four names, A to D, are added;
    /// Number 2 adds only A and B. A missing solvent node leaves zero solvents and an empty list.
    /// </summary>
    private PELC200PumpSpecification ReadSolvents(XmlNode solventsNode, PELC200PumpSpecification spec)
    {
      if (solventsNode != null)
      {
        spec.NumberOfSolvents = int.Parse(solventsNode.SelectSingleNode("Number").InnerText, NumberFormatInfo.InvariantInfo);
        if (spec.NumberOfSolvents >= 1) spec.SolventNames.Add(solventsNode.SelectSingleNode("A").InnerText);
        if (spec.NumberOfSolvents >= 2) spec.SolventNames.Add(solventsNode.SelectSingleNode("B").InnerText);
        if (spec.NumberOfSolvents >= 3) spec.SolventNames.Add(solventsNode.SelectSingleNode("C").InnerText);
        if (spec.NumberOfSolvents >= 4) spec.SolventNames.Add(solventsNode.SelectSingleNode("D").InnerText);
      }
      return spec;
    }

    /// <summary>
    /// Unlike IDriver.Disconnect, this skips the device's OnDisconnect, closes the port directly
    /// and then asks the DDK to disconnect the driver.
    /// </summary>
    public void ErrorDisconnect()
    {
      if (m_Comm != null)
      {
        m_Comm.CloseCOMPort();
        m_Comm = null;
      }
      m_DDK.Disconnect();
    }

    #region IDriverSendReceive interface

    /// <summary>
    /// Only the text before the first '#' is treated as the command; any other command leaves the
    /// empty answer.
    /// </summary>
    public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
    {
      outputString = ""; // We return an empty string by default.
      // Answer a request for the list of all available serial ports.
      string[] splitInputString = inputString.Split(new char[] { '#' });
      if (splitInputString[0] == "ListComPorts")
      {
        outputString = ListComPorts();
      }
    }

    /// <summary>
    /// Joins the system port names with '#', so COM1 and COM3 give "COM1#COM3"; the trailing '#'
    /// left by the loop is trimmed, and no ports gives an empty string.
    /// </summary>
    private String ListComPorts()
    {
      string[] availablePorts = SerialPort.GetPortNames();
      if (availablePorts == null || availablePorts.Length == 0)
      {
        return "";
      }
      else
      {
        string portNames = "";
        foreach (var portName in availablePorts)
        {
          portNames = portNames + portName + "#";
        }
        return portNames.TrimEnd(new char[]{'#'});
      }
    }

    #endregion IDriverSendReceive interface
  }

  /// <summary>
  /// Holds the flow and pressure limits, units, precisions and solvent names that Init hands to
  /// PELC200PumpDevice.
  /// </summary>
  class PELC200PumpSpecification
  {
    internal PELC200PumpSpecification()
    {
      SolventNames = new System.Collections.Generic.List<string>();
    }

    internal string FlowUnit { get; set; }
    internal double LowerFlowLimit { get; set; }
    internal double UpperFlowLimit { get; set; }

    internal string PressureUnit { get; set; }
    internal double LowerPressureLimit { get; set; }
    internal double UpperPressureLimit { get; set; }

    internal int NumberOfSolvents { get; set; }
    internal System.Collections.Generic.List<string> SolventNames { get; set; }
    internal int FlowPrecision { get; set; }
    internal int PressurePrecision { get; set; }
  }
}
