// Short example of part 017 (namespace Framework): builds a small traffic-light machine, runs it on
// its worker thread and feeds it the events given on the command line (or a built-in script).
//   mono bin/FrameworkExample.exe [command ...]
// Commands: Next, Next:hold (data "hold" makes the Green->Yellow guard refuse), Service, Split,
// LeftOff, RightOff, Stop, Final (SendEvent); +Name (PostEvent); process:Name (ProcessEvent on this
// thread); snapshot, restore, is:State, activate:State, start, stop.
namespace FrameworkExample
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework;

    public enum Signal { Next, Service, Split, LeftOff, RightOff, Stop }

    // One class per state, because IsCurrentState and ActivateState look states up by type.
    public class Init : RTInitialState { public Init(RTElement p, object c) : base(p, "Init", c) { } }
    public class Red : RTCommonState { public Red(RTElement p, object c) : base(p, "Red", c) { } }
    public class Green : RTCommonState { public Green(RTElement p, object c) : base(p, "Green", c) { } }
    public class Yellow : RTCommonState { public Yellow(RTElement p, object c) : base(p, "Yellow", c) { } }
    public class Maintenance : RTCompositeState { public Maintenance(RTElement p, object c) : base(p, "Maintenance", c) { } }
    public class MInit : RTInitialState { public MInit(RTElement p, object c) : base(p, "MInit", c) { } }
    public class Check : RTCommonState { public Check(RTElement p, object c) : base(p, "Check", c) { } }
    public class Repair : RTCommonState { public Repair(RTElement p, object c) : base(p, "Repair", c) { } }
    public class MDone : RTFinalState { public MDone(RTElement p, object c) : base(p, "MDone", c) { } }
    public class Fork : RTForkState { public Fork(RTElement p, RTSM sm, object c) : base(p, "Fork", sm, c) { } }
    public class LeftLamp : RTCommonState { public LeftLamp(RTElement p, object c) : base(p, "LeftLamp", c) { } }
    public class RightLamp : RTCommonState { public RightLamp(RTElement p, object c) : base(p, "RightLamp", c) { } }
    public class Join : RTJoinState { public Join(RTElement p, object c) : base(p, "Join", c) { } }
    public class Off : RTFinalState { public Off(RTElement p, object c) : base(p, "Off", c) { } }

    /// <summary>
    /// Init -> Red -Next-> Green -Next [not "hold"]-> Yellow -Next-> Red; Red -Service-> Maintenance
    /// (MInit -> Check -Next-> Repair -Next-> MDone, then back to Red); Red -Split-> Fork -> LeftLamp
    /// and RightLamp; LeftLamp -LeftOff-> Join, RightLamp -RightOff-> Join, Join -Next-> Red;
    /// Red -Stop-> Off (final).
    /// </summary>
    public class TrafficLight : RTSM
    {
        public RTRegion Top;

        public TrafficLight(object runContext) : base(runContext)
        {
            Top = new RTRegion(this, "R", runContext);
            var init = new Init(Top, runContext);
            var red = Lamp(new Red(Top, runContext));
            var green = Lamp(new Green(Top, runContext));
            var yellow = Lamp(new Yellow(Top, runContext));
            var maint = Lamp(new Maintenance(Top, runContext));
            var m = new RTRegion(maint, "M", runContext);
            var minit = new MInit(m, runContext);
            var check = Lamp(new Check(m, runContext));
            var repair = Lamp(new Repair(m, runContext));
            var mdone = new MDone(m, runContext);
            var fork = new Fork(Top, this, runContext);
            var left = Lamp(new LeftLamp(Top, runContext));
            var right = Lamp(new RightLamp(Top, runContext));
            var join = new Join(Top, runContext);
            var off = new Off(Top, runContext);
            // The nested region and its states are listed as well, not only the elements of Top.
            m_Elements.AddRange(new RTElement[] { Top, init, red, green, yellow, maint, m, minit, check, repair,
                mdone, fork, left, right, join, off });

            // Undefined marks transitions without a trigger: out of Init, MInit and Fork, and from
            // Maintenance back to Red once MDone is reached.
            Go(init, red, RTTransition.BaseEventType.Undefined, null);
            Go(red, green, Signal.Next, null);
            Go(green, yellow, Signal.Next, (item, evt) =>
            {
                // "hold".Equals(null) is false, so events without data, including every process:
                // event, pass this guard.
                bool pass = !"hold".Equals(evt.AdditionalData);
                Console.WriteLine("  guard Green->Yellow: " + (pass ? "passes" : "refuses (hold)"));
                return pass;
            });
            Go(yellow, red, Signal.Next, null);
            Go(red, maint, Signal.Service, null);
            Go(minit, check, RTTransition.BaseEventType.Undefined, null);
            Go(check, repair, Signal.Next, null);
            Go(repair, mdone, Signal.Next, null);
            Go(maint, red, RTTransition.BaseEventType.Undefined, null);
            Go(red, fork, Signal.Split, null);
            Go(fork, left, RTTransition.BaseEventType.Undefined, null);
            Go(fork, right, RTTransition.BaseEventType.Undefined, null);
            Go(left, join, Signal.LeftOff, null);
            Go(right, join, Signal.RightOff, null);
            Go(join, red, Signal.Next, null);
            Go(red, off, Signal.Stop, null);
        }

        /// <summary>
        /// Init, MInit, MDone, Fork, Join and Off do not pass through here, so they print no entry,
        /// exit or do lines.
        /// </summary>
        private static T Lamp<T>(T state) where T : RTCommonState
        {
            state.AddEntryAction((e, t) => Console.WriteLine("  entry " + state.UniqueName));
            state.AddExitAction((e, t) => Console.WriteLine("  exit " + state.UniqueName));
            state.AddDoAction((e, t) => Console.WriteLine("  do " + state.UniqueName));
            return state;
        }

        private void Go(RTState from, RTState to, Enum evt, RTTransition.GuardDelegate guard)
        {
            // The name is "From-To", e.g. "Green-Yellow". Each pair occurs once here, so the names
            // stay distinct.
            var t = new RTTransition(from, from.UniqueName + "-" + to.UniqueName, to, m_runContext);
            t.SetTransitionData(evt, guard, (item, e) => Console.WriteLine("  effect " + from.UniqueName + "->" + to.UniqueName));
            m_Transitions.Add(t);
        }

        /// <summary>The current states, nested states in brackets, e.g. "Maintenance(Repair)".</summary>
        public static string Active(RTRegion region)
        {
            // Assumes every child of a composite state is a region; any other child makes Cast
            // throw. Each region is listed recursively, and sibling regions are joined with ";".
            var names = region.CurrentState.Select(s => s is RTCompositeState
                ? s.UniqueName + "(" + string.Join(";", s.GetChildElements().Cast<RTRegion>().Select(Active)) + ")"
                : s.UniqueName).ToList();
            // "(none)" is printed when the region has no current state.
            return names.Count == 0 ? "(none)" : string.Join(",", names);
        }
    }

    /// <summary>Prints what the machine reports.</summary>
    public class ConsoleObserver : IStateObserver
    {
        /// <summary>
        /// Null until the first report, so the first state is always printed.
        /// </summary>
        private bool? m_empty;

        public void WorkingStateChanged(RTElement element, RTElement.WorkingState state)
        {
            Console.WriteLine("  | " + element.UniqueName + " " + state);
        }

        public void TransitionStateChanged(RTElement element, RTTransition transition, RTTransition.TransitionState state)
        {
            // Only transitions that change to a state other than Inactive are printed.
            if (state != RTTransition.TransitionState.Inactive)
            {
                Console.WriteLine("  | " + transition.UniqueName + " " + state);
            }
        }

        public void TransitionIsExecuting(RTEvent evt, RTTransition transition)
        {
            Console.WriteLine("  | executing " + transition.UniqueName + " on " + evt.Type);
        }

        public void EventQueueStateChanged(bool isEmpty)
        {
            // Called about every 10 ms while the queue is empty: print changes only.
            if (m_empty != isEmpty)
            {
                m_empty = isEmpty;
                Console.WriteLine("  | queue " + (isEmpty ? "empty" : "not empty"));
            }
        }

        public void StateActionRunning(string message) { Console.WriteLine("  | action " + message); }
        public bool GuardRunning(string message) { Console.WriteLine("  | guard " + message); return true; }
        public void EffectRunning(string message) { Console.WriteLine("  | effect " + message); }
    }

    public static class Program
    {
        /// <summary>
        /// The last commands run with the loop stopped, so they go through process: and activate:
        /// on this thread.
        /// </summary>
        private static readonly string[] Script =
        {
            "Next", "snapshot", "Next:hold", "+Next", "Next", "restore", "is:Green", "is:Red", "Next", "Next",
            "Service", "Next", "snapshot", "Next", "Split", "LeftOff", "Next", "RightOff", "Next", "Stop",
            "start", "Next", "stop", "process:Next", "process:Final", "activate:Repair", "process:Next",
        };

        public static int Main(string[] args)
        {
            var sm = new TrafficLight(null);
            sm.RegisterObserver(new ConsoleObserver());
            Console.WriteLine("> start");
            sm.StartWorkLoop();
            Console.WriteLine("  snapshot: " + string.Join(" ", sm.GetSnapshot()));
            List<string> snapshot = null;
            int errors = 0;
            // Command-line arguments replace the whole script rather than adding to it.
            foreach (string command in args.Length > 0 ? args : Script)
            {
                Console.WriteLine("> " + command);
                // The count of 2 keeps any further colons in the data.
                string[] parts = command.Split(new[] { ':' }, 2);
                string verb = parts[0], arg = parts.Length > 1 ? parts[1] : null;
                // Gives null when no type of that name exists in FrameworkExample; the "is" and
                // "activate" commands report that as an error.
                Type stateType = arg == null ? null : typeof(Program).Assembly.GetType("FrameworkExample." + arg);
                if (verb == "start")
                {
                    sm.StartWorkLoop();
                    // The snapshot is dropped; the call returns only once the worker thread has
                    // answered.
                    sm.GetSnapshot();
                }
                else if (verb == "stop")
                {
                    sm.StopWorkLoop();
                }
                else if ((verb == "is" || verb == "activate") && stateType == null)
                {
                    Console.WriteLine("  no state named '" + arg + "'");
                    errors++;
                }
                else if (verb == "is")
                {
                    Console.WriteLine("  IsCurrentState(" + arg + ") = " + sm.IsCurrentState(stateType));
                }
                else if (verb == "activate")
                {
                    Console.WriteLine("  ActivateState(" + arg + ") = " + sm.ActivateState(stateType));
                }
                else if (verb == "restore")
                {
                    // snapshot stays null until a "snapshot" command has run. This branch comes
                    // before the running check, so it is also tried while the loop is stopped.
                    sm.RestoreSnapshot(snapshot);
                }
                else if (verb != "process" && !sm.IsRunning())
                {
                    // SendEvent and GetSnapshot wait for the worker thread; without it they would never return.
                    Console.WriteLine("  the machine is not running: 'start' first, or use process:Name");
                    errors++;
                }
                else if (verb == "snapshot")
                {
                    snapshot = sm.GetSnapshot();
                    Console.WriteLine("  snapshot: " + string.Join(" ", snapshot));
                }
                else
                {
                    // For "+Next:hold" the verb is "+Next" and the data is "hold". A process:
                    // command takes its event name from the argument and sends no data.
                    string name = verb == "process" ? arg : verb.TrimStart('+');
                    object data = verb == "process" ? null : arg;
                    Enum type = ParseEvent(name);
                    if (type == null)
                    {
                        Console.WriteLine("  unknown event '" + name + "'");
                        errors++;
                        continue;
                    }
                    if (verb == "process")
                    {
                        sm.ProcessEvent(new RTEvent(type, data));
                    }
                    else if (verb.StartsWith("+"))
                    {
                        sm.PostEvent(type, data);
                        // The posted event may not have been handled yet, so the active states are
                        // not printed for it.
                        continue;
                    }
                    else
                    {
                        sm.SendEvent(type, data);
                    }
                }
                Console.WriteLine("  active: " + TrafficLight.Active(sm.Top) + (sm.IsRunning() ? "" : " (not running)"));
            }
            // Called even when a "stop" command has already stopped the loop.
            sm.StopWorkLoop();
            // Exits with 1 if any command was rejected.
            return errors == 0 ? 0 : 1;
        }

        /// <summary>
        /// Signal is tried before BaseEventType, so a name found in both resolves to Signal.
        /// </summary>
        private static Enum ParseEvent(string name)
        {
            Signal s;
            RTTransition.BaseEventType b;
            // Enum.TryParse also accepts numeric strings such as "7", and gives back values
            // outside the enum. IsDefined turns those away. Matching is case-sensitive, so "next"
            // is unknown.
            if (Enum.TryParse(name, false, out s) && Enum.IsDefined(typeof(Signal), s)) return s;
            if (Enum.TryParse(name, false, out b) && Enum.IsDefined(typeof(RTTransition.BaseEventType), b)) return b;
            return null;
        }
    }
}
