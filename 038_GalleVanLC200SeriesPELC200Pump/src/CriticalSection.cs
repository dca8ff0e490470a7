namespace GalleVan.LC200Series.PELC200Pump
{
  using System;
  using System.Threading;
  using System.Diagnostics;

  /// <summary>Wrapper class for the EventWaitHandle</summary>
  internal class CriticalSection
  {
    /// <summary>
    /// Timeout is in milliseconds; Timeout.Infinite (-1) waits without limit.
    /// </summary>
    private readonly System.Threading.EventWaitHandle m_Wh;

    /// <summary>Constructor, creates the EventWaitHandle</summary>
    /// <param name="initiallySignaled">Initial state</param>
    /// <param name="reset">Returns EventResetMode</param>
    internal CriticalSection(bool initiallySignaled, EventResetMode reset)
    {
      m_Wh = new System.Threading.EventWaitHandle(initiallySignaled, reset);
    }

    /// <summary>Waits for an amount of time (timeout) until the section is exited.</summary>
    /// <param name="timeout">Delay, in milliseconds, to wait</param>
    /// <returns>True if the current thread acquired access to the critical section, otherwise, false.</returns>
    internal bool EnterCriticalSection(int timeout)
    {
      if (m_Wh != null)
      {
        try
        {
          // A failing wait, such as one on a handle already closed, is logged and reported as not
          // entered.
          return m_Wh.WaitOne(timeout);
        }
        catch (Exception ex)
        {
          Trace.WriteLine(string.Format("CriticalSection log -> Thread {0} called EnterCriticalSection. Exp: {1}{2}{3}",
                        Thread.CurrentThread.Name, ex.Message, Environment.NewLine, ex.StackTrace));
        }
      }
      return false;
    }

    /// <summary>Releases the current thread from the critical section causing the EventWaitHandle to signal.</summary>
    internal void ExitCriticalSection()
    {
      if (m_Wh != null)
      {
        try
        {
          if (!m_Wh.Set())
          {
            int max_tries = 5;
            bool didSucceed = false;
            // Set is retried up to five more times, 100 ms apart, so a failing signal can hold the
            // caller for about half a second; the failure is only logged, never thrown.
            while (max_tries > 0 && !(didSucceed = m_Wh.Set()))
            {
              Thread.Sleep(100);
              max_tries--;
            }
            if (!didSucceed)
              Trace.WriteLine(
                  string.Format("CriticalSection log -> Thread {0} called ExitCriticalSection and failed to signal.",
                                Thread.CurrentThread.Name));
          }
        }
        catch (Exception e)
        {
          Trace.WriteLine(string.Format(
              "CriticalSection log -> Thread {0} called ExitCriticalSection. Exp: {1}{2}{3}", Thread.CurrentThread.Name,
              e.Message, Environment.NewLine, e.StackTrace));
        }
      }
    }

    /// <summary>Cleanup the EventWaitHandle.</summary>
    internal void Close()
    {
      // After Close, EnterCriticalSection returns false through its catch instead of throwing.
      if (m_Wh != null) m_Wh.Close();
    }
  }
}
