// Stand-in for the data system's driver helper request dispatcher (CmHelpers.CommunicationUtils):
// requests executed one after another on a worker thread, timed requests repeated at their period
// (or run once at a time), late runs offered to a Delayed handler. Written from the callers (part 014).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CmHelpers.CommunicationUtils
{
    public delegate void DispatchRequest(IRequest request);
    public delegate void ResponseReceived(IRequest request);

    public interface IRequest
    {
        object[] Parameters { get; }
        object Result { get; set; }
        void Execute();
        void Respond();
    }

    public interface ITimedRequest : IRequest
    {
        bool IsCancled { get; }
        void Cancel();
        /// <summary>When the request is due next; null when it will not run again.</summary>
        DateTime? NextDue { get; }
        /// <summary>Called after a run: moves NextDue to the next period (or ends a one-shot request).</summary>
        void Executed(DateTime now);
        /// <summary>Whether a run that is this late should still happen (asks the Delayed handler).</summary>
        bool ShouldExecute(DateTime now);
    }

    public class TimedRequestDelayedEventArgs : EventArgs
    {
        public TimedRequestDelayedEventArgs(TimeSpan delay) { Delay = delay; }
        public TimeSpan Delay { get; }
        /// <summary>Whether the late run still happens; true unless a handler says otherwise.</summary>
        public bool Execute { get; set; } = true;
    }

    public class TimedRequest : ITimedRequest
    {
        private readonly DispatchRequest m_Request;
        private readonly ResponseReceived m_Response;
        private readonly TimeSpan m_Period;
        private readonly TimeSpan m_AllowedExecutionDelay;
        private DateTime? m_NextDue;

        /// <summary>A request repeated every period, first at once or after one period (plus the safe delay).</summary>
        public TimedRequest(DispatchRequest request, ResponseReceived response, object[] parameters, TimeSpan period,
            TimeSpan safeDelay, TimeSpan allowedExecutionDelay, bool startImmediately)
        {
            m_Request = request;
            m_Response = response;
            Parameters = parameters;
            m_Period = period;
            m_AllowedExecutionDelay = allowedExecutionDelay;
            m_NextDue = DateTime.Now + safeDelay + (startImmediately ? TimeSpan.Zero : period);
        }

        /// <summary>A request run once at the given time.</summary>
        public TimedRequest(DispatchRequest request, ResponseReceived response, object[] parameters, DateTime at)
        {
            m_Request = request;
            m_Response = response;
            Parameters = parameters;
            m_Period = TimeSpan.Zero;
            m_AllowedExecutionDelay = TimeSpan.MaxValue;
            m_NextDue = at;
        }

        public object[] Parameters { get; }
        public object Result { get; set; }
        public bool IsCancled { get; private set; }
        public DateTime? NextDue => IsCancled ? null : m_NextDue;
        public event EventHandler<TimedRequestDelayedEventArgs> Delayed;

        public void Cancel() { IsCancled = true; }

        public void Execute() => m_Request?.Invoke(this);

        public void Respond() => m_Response?.Invoke(this);

        public void Executed(DateTime now)
        {
            if (m_Period <= TimeSpan.Zero || !m_NextDue.HasValue)
            {
                m_NextDue = null;
                return;
            }
            DateTime next = m_NextDue.Value + m_Period;
            m_NextDue = next < now ? now + m_Period : next;
        }

        public bool ShouldExecute(DateTime now)
        {
            if (!m_NextDue.HasValue)
                return false;
            TimeSpan late = now - m_NextDue.Value;
            if (m_AllowedExecutionDelay == TimeSpan.MaxValue || late <= m_AllowedExecutionDelay)
                return true;
            TimedRequestDelayedEventArgs args = new TimedRequestDelayedEventArgs(late);
            Delayed?.Invoke(this, args);
            return args.Execute;
        }
    }

    public interface IRequestDispatcher
    {
        bool ExecuteRequestInParallel { get; set; }
        void Start(string threadName, ThreadPriority priority);
        void Stop(bool waitForCompletion, int timeoutInMs);
        void AddPackageToStorage(IRequest request);
        /// <summary>Drops the waiting requests.</summary>
        void ClearAllRequest();
        /// <summary>Drops the waiting requests and cancels the timed ones.</summary>
        void AbortAllRequest();
    }

    /// <summary>Runs plain requests in order and timed requests when due, on one worker thread (or the thread pool when parallel).</summary>
    public class TimedRequestDispatcher : IRequestDispatcher, IDisposable
    {
        private readonly object m_Lock = new object();
        private readonly List<IRequest> m_Requests = new List<IRequest>();
        private Thread m_Thread;
        private volatile bool m_Stop;

        public bool ExecuteRequestInParallel { get; set; }
        public bool IsRunning => m_Thread != null && m_Thread.IsAlive;

        public void Start(string threadName, ThreadPriority priority)
        {
            lock (m_Lock)
            {
                if (IsRunning)
                    return;
                m_Stop = false;
                m_Thread = new Thread(Work) { Name = threadName, Priority = priority, IsBackground = true };
                m_Thread.Start();
            }
        }

        public void Stop(bool waitForCompletion, int timeoutInMs)
        {
            Thread thread;
            lock (m_Lock)
            {
                m_Stop = true;
                thread = m_Thread;
                m_Thread = null;
                Monitor.PulseAll(m_Lock);
            }
            if (waitForCompletion && thread != null && thread != Thread.CurrentThread)
                thread.Join(timeoutInMs);
        }

        /// <summary>Stops the worker (waiting up to 2 s) and drops the requests.</summary>
        public void Dispose()
        {
            AbortAllRequest();
            Stop(true, 2000);
        }

        public void AddPackageToStorage(IRequest request)
        {
            if (request == null)
                return;
            lock (m_Lock)
            {
                m_Requests.Add(request);
                Monitor.PulseAll(m_Lock);
            }
        }

        public void ClearAllRequest()
        {
            lock (m_Lock)
                m_Requests.Clear();
        }

        public void AbortAllRequest()
        {
            lock (m_Lock)
            {
                foreach (ITimedRequest t in m_Requests.OfType<ITimedRequest>())
                    t.Cancel();
                m_Requests.Clear();
            }
        }

        private void Work()
        {
            while (!m_Stop)
            {
                IRequest next = null;
                lock (m_Lock)
                {
                    m_Requests.RemoveAll(r => r is ITimedRequest t && t.NextDue == null);
                    DateTime now = DateTime.Now;
                    next = m_Requests.FirstOrDefault(r => !(r is ITimedRequest));
                    if (next != null)
                        m_Requests.Remove(next);
                    else
                    {
                        ITimedRequest due = m_Requests.OfType<ITimedRequest>().Where(t => t.NextDue <= now).OrderBy(t => t.NextDue).FirstOrDefault();
                        if (due != null)
                        {
                            bool run = due.ShouldExecute(now);
                            due.Executed(now);
                            if (run)
                                next = due;
                        }
                    }
                    if (next == null)
                    {
                        DateTime? soonest = m_Requests.OfType<ITimedRequest>().Select(t => t.NextDue).Where(d => d.HasValue).DefaultIfEmpty(null).Min();
                        int wait = soonest.HasValue ? (int)Math.Max(1, Math.Min(500, (soonest.Value - now).TotalMilliseconds)) : 500;
                        Monitor.Wait(m_Lock, wait);
                        continue;
                    }
                }
                if (ExecuteRequestInParallel)
                    ThreadPool.QueueUserWorkItem(_ => Run(next));
                else
                    Run(next);
            }
        }

        private static void Run(IRequest request)
        {
            try
            {
                request.Execute();
                request.Respond();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Request failed: " + ex);
            }
        }
    }
}
