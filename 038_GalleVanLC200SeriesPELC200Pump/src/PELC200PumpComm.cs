namespace GalleVan.LC200Series.PELC200Pump
{
  using System;
  using System.IO.Ports;
  using Mivotor.Chromeleon.Symbols;
  using System.Threading;

  /// <summary>Contains the communication layer to the pump.</summary>
  public class PELC200PumpComm
  {
    private SerialPort m_SerialPort;
    private bool m_DemoMode;
    private Mutex m_Mutex = new Mutex();
    private IDevice m_MyDevice;

    /// <summary>Constructor, initializes the COM communication layer. Opens the port and
    /// configures the port settings.</summary>
    /// <param name="portName">COM port name, for example "COM1"</param>
    /// <param name="demoMode">Is DemoMode</param>
    public PELC200PumpComm(string portName, bool demoMode, IDevice device)
    {
      m_DemoMode = demoMode;
      m_MyDevice = device;

      if (!m_DemoMode)
      {
        // 2400 baud, 8N1, RTS/CTS handshake; replies end with "\n".
        m_SerialPort = new SerialPort(portName, 2400, Parity.None, 8, StopBits.One);
        m_SerialPort.Handshake = Handshake.RequestToSend;
        m_SerialPort.NewLine = "\n";
        m_SerialPort.WriteTimeout = 500;  // 500 ms is enough
        m_SerialPort.ReadTimeout = 1000;
        // This first Open is outside the try, so its failure propagates to the caller; the try
        // covers only the reopen and the buffer flush.
        m_SerialPort.Open();
        try
        {
          if (m_SerialPort.IsOpen == false)
          {
            m_SerialPort.Open();
          }
          m_SerialPort.DiscardOutBuffer();
          m_SerialPort.DiscardInBuffer();
        }
        catch (Exception e)
        {
          m_MyDevice.AuditMessage(AuditLevel.Alert, e.Message);
        }
      }
    }

    /// <summary>Terminates communication to the pump.</summary>
    public void CloseCOMPort()
    {
      if (!m_DemoMode)
      {
        try
        {
          m_Mutex.WaitOne();
          if (m_SerialPort != null && m_SerialPort.IsOpen) { m_SerialPort.Close(); }
          m_Mutex.ReleaseMutex();
        }
        catch (Exception e)
        {
          m_MyDevice.AuditMessage(AuditLevel.Alert, e.Message);
        }
      }
    }

    /// <summary>Sends a command to the pump.
    /// Commands not starting with 'e' and their answers are written to the audit trail.</summary>
    /// <param name="cmd">String without trailing carriage return</param>
    public string SendCmd(string cmd)
    {
      if (m_DemoMode)
      {
        // Demo mode never touches the port and answers "0" to every command.
        return "0";
      }
      // cmd must be non-empty: an empty string throws here, before the port is touched.
      if (cmd[0] != 'e')
      {
        m_MyDevice.AuditMessage(AuditLevel.InstrumentSystem, "=====> [" + cmd + "]");
      }
      string sb = "";
      try
      {
        // The mutex keeps each write/read pair together so concurrent callers do not read each
        // other's replies; stale input is discarded first for the same reason.
        m_Mutex.WaitOne();
        m_SerialPort.DiscardInBuffer();
        m_SerialPort.DiscardOutBuffer();
        m_SerialPort.WriteLine(cmd);
        sb = m_SerialPort.ReadLine();
        m_Mutex.ReleaseMutex();

        if (cmd[0] != 'e')
        {
          m_MyDevice.AuditMessage(AuditLevel.InstrumentSystem, "<===== [" + sb + "]");
        }
        return sb;
      }
      catch
      {
        // Any failure, including no reply line within the 1000 ms read timeout, returns
        // "-timeout-".
        try
        {
          m_SerialPort.DiscardInBuffer();
        }
        catch
        {
        }
        m_Mutex.ReleaseMutex();
        m_MyDevice.AuditMessage(AuditLevel.InstrumentSystem, "--timeout--");
        return "-timeout-";
      }
    }
  }
}
