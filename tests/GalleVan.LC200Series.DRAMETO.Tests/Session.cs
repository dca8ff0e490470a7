using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.InProcess;
using TestSupport;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    /// <summary>The driver started as the Host's driver command starts it; it is disconnected at the end even when not connected.</summary>
    sealed class Session : DriverSession<DRAMETODriver>
    {
        public Session(string configuration = null, bool connect = true) : base(configuration, connect)
        {
            Connected = true;
            // The first status poll makes the device ready.
            if (connect && !WaitFor(() => Int("UV.Ready") == 1))
                throw new TimeoutException("UV ready");
        }

        public Channel Channel => Ddk.Channels.Single();
        public void Run(string path) => ((Command)Ddk.Find(path)).Invoke(RunContext.Manual());
    }
}
