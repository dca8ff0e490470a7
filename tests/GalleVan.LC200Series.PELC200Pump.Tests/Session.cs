using System;
using System.Linq;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using TestSupport;

namespace GalleVan.LC200Series.PELC200Pump.Tests
{
    /// <summary>The pump driver started as the Host's driver command starts it (demo mode).</summary>
    sealed class Session : DriverSession<PELC200PumpDriver>
    {
        public Session(string configuration = null, bool connect = true) : base(configuration, connect) { }

        /// <summary>
        /// This matches substrings, so one text can count lines of several different messages.
        /// </summary>
        public int Count(string text) => Ddk.AuditTrail.Count(l => l.Contains(text));

        /// <summary>A program of "minutes path = value" / "minutes path = ramp from to duration" / "minutes broadcast NAME" lines.</summary>
        public RunContext Program(params string[] lines)
        {
            RunContext context = new RunContext { IsReadyCheck = true, IsSample = true };
            foreach (string line in lines)
            {
                // Only the first space splits the line: the time comes before it and the step
                // after it.
                string[] parts = line.Split(new[] { ' ' }, 2);
                // Invariant culture makes '.' the decimal separator whatever the machine's locale.
                double minutes = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
                if (parts[1].StartsWith("broadcast "))
                {
                    // Substring(10) drops the "broadcast " prefix. The rest must be an exact
                    // Broadcast name.
                    context.ProgramSteps.Add(new BroadcastStep(minutes, (Mivotor.Chromeleon.Symbols.Broadcast)Enum.Parse(typeof(Mivotor.Chromeleon.Symbols.Broadcast), parts[1].Substring(10))));
                    continue;
                }
                // The path must not contain '='.
                string[] assignment = parts[1].Split('=');
                Property property = this[assignment[0].Trim()];
                // Values are separated by single spaces. A ramp reads its from, to and duration
                // values in that order.
                string[] value = assignment[1].Trim().Split(' ');
                if (value[0] == "ramp")
                    context.ProgramSteps.Add(new RampStep(minutes, property, double.Parse(value[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(value[2], System.Globalization.CultureInfo.InvariantCulture), double.Parse(value[3], System.Globalization.CultureInfo.InvariantCulture)));
                else
                    context.ProgramSteps.Add(new PropertyAssignmentStep(minutes, property, double.Parse(value[0], System.Globalization.CultureInfo.InvariantCulture)));
            }
            return context;
        }
    }
}
