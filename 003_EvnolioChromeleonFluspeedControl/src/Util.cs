namespace Evnolio.Chromeleon.Fluspeed.Control
{
  // a flow ramp definition; useful for serial execution of these parameters
  internal class Ramp
  {
    /// <summary>
    /// Start and duration are in seconds, so the ramp ends at startTime + duration.
    /// </summary>
    internal double startTime; // seconds
    internal double startValue;
    internal double endValue;
    internal double duration; // seconds
  }

  internal class PreflightFlowUnit
  {
    internal double? currentUpperPressLimit;
    internal double? currentLowerPressLimit;

    internal bool lowerLimitSetThisTimeStamp;
    internal bool upperLimitSetThisTimeStamp;

    internal bool issuedPressureError;
}
}
