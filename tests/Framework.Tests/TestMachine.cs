// A small machine for the tests: same shape as 017_Framework/example, with actions written to a log.
namespace FrameworkTests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Framework;

    public enum Sig { Next, Service, Abort, Split, LeftOff, RightOff, Stop }

    public class Init : RTInitialState { public Init(RTElement p) : base(p, "Init", null) { } }
    public class Red : RTCommonState { public Red(RTElement p) : base(p, "Red", null) { } }
    public class Green : RTCommonState { public Green(RTElement p) : base(p, "Green", null) { } }
    public class Yellow : RTCommonState { public Yellow(RTElement p) : base(p, "Yellow", null) { } }
    public class Maint : RTCompositeState { public Maint(RTElement p) : base(p, "Maint", null) { } }
    public class MInit : RTInitialState { public MInit(RTElement p) : base(p, "MInit", null) { } }
    public class Check : RTCommonState { public Check(RTElement p) : base(p, "Check", null) { } }
    public class Repair : RTCommonState { public Repair(RTElement p) : base(p, "Repair", null) { } }
    public class MDone : RTFinalState { public MDone(RTElement p) : base(p, "MDone", null) { } }
    public class Fork : RTForkState { public Fork(RTElement p, RTSM sm) : base(p, "Fork", sm, null) { } }
    public class Left : RTCommonState { public Left(RTElement p) : base(p, "Left", null) { } }
    public class Right : RTCommonState { public Right(RTElement p) : base(p, "Right", null) { } }
    public class Join : RTJoinState { public Join(RTElement p) : base(p, "Join", null) { } }
    public class Off : RTFinalState { public Off(RTElement p) : base(p, "Off", null) { } }

    /// <summary>
    /// Init -> Red -Next-> Green -Next [data not "hold"]-> Yellow -Next-> Red; Red -Service-> Maint
    /// (MInit -> Check -Next-> Repair -Next-> MDone; completion -> Red; Abort -> Red);
    /// Red -Split-> Fork -> Left + Right; Left -LeftOff-> Join, Right -RightOff-> Join, Join -Next-> Red;
    /// Red -Stop-> Off.
    /// </summary>
    public class Light : RTSM
    {
        /// <summary>
        /// Action callbacks write to this list from the machine's threads (entries record the
        /// thread name), so every access goes through a lock on the list.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public readonly RTRegion Top;
        public readonly Red RedState;

        public Light() : base(null)
        {
            // The top region is created first because every state takes its parent in its
            // constructor.
            Top = new RTRegion(this, "R", null);
            var init = new Init(Top);
            var red = RedState = Act(new Red(Top));
            var green = Act(new Green(Top));
            var yellow = Act(new Yellow(Top));
            var maint = Act(new Maint(Top));
            // This region's parent is Maint, so MInit, Check, Repair and MDone are substates of
            // Maint rather than of Top.
            var m = new RTRegion(maint, "M", null);
            var minit = new MInit(m);
            var check = Act(new Check(m));
            var repair = Act(new Repair(m));
            var mdone = new MDone(m);
            var fork = new Fork(Top, this);
            var left = Act(new Left(Top));
            var right = Act(new Right(Top));
            var join = new Join(Top);
            var off = new Off(Top);
            // Regions and pseudo states are registered here too, not only the states that carry
            // actions.
            m_Elements.AddRange(new RTElement[] { Top, init, red, green, yellow, maint, m, minit, check, repair,
                mdone, fork, left, right, join, off });

            // Undefined marks a transition taken without a signal: out of an initial state, out of
            // the fork, and on Maint's completion.
            Go(init, red, RTTransition.BaseEventType.Undefined);
            Go(red, green, Sig.Next);
            // The guard logs before deciding, so tests can see it ran even when it blocks. Only
            // "hold" blocks; null data passes, since "hold".Equals(null) is false.
            Go(green, yellow, Sig.Next, (item, evt) => { Add("guard " + evt.AdditionalData); return !"hold".Equals(evt.AdditionalData); });
            Go(yellow, red, Sig.Next);
            Go(red, maint, Sig.Service);
            Go(minit, check, RTTransition.BaseEventType.Undefined);
            Go(check, repair, Sig.Next);
            Go(repair, mdone, Sig.Next);
            // Maint has two transitions to Red, completion and Abort. Both are named "Maint-Red",
            // so transition names are not unique.
            Go(maint, red, RTTransition.BaseEventType.Undefined);
            Go(maint, red, Sig.Abort);
            Go(red, fork, Sig.Split);
            Go(fork, left, RTTransition.BaseEventType.Undefined);
            Go(fork, right, RTTransition.BaseEventType.Undefined);
            Go(left, join, Sig.LeftOff);
            Go(right, join, Sig.RightOff);
            Go(join, red, Sig.Next);
            Go(red, off, Sig.Stop);
        }

        public void Add(string line) { lock (Log) { Log.Add(line); } }

        public string[] Lines() { lock (Log) { return Log.ToArray(); } }

        /// <summary>
        /// Adds entry, exit and do logging. Init, MInit, MDone, Fork, Join and Off never pass
        /// through here, so they log no actions.
        /// </summary>
        private T Act<T>(T s) where T : RTCommonState
        {
            s.AddEntryAction((e, t) => Add("entry " + s.UniqueName + "@" + Thread.CurrentThread.Name));
            s.AddExitAction((e, t) => Add("exit " + s.UniqueName));
            s.AddDoAction((e, t) => Add("do " + s.UniqueName));
            return s;
        }

        private void Go(RTState from, RTState to, Enum evt, RTTransition.GuardDelegate guard = null)
        {
            // Names follow "From-To", e.g. "Red-Green".
            var t = new RTTransition(from, from.UniqueName + "-" + to.UniqueName, to, null);
            // The effect lambda reads t, which is already assigned by the time any effect can run.
            t.SetTransitionData(evt, guard, (item, e) => Add("effect " + t.UniqueName));
            m_Transitions.Add(t);
        }
    }

    /// <summary>Records every notification as one line.</summary>
    public class Recorder : IStateObserver
    {
        public readonly List<string> Lines = new List<string>();
        private void Add(string s) { lock (Lines) { Lines.Add(s); } }
        public string[] All() { lock (Lines) { return Lines.ToArray(); } }
        public void WorkingStateChanged(RTElement element, RTElement.WorkingState state) { Add(element.UniqueName + " " + state); }
        public void TransitionStateChanged(RTElement element, RTTransition transition, RTTransition.TransitionState state) { Add(transition.UniqueName + " " + state); }
        public void TransitionIsExecuting(RTEvent evt, RTTransition transition) { Add("executing " + transition.UniqueName + " on " + evt.Type); }
        /// <summary>
        /// Set from the notification thread and read by tests; nothing shown ever clears them.
        /// </summary>
        public volatile bool QueueEmpty, QueueFilled;
        public void EventQueueStateChanged(bool isEmpty) { if (isEmpty) { QueueEmpty = true; } else { QueueFilled = true; } }
        public void StateActionRunning(string message) { }
        public bool GuardRunning(string message) { return true; }
        public void EffectRunning(string message) { }
    }
}
