// Example driver of part 032 (the attribute-driven device base library): a simulated GC-MS whose
// device (GcMsDevice) and data channel (MsChannel) get their symbols from attributes. Started by the
// Host: mono bin/Host.exe driver Brimerel.GCMS.Example [config-file]; a config file holds the
// device name (empty: the name from the resources).
using System;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace Brimerel.GCMS.Chromeleon.Driver.Example
{
    [DriverID("Brimerel.GCMS.Example")]
    public class ExampleDriver : IDriver
    {
        GcMsDevice m_Device;
        MsChannel m_Channel;

        public string Configuration { get; set; }

        public void Init(IDDK ddk)
        {
            m_Device = new GcMsDevice(Configuration == null ? null : Configuration.Trim(), ddk, this);
            m_Channel = new MsChannel(null, ddk, this);
            m_Channel.SetOwner(m_Device);
            m_Device.AddAttribute(AttributeCategory.Xml3rdPartyData, "<GcMs Channel=\"" + m_Channel.DeviceName + "\"/>");
        }

        public void Connect() { m_Device.Connected(true); }

        public void Disconnect() { m_Device.Connected(false); }

        public void Exit() { }

        /// <summary>The scan rate the mass spectrometer runs at (scans per second).</summary>
        internal int ScanRate => m_Device.ScanRate ?? 1;
    }

    /// <summary>The total ion current: on AcqOn the simulated spectrometer sends 6 s of scans.</summary>
    [Channel("TicName", "TicHelp", 1, 20, 0, "UnitHz")]
    public class MsChannel : ChannelBase<ExampleDriver>
    {
        public MsChannel(string name, IDDK ddk, ExampleDriver driver)
            : base(name, ddk, driver)
        {
            AcquisitionOn += (sender, args) => SendScans(6 * Driver.ScanRate);
            AcquisitionOff += (sender, args) => Channel.AuditMessage(AuditLevel.Normal, IsAcquiring
                ? "Acquisition off: the run goes on until its data is finished."
                : "Acquisition off: baseline monitor ended.");
            DataFinished += (sender, args) =>
            {
                Channel.AuditMessage(AuditLevel.Normal, "Data finished.");
                Channel.NoMoreData();
            };
        }

        /// <summary>A peak in the middle of the scans, on a flat baseline.</summary>
        void SendScans(int count)
        {
            int[] scans = new int[count];
            for (int i = 0; i < count; i++)
            {
                double x = (i - count / 2.0) / (count / 10.0);
                scans[i] = 1000 + (int)(50000 * Math.Exp(-x * x));
            }
            Channel.UpdateData(0, scans);
        }
    }
}
