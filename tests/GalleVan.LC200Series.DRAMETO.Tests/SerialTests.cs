using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using LC200UVDetectorSim;
using TestSupport;
using Xunit;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    /// <summary>The COM path: Host.exe drives the detector stand-in over a socat pty pair.</summary>
    public class SerialTests
    {
        /// <summary>Runs `mono bin/Host.exe driver ...` as a user does, with the pty modem-line shim.</summary>
        static string Host(string configFile, string input) => HostProcess.Driver("Mivotor.GalleVan.LC200.UV", configFile, w => w.Write(input));

        [Fact]
        public void SerialConnectAcquireRecordAndReplay()
        {
            string name = "TestRecord" + Process.GetCurrentProcess().Id;
            string recording = HostProcess.Bin(name + ".DRAMETO");
            try
            {
                using (PtyPair pty = new PtyPair(new UVDetector().Run))
                {
                    string config = Session.DefaultConfiguration.Replace(">COM1<", ">" + pty.Port + "<").Replace(">Demo<", ">" + name + "<");
                    string record = Path.Combine(pty.Folder, "record.xml"), replay = Path.Combine(pty.Folder, "replay.xml");
                    File.WriteAllText(record, config.Replace("\"Demo Mode\">1", "\"Demo Mode\">2"));
                    File.WriteAllText(replay, config);

                    string output = Host(record, "UV_VIS.Data_Collection_Rate = 20\nwait 1\nUV_VIS.AcqOn\nwait 2\nUV._ManualCommand = W,2\nwait 1\nUV_VIS.AcqOff\nquit\n");
                    Assert.Contains("ModelNo = LC200 UV Detector", output);
                    Assert.Contains("Invalid wavelength range", output);
                    Assert.Matches(@"Acquisition finished, [1-9]\d* data points", output);
                    Assert.True(File.Exists(recording));

                    output = Host(replay, "UV_VIS.Data_Collection_Rate = 20\nUV_VIS.AcqOn\nwait 1.5\nUV_VIS.AcqOff\nquit\n");
                    Assert.Contains("ModelNo = 200 UV Detector", output);
                    Assert.Matches(@"Acquisition finished, [1-9]\d* data points", output);
                }
            }
            finally
            {
                File.Delete(recording);
            }
        }

        /// <summary>Reads LF-ended commands from the port until it ends and answers each with answer(command), LF CR.</summary>
        static void Serve(Stream port, Func<string, string> answer)
        {
            StreamReader reader = new StreamReader(port, Encoding.ASCII);
            for (string line; (line = reader.ReadLine()) != null; )
            {
                string command = line.Trim('\r', '\0', ' ');
                if (command.Length == 0)
                    continue;
                byte[] reply = Encoding.ASCII.GetBytes(answer(command) + "\n\r");
                port.Write(reply, 0, reply.Length);
                port.Flush();
            }
        }

        /// <summary>The detector stand-in, but at the second status query after data on it sends a whole data block and then one whose suffix is broken.</summary>
        static void BrokenBlock(Stream port)
        {
            UVDetector detector = new UVDetector();
            int polls = -1;
            Serve(port, command =>
            {
                if (command == "v")
                    polls = 0;
                if (command == "e" && polls >= 0 && ++polls == 2)
                {
                    byte[] good = UVDetector.Block(0, new[] { 5000, 5000 }), broken = UVDetector.Block(2, new[] { 5000, 5000 });
                    broken[broken.Length - 1] = 0;
                    port.Write(good, 0, good.Length);
                    port.Write(broken, 0, broken.Length);
                }
                return command == "v" || command == "V" ? "0" : detector.Answer(command);
            });
        }

        [Fact]
        public void SerialRecordKeepsOnlyWholeBlocks()
        {
            string name = "TestBroken" + Process.GetCurrentProcess().Id;
            string recording = HostProcess.Bin(name + ".DRAMETO");
            try
            {
                using (PtyPair pty = new PtyPair(BrokenBlock))
                {
                    string config = Path.Combine(pty.Folder, "record.xml");
                    File.WriteAllText(config, Session.DefaultConfiguration.Replace(">COM1<", ">" + pty.Port + "<").Replace(">Demo<", ">" + name + "<").Replace("\"Demo Mode\">1", "\"Demo Mode\">2"));
                    Assert.Contains("Device was disconnected due to an error.", Host(config, "wait 1\nUV_VIS.AcqOn\nwait 3\nquit\n"));
                }
                // The header, then the whole block as tag, count and its two values (1000 each, in 1e-5 AU).
                using (BinaryReader file = new BinaryReader(File.OpenRead(recording)))
                {
                    file.ReadBytes(8);
                    Assert.Equal(new[] { 0, 2, 1000, 1000 }, new[] { file.ReadInt32(), file.ReadInt32(), file.ReadInt32(), file.ReadInt32() });
                    Assert.Equal(file.BaseStream.Length, file.BaseStream.Position);
                }
            }
            finally
            {
                File.Delete(recording);
            }
        }

        /// <summary>The detector stand-in, but answering the status query with a reply whose first field is no number.</summary>
        static void GarbledStatus(Stream port)
        {
            UVDetector detector = new UVDetector();
            Serve(port, command => command == "e" ? "a,99,0.05,254,20.0,0.05,0.25,0.0020,B" : detector.Answer(command));
        }

        [Fact]
        public void SerialGarbledStatusDisconnectsWithoutCrash()
        {
            using (PtyPair pty = new PtyPair(GarbledStatus))
            {
                string config = Path.Combine(pty.Folder, "config.xml");
                File.WriteAllText(config, Session.DefaultConfiguration.Replace(">COM1<", ">" + pty.Port + "<").Replace("\"Demo Mode\">1", "\"Demo Mode\">0"));
                string output = Host(config, "wait 2\nquit\n");
                Assert.Contains("ModelNo = LC200 UV Detector", output);
                Assert.Contains("Device was disconnected due to an error.", output);
            }
        }

        [Fact]
        public void SerialConnectFailsWithoutDetector()
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, Session.DefaultConfiguration.Replace(">COM1<", ">/tmp/lc200-no-such-port<").Replace("\"Demo Mode\">1", "\"Demo Mode\">0"));
            try
            {
                string output = Host(config, "quit\n");
                Assert.Contains("Connect failed", output);
                Assert.Contains("Unable to connect to the instrument", output);
            }
            finally { File.Delete(config); }
        }
    }
}
