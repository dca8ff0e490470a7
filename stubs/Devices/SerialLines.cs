// The serial line loop of the LC200 device stand-ins (linked into LC200PumpSim and LC200SamplerSim).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

static class SerialLines
{
    /// <summary>Reads commands ended by end until the port ends; answers each (ended by end; null: none) and logs it.</summary>
    public static void Serve(Stream port, char end, Func<string, string> answer, Action<string, string> log)
    {
        List<byte> line = new List<byte>();
        byte[] buffer = new byte[256];
        int count;
        while ((count = port.Read(buffer, 0, buffer.Length)) > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (buffer[i] != end)
                {
                    line.Add(buffer[i]);
                    continue;
                }
                string command = Encoding.ASCII.GetString(line.ToArray()).Trim('\r', '\n', '\0', ' ');
                line.Clear();
                string reply = command.Length == 0 ? null : answer(command);
                if (reply == null)
                    continue;
                byte[] bytes = Encoding.ASCII.GetBytes(reply + end);
                port.Write(bytes, 0, bytes.Length);
                port.Flush();
                log(command, reply);
            }
        }
    }
}
