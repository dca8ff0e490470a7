using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace TestSupport
{
    /// <summary>A socat pty pair in a new temporary folder: the driver opens <see cref="Port"/>, a device stand-in serves the other end.</summary>
    sealed class PtyPair : IDisposable
    {
        /// <summary>
        /// Each pair gets its own folder, so parallel tests never share links.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pty-" + Guid.NewGuid().ToString("N"));
        public readonly string Port;
        readonly Process m_Socat;
        readonly FileStream m_Device;

        public PtyPair(Action<Stream> serve)
        {
            Directory.CreateDirectory(Folder);
            Port = Path.Combine(Folder, "drv");
            string dev = Path.Combine(Folder, "dev");
            m_Socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", Port, dev)) { UseShellExecute = false });
            try
            {
                // The links are waited for up to 5 s. If they never appear, opening the device end
                // throws and the catch cleans up.
                for (DateTime end = DateTime.UtcNow.AddSeconds(5); !(File.Exists(Port) && File.Exists(dev)) && DateTime.UtcNow < end; )
                    Thread.Sleep(50);
                // A buffer size of 1 sends each write to the pty at once.
                m_Device = new FileStream(dev, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }
            catch
            {
                Dispose();
                throw;
            }
            // An IOException when the pty closes ends the serve thread quietly. Being a background
            // thread, it cannot keep the test process alive.
            new Thread(() => { try { serve(m_Device); } catch (IOException) { } }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // The socat process is stopped before its folder is deleted.
            if (!m_Socat.HasExited)
                m_Socat.Kill();
            m_Device?.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
