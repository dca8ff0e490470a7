// Stand-in for the LC200 diode-array detector driver (not in the repository) where it answers its
// configuration dialog (part 029) through the configuration program. Request "GetDemoFiles": the
// names (without extension) of the demo data files "*.dad" that the driver finds in its demo
// folder, each followed by ';'. The folder is the setting LC200DAD_DEMO_FOLDER, else the folder of
// this assembly. An answer starting with '@' is an error text: unknown request, missing folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace LC200DADDriverStandIn
{
    [DriverStandIn("Mivotor.GalleVan.LC200.DAD")]
    public class DemoFileAnswers : IDriverSendReceive
    {
        public static string DemoFolder =>
            Environment.GetEnvironmentVariable("LC200DAD_DEMO_FOLDER") ?? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            if (inputString != "GetDemoFiles")
                outputString = "@Unknown request " + inputString + ".";
            else if (!Directory.Exists(DemoFolder))
                outputString = "@The demo folder " + DemoFolder + " does not exist.";
            else
                outputString = string.Concat(Directory.GetFiles(DemoFolder, "*.dad")
                    .Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).Select(n => n + ";"));
        }
    }
}
