// Example of part 007: starts the hardware monitoring worker as its service does, with the DDK
// enumeration read from a file, the sample plug-ins watching a devices file, and the stand-in
// real-time kernel on the hardware monitoring pipe; after a while it stops the worker and prints
// what the kernel was told to add.
//   mono bin/AutoConfigurationExample.exe <enumeration.xml> <instruments.txt> <devices.txt> [--seconds N] [--fail-first-add CODE] [--icm-busy]
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF;
using RealTimeKernelStandIn;

namespace AutoConfigurationExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: AutoConfigurationExample <enumeration.xml> <instruments.txt> <devices.txt> [--seconds N] [--fail-first-add CODE] [--icm-busy]");
                return 2;
            }
            var appender = new log4net.Appender.ConsoleAppender { Layout = new log4net.Layout.PatternLayout("service: %-5level %message%newline") };
            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Program).Assembly), appender);
            Environment.SetEnvironmentVariable("CM_DDK_ENUMERATION", Path.GetFullPath(args[0]));
            Environment.SetEnvironmentVariable("SAMPLE_DEVICES_FILE", Path.GetFullPath(args[2]));
            int seconds = Option(args, "--seconds", 8);

            var kernel = new RealTimeKernel(File.ReadAllLines(args[1]), Console.Out)
            {
                FailNextAddWith = Option(args, "--fail-first-add", 0),
                IcmBusy = args.Contains("--icm-busy")
            };
            var stopKernel = new CancellationTokenSource();
            Task kernelTask = Task.Run(() => kernel.Run(stopKernel.Token));

            using (var worker = new HardwareMonitoringServiceWorker())
            {
                try
                {
                    worker.StartUp(false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("StartUp failed: " + ex.Message);
                    stopKernel.Cancel();
                    return 1;
                }
                Console.WriteLine("worker started; stop timeout " + worker.GetStopTimeout());

                using (var tray = new WcfHardwareMonitoringClient())
                {
                    tray.DriverConfiguredEvent += (s, e) => Console.WriteLine("tray: [{0}] {1}: {2} ({3})", e.Icon, e.Title, e.Message, e.Action);
                    tray.Connect();
                    Console.WriteLine("tray client connected: " + tray.IsConnected);
                    Thread.Sleep(seconds * 1000);
                }
                worker.Stop();
            }
            stopKernel.Cancel();
            kernelTask.Wait(2000);
            Console.WriteLine("kernel driver instances:");
            foreach (DriverInstance d in kernel.DriverInstances) Console.WriteLine("  " + d);
            return 0;
        }

        static int Option(string[] args, string name, int fallback)
        {
            int i = Array.IndexOf(args, name);
            return i > 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : fallback;
        }
    }
}
