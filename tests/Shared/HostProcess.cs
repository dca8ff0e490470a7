using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace TestSupport
{
    /// <summary>Runs `mono bin/Host.exe ...` from the repository as a user does: input on standard input, the output collected.</summary>
    static class HostProcess
    {
        public static readonly string Repo = FindRepo();

        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string Bin(string name) => Path.Combine(Repo, "bin", name);

        /// <summary>Host.exe with the arguments; <paramref name="environment"/> holds name/value pairs.</summary>
        public static string Run(string arguments, Action<TextWriter> input, params string[] environment) =>
            Program("Host.exe", arguments, input, environment);

        /// <summary>A start program of bin/ (`mono bin/PROGRAM arguments`), run from the repository as README starts it.</summary>
        public static string Program(string program, string arguments, Action<TextWriter> input, params string[] environment)
        {
            var start = new ProcessStartInfo("mono", "\"" + Bin(program) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Repo,
            };
            for (int i = 0; i < environment.Length; i += 2)
                start.EnvironmentVariables[environment[i]] = environment[i + 1];
            using (Process host = Process.Start(start))
            {
                input(host.StandardInput);
                host.StandardInput.Close();
                Task<string> output = host.StandardOutput.ReadToEndAsync();
                bool ended = output.Wait(300000);
                if (!ended)
                    host.Kill(); // a Host that hangs fails its test instead of holding up the run
                Assert.True(ended, "the Host hung");
                Assert.True(host.WaitForExit(60000));
                return output.Result;
            }
        }

        /// <summary>
        /// `config ID FILE OPTIONS`, FILE holding the configuration text in a new temporary folder beside the named empty
        /// files; a null value in <paramref name="environment"/> stands for that folder.
        /// </summary>
        public static string Config(string id, string configuration, string input, string options, string[] files = null, params string[] environment)
        {
            string folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in files ?? new string[0])
                File.WriteAllText(Path.Combine(folder, name), "");
            string file = Path.Combine(folder, "config.xml");
            File.WriteAllText(file, configuration);
            string output = Run(string.Format("config {0} \"{1}\" {2}", id, file, options), w => w.Write(input),
                Array.ConvertAll(environment, e => e ?? folder));
            Directory.Delete(folder, true);
            return output.Replace("\r", "");
        }

        /// <summary>`driver ID FILE` with the pty modem-line shim.</summary>
        public static string Driver(string id, string configFile, Action<TextWriter> input) =>
            Run(string.Format("driver {0} \"{1}\"", id, configFile), input, "LD_PRELOAD", Bin("libptymodem.so"));
    }
}
