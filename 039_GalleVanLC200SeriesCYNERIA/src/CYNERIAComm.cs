/*
 * Drives an autosampler over a serial line, or a demo mode with no port, by turning typed get and
 * set requests into short text commands. Every real request goes through SendCmd, which writes one
 * line and reads one reply line under a mutex, and returns an empty string on any failure; callers
 * turn that empty string into Nak. Get requests send "G,n" and accept a reply only if it echoes
 * that prefix plus a comma. Set and control requests read the reply as a numeric status code. The
 * port is opened in the constructor and released by CloseCOMPort; in demo mode the port is never
 * touched and every method but SendCmd reports Ack.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using Mivotor.Chromeleon.Symbols;

namespace GalleVan.LC200Series.CYNERIA
{
    public class CYNERIAComm
    {
        // Class for the communication with Autosampler and the execution of Autosampler commands.
        public string LastCommand { get { return m_LastCommand; } }

        /// <summary>
        /// Null in demo mode; every use of it sits behind a m_DemoMode check.
        /// </summary>
        private readonly SerialPort m_SerialPort;
        private readonly bool       m_DemoMode;
        /// <summary>
        /// Keeps each write and its matching read together, so with several threads one caller
        /// cannot take another caller's reply.
        /// </summary>
        private readonly Mutex      m_Mutex = new Mutex();
        /// <summary>
        /// Assigned only after WriteLine succeeds, so a failed write leaves the previous command in
        /// place.
        /// </summary>
        private string              m_LastCommand;

        /// <summary>
        /// Numeric values match the status codes read back in SendCtrl and SetCmd; Nak is also what
        /// this class returns when a reply is empty or does not match.
        /// </summary>
        public enum EResponse
        {
            Nak      = -1,
            Ack      = 0,
            Busy     = 1,
            OutRange = 2,
            Offline  = 8,
            Rejected = 9
        }
        
        public CYNERIAComm(string portName, bool demoMode)
        {
            m_DemoMode = demoMode;
            if (!m_DemoMode)
            {
                // 2400 baud, 8 data bits, no parity, one stop bit, no handshake. NewLine "\r"
                // makes WriteLine end with CR and ReadLine stop at CR. ReadTimeout of 1000 ms
                // makes a silent device raise a timeout that SendCmd catches.
                m_SerialPort = new SerialPort(portName, 2400, Parity.None, 8, StopBits.One)
                               {
                                   Handshake = Handshake.None,
                                   DtrEnable = true, NewLine = "\r", ReadTimeout = 1000
                               };
                // Not caught here, so a missing or busy port makes the constructor throw.
                m_SerialPort.Open();
            }
        }

        public void CloseCOMPort()
        {
            if (!m_DemoMode)
                m_SerialPort.Close();
        }

        public string SendCmd(string cmd)
        {
            if (m_DemoMode)
                return String.Empty;
            try
            {
                // Waits with no timeout until any other caller's exchange has finished.
                m_Mutex.WaitOne();
                m_SerialPort.WriteLine(cmd);
                m_LastCommand = cmd;
                string tmp = m_SerialPort.ReadLine();
                m_Mutex.ReleaseMutex();
                return tmp;
            }
            catch
            {
                try
                {
                    // Drops any partial or late reply so it is not read as the answer to the next
                    // command; the inner catch ignores failures such as a closed port.
                    m_SerialPort.DiscardInBuffer();
                }
                catch
                {
                }
                // Released on the error path too, otherwise every later caller would block at
                // WaitOne.
                m_Mutex.ReleaseMutex();
                return String.Empty;
            }
        }

        public EResponse SendCtrl(int ctrl)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = ctrl.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            // The reply is cast as is, so "9" gives Rejected; text that is not a number throws
            // FormatException to the caller.
            return String.IsNullOrEmpty(tmp) ? EResponse.Nak : (EResponse) Convert.ToInt32(tmp, CultureInfo.InvariantCulture);
        }
        
        // method to get an integer property.
        public EResponse GetCmd(int cmdNo, IIntProperty property)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "G," + cmdNo.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            // With cmdNo 12 the request is "G,12". A reply of "G,12,350" passes, but "G,120,5"
            // does not, because the trailing comma is part of the prefix.
            if (tmp.StartsWith(cmd + ","))
            {
                // Takes only the text after the last comma, so "G,12,350" yields "350".
                string value = tmp.Substring(tmp.LastIndexOf(",", StringComparison.Ordinal) + 1);
                property.Update(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                return EResponse.Ack;
            }
            return EResponse.Nak;
        }

        // method to get a string property.
        public EResponse GetCmd(int cmdNo, IStringProperty property)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "G," + cmdNo.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            if (tmp.StartsWith(cmd + ","))
            {
                string value = tmp.Substring(tmp.LastIndexOf(",", StringComparison.Ordinal) + 1);
                // The text is passed on unparsed, with no trimming.
                property.Update(value);
                return EResponse.Ack;
            }
            return EResponse.Nak;
        }

        // method to get a double property.
        public EResponse GetCmd(int cmdNo, IDoubleProperty property)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "G," + cmdNo.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            if (tmp.StartsWith(cmd + ","))
            {
                string value = tmp.Substring(tmp.LastIndexOf(",", StringComparison.Ordinal) + 1);
                // The invariant culture means "1.5" is read with a point as the decimal mark
                // whatever the system locale.
                property.Update(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                return EResponse.Ack;
            }
            return EResponse.Nak;
        }
        
        // method to get an integer value.
        public EResponse GetCmd(int cmdNo, ref int property)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "G," + cmdNo.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            if (tmp.StartsWith(cmd + ","))
            {
                string value = tmp.Substring(tmp.LastIndexOf(",", StringComparison.Ordinal) + 1);
                // On Nak the caller's variable keeps its previous value.
                property = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                return EResponse.Ack;
            }
            return EResponse.Nak;
        }

        // method to get a double value.
        public EResponse GetCmd(int cmdNo, ref double property)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "G," + cmdNo.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            if (tmp.StartsWith(cmd + ","))
            {
                string value = tmp.Substring(tmp.LastIndexOf(",", StringComparison.Ordinal) + 1);
                property = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return EResponse.Ack;
            }
            return EResponse.Nak;
        }

        // method to set an integer.
        public EResponse SetCmd(int cmdNo, int value, IIntProperty property)
        {
            if (m_DemoMode)
            {
                // Demo mode stores the value straight away, so the property reflects the request
                // without a device.
                property.Update(value);
                return EResponse.Ack;
            }

            // For example, cmdNo 5 and value 100 give "S,5,100".
            var cmd = "S," + cmdNo.ToString(CultureInfo.InvariantCulture) + "," + value.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);

            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            // The property is updated only when the device answers 0; any other code, such as "2"
            // for OutRange, is returned and the property keeps its old value.
            if (Convert.ToInt32(tmp, CultureInfo.InvariantCulture) == 0)
            {
                property.Update(value);
                return EResponse.Ack;
            }
            return (EResponse) Convert.ToInt32(tmp, CultureInfo.InvariantCulture);
        }

        // method to set a double.
        public EResponse SetCmd(int cmdNo, double value, IDoubleProperty property)
        {
            if (m_DemoMode)
            {
                property.Update(value);
                return EResponse.Ack;
            }
            // "0.00" sends two decimals, so 2.5 goes out as "2.50" and 0.123 as "0.12", while the
            // property is updated with the unrounded value.
            string cmd = "S," + cmdNo.ToString(CultureInfo.InvariantCulture) + "," + value.ToString("0.00", CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);

            if (String.IsNullOrEmpty(tmp))
                return EResponse.Nak;

            if (Convert.ToInt32(tmp, CultureInfo.InvariantCulture) == 0)
            {
                property.Update(value);
                return EResponse.Ack;
            }
            return (EResponse) Convert.ToInt32(tmp, CultureInfo.InvariantCulture);
        }       
        
        // method to set an integer value.
        public EResponse SetCmd(int cmdNo, int value)
        {
            if (m_DemoMode)
                return EResponse.Ack;

            string cmd = "S," + cmdNo.ToString(CultureInfo.InvariantCulture) + "," + value.ToString(CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            // The status is returned as is, with nothing to update.
            return String.IsNullOrEmpty(tmp) ? EResponse.Nak : (EResponse) Convert.ToInt32(tmp, CultureInfo.InvariantCulture);
        }

        // method to set a double value.
        public EResponse SetCmd(int cmdNo, double value)
        {
            if (m_DemoMode)
                return EResponse.Ack;
            string cmd = "S," + cmdNo.ToString(CultureInfo.InvariantCulture) + "," + value.ToString("0.00", CultureInfo.InvariantCulture);
            string tmp = SendCmd(cmd);
            return String.IsNullOrEmpty(tmp) ? EResponse.Nak : (EResponse) Convert.ToInt32(tmp, CultureInfo.InvariantCulture);
        }
    }
}
