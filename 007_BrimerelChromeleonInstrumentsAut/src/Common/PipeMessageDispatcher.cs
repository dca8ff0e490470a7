using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using log4net;
using Mivotor.Chromeleon.Instruments.Server.Bridge;
using Brimerel.Chromeleon.Instruments.Common.Exceptions;

namespace Brimerel.Chromeleon.Instruments.Common
{
    /// <summary>
    /// Owns one instrument server pipe. Send only queues a message, so any thread may send; the
    /// communication thread writes the queue out through SendWaitingMessages while a peer is
    /// connected, and reads and handles messages in DispatchMessages.
    /// </summary>
    public abstract class PipeMessageDispatcher : IDisposable
    {
        protected const int ERROR_BROKEN_PIPE = InstrumentServerPipe.ErrorBrokenPipe;

        private static readonly ILog sm_Log = LogManager.GetLogger(typeof(PipeMessageDispatcher));
        private readonly ConcurrentQueue<InstrumentServerMessage> _waitingMessages = new ConcurrentQueue<InstrumentServerMessage>();

        protected PipeMessageDispatcher(string pipeName, bool isClient)
        {
            Pipe = new InstrumentServerPipe(pipeName, isClient);
        }

        protected InstrumentServerPipe Pipe { get; }

        public abstract string LogAuditTrailMessageCommand { get; }

        public void Send(InstrumentServerMessage message)
        {
            _waitingMessages.Enqueue(message);
        }

        /// <summary>A message leaves the queue only once it was written.</summary>
        protected void SendWaitingMessages()
        {
            while (Pipe.IsConnected && _waitingMessages.TryPeek(out var message))
            {
                Pipe.Send(message);
                _waitingMessages.TryDequeue(out _);
            }
        }

        public abstract void DispatchMessages();

        public virtual void ReconnectPipe(int errorCode)
        {
            ClosePipe();
        }

        protected void ClosePipe()
        {
            Pipe.Close();
        }

        protected void LogSimpleError(string instrument, Exception e)
        {
            string text = string.IsNullOrEmpty(instrument)
                ? InstrumentServerException.AllErrorMessages(e)
                : instrument + ": " + InstrumentServerException.AllErrorMessages(e);
            Trace.TraceError(text);
            sm_Log.Error(text);
        }

        public virtual void Dispose()
        {
            ClosePipe();
        }
    }
}
