// Stand-in for the data system's instrument server bridge: a message pipe between a service and the
// real-time kernel. The Windows named pipe is replaced by a TCP connection on 127.0.0.1; the port is
// the setting CM_INSTRUMENT_SERVER_PORT (default 47110). The server side (Create) listens and takes
// one peer at a time; the client side (Connect) is what the kernel uses. Messages are lines of XML.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Mivotor.Chromeleon.Instruments.Server.Bridge
{
    public enum PipeDirection { In, Out, InOut }

    public enum PipeMode { ByByte, ByMessage }

    public class InstrumentServerPipe : IDisposable
    {
        public const int ErrorBrokenPipe = 109;
        public const int ErrorPipeNotConnected = 233;

        private readonly object _lock = new object();
        private TcpListener _listener;
        private TcpClient _peer;
        private readonly MemoryStream _partial = new MemoryStream();
        private readonly byte[] _buffer = new byte[8192];

        public InstrumentServerPipe(string id, bool isClient)
        {
            Id = id;
            IsClient = isClient;
        }

        public string Id { get; }

        public bool IsClient { get; }

        public static int Port
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("CM_INSTRUMENT_SERVER_PORT");
                return string.IsNullOrEmpty(value) ? 47110 : int.Parse(value);
            }
        }

        /// <summary>True from Create (or Connect) until Close.</summary>
        public bool IsOpen { get { lock (_lock) return _listener != null || _peer != null; } }

        /// <summary>True while a peer is connected.</summary>
        public bool IsConnected { get { lock (_lock) { AcceptPending(); return _peer != null; } } }

        public void Create(PipeDirection direction, PipeMode mode, int bufferSize)
        {
            lock (_lock)
            {
                if (_listener != null) return;
                var listener = new TcpListener(IPAddress.Loopback, Port);
                listener.Start();
                _listener = listener;
            }
        }

        public void Connect()
        {
            lock (_lock)
            {
                var client = new TcpClient();
                client.Connect(IPAddress.Loopback, Port);
                Attach(client);
            }
        }

        private void Attach(TcpClient client)
        {
            client.NoDelay = true;
            _peer = client;
            _partial.SetLength(0);
        }

        private void AcceptPending()
        {
            if (_peer == null && _listener != null && _listener.Pending())
                Attach(_listener.AcceptTcpClient());
        }

        public void Send(InstrumentServerMessage message)
        {
            lock (_lock)
            {
                AcceptPending();
                if (_peer == null) throw new PipeException("Pipe " + Id + " has no peer.", ErrorPipeNotConnected);
                try
                {
                    _peer.Client.Send(Encoding.UTF8.GetBytes(message.ToXml() + "\n"));
                }
                catch (SocketException ex)
                {
                    DropPeer();
                    throw new PipeException("Pipe " + Id + " is broken: " + ex.Message, ErrorBrokenPipe);
                }
            }
        }

        /// <summary>The next complete message, or null when none has arrived yet. Does not block.</summary>
        public InstrumentServerMessage Receive()
        {
            lock (_lock)
            {
                AcceptPending();
                if (_peer == null) return null;
                while (true)
                {
                    byte[] data = _partial.ToArray();
                    int end = Array.IndexOf(data, (byte)'\n');
                    if (end >= 0)
                    {
                        _partial.SetLength(0);
                        _partial.Write(data, end + 1, data.Length - end - 1);
                        return InstrumentServerMessage.FromXml(Encoding.UTF8.GetString(data, 0, end));
                    }
                    Socket socket = _peer.Client;
                    int count;
                    try
                    {
                        if (!socket.Poll(0, SelectMode.SelectRead)) return null;
                        count = socket.Receive(_buffer);
                    }
                    catch (SocketException)
                    {
                        count = 0;
                    }
                    if (count <= 0)
                    {
                        DropPeer();
                        throw new PipeException("Pipe " + Id + " is broken: the peer closed it.", ErrorBrokenPipe);
                    }
                    _partial.Write(_buffer, 0, count);
                }
            }
        }

        private void DropPeer()
        {
            try { _peer?.Close(); } catch (Exception) { }
            _peer = null;
        }

        public void Close()
        {
            lock (_lock)
            {
                DropPeer();
                _listener?.Stop();
                _listener = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
