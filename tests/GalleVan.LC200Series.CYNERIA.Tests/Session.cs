using Mivotor.Chromeleon.DDK.InProcess;
using TestSupport;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    /// <summary>The sampler driver started as the Host's driver command starts it (demo mode).</summary>
    sealed class Session : DriverSession<CYNERIADriver>
    {
        public Session(string configuration = null, bool connect = true) : base(configuration, connect) { }

        public Command Inject => (Command)Ddk.Find("Sampler.Inject");
    }
}
