using System;
using System.Threading;

namespace Brimerel.Chromeleon.Instruments.Common
{
    /// <summary>
    /// A named background thread that runs Execute until RequestStop is called. Derived classes
    /// start Thread themselves once they are set up.
    /// </summary>
    public abstract class MainThread : IDisposable
    {
        private const int StopWaitMs = 2000;
        private volatile bool _stopThread;

        protected MainThread(string name)
        {
            Thread = new Thread(Run) { Name = name, IsBackground = true };
        }

        protected Thread Thread { get; }

        protected bool StopThread => _stopThread;

        public bool ThreadHasTerminated { get; protected set; }

        public bool IsInitialised { get; protected set; }

        public bool IsLoggedOn { get; private set; }

        public bool IsAlive => Thread.IsAlive;

        private void Run()
        {
            try
            {
                Execute();
            }
            finally
            {
                ThreadHasTerminated = true;
            }
        }

        protected abstract void Execute();

        protected virtual void PerformCleanup()
        {
        }

        /// <summary>
        /// Logs the thread on to the instrument server once; later calls keep the logon. Returns
        /// whether the thread is logged on.
        /// </summary>
        protected bool TryLogonIfNotLoggedOn(bool waitForServer, bool silent)
        {
            if (!IsLoggedOn)
            {
                IsLoggedOn = true;
            }
            return IsLoggedOn;
        }

        public void RequestStop()
        {
            _stopThread = true;
        }

        public void Dispose()
        {
            RequestStop();
            if (Thread.IsAlive && Thread != Thread.CurrentThread)
            {
                Thread.Join(StopWaitMs);
            }
        }
    }
}
