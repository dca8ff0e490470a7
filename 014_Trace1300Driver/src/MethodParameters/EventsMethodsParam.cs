/*
 * Declares the event-table parameters of the EventsMethod group, each addressed by a row index: an
 * action, an integer value and a fixed-point inject time. Each identifier is worked out as a base
 * identifier plus index times 4, and every Index setter recomputes ParamID so the row and
 * identifier stay in step. The sealed value subclasses scale a physical quantity into the integer
 * that is stored.
 */
using System;
using static CmHelpers.UnitConversion;

using GcUtils;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    #region Events
    /// <summary>
    /// Rows are spaced 4 identifiers apart; for example, index 2 maps to EventsMethod_EventAction +
    /// 8.
    /// </summary>
    [Serializable]
    internal class EventsMethod_EventAction : EnumerationParam<EventMethodEventParam>, IEventsMethodParam
    {
        private const int Diff = 4;

        private int m_Index;

        internal EventsMethod_EventAction(int index)
            : base(GroupID.EventsMethod, ParamIdFromIndex(index))
        {
            m_Index = index;
        }

        internal EventsMethod_EventAction(int index, EventMethodEventParam value)
            : this(index)
        {
            Value = value;
        }

        private static ParamID ParamIdFromIndex(int index)
        {
            return (ParamID)((int)ParamID.EventsMethod_EventAction + (index * Diff));
        }

        #region Implementation of IEventsMethodParam
        /// <summary>
        /// Setting Index also rewrites ParamID, so moving an event to another row must go through
        /// this property rather than through m_Index.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
            set
            {
                m_Index = value;
                ParamID = ParamIdFromIndex(value);
            }
        }
        #endregion
    }

    /// <summary>
    /// Values are stored as integers with PhysUnitEnum.Unknown; the sealed subclasses below set
    /// InnerValue from a scaled physical value.
    /// </summary>
    [Serializable]
    internal class EventsMethod_EventValue : IntegerParam, IEventsMethodParam
    {
        private const int Diff = 4;

        private int m_Index;

        internal EventsMethod_EventValue(int index)
            : base(GroupID.EventsMethod, ParamIdFromIndex(index), 4, PhysUnitEnum.Unknown)
        {
            m_Index = index;
        }

        private static ParamID ParamIdFromIndex(int index)
        {
            return (ParamID)((int)ParamID.EventsMethod_EventValue + (index * Diff));
        }

        #region Implementation of IEventsMethodParam
        public int Index
        {
            get { return m_Index; }
            set
            {
                m_Index = value;
                ParamID = ParamIdFromIndex(value);
            }
        }
        #endregion
    }

    /// <summary>
    /// true is stored as 1 and false as 0; the property can only be written.
    /// </summary>
    internal sealed class EventsMethod_OnOffEventValue : EventsMethod_EventValue
    {
        internal EventsMethod_OnOffEventValue(int index, bool enable)
            : base(index)
        {
            Enable = enable;
        }

        bool Enable
        {
            set { InnerValue = value ? 1 : 0; }
        }
    }

    /// <summary>
    /// The current is multiplied by 10000 before Convert.ToInt32, which rounds halves to even and
    /// throws OverflowException outside the Int32 range; for example, 1.5 is stored as 15000.
    /// </summary>
    internal sealed class EventsMethod_NPDSourceCurrentEventValue : EventsMethod_EventValue
    {
        internal EventsMethod_NPDSourceCurrentEventValue(int index, double current)
            : base(index)
        {
            Current = current;
        }

        double Current
        {
            set { InnerValue = Convert.ToInt32(value * 10000); }
        }
    }

    /// <summary>
    /// The pressure is multiplied by 100 before rounding, so 12.34 is stored as 1234.
    /// </summary>
    internal sealed class EventsMethod_AuxPressureEventValue : EventsMethod_EventValue
    {
        internal EventsMethod_AuxPressureEventValue(int index, double pressure)
            : base(index)
        {
            Pressure = pressure;
        }

        private double Pressure
        {
            set { InnerValue = Convert.ToInt32(value * 100); }
        }
    }

    /// <summary>
    /// The flow is multiplied by 1000 before rounding, so 2.5 is stored as 2500.
    /// </summary>
    internal sealed class EventsMethod_AuxFlowEventValue : EventsMethod_EventValue
    {
        internal EventsMethod_AuxFlowEventValue(int index, double flow)
            : base(index)
        {
            Flow = flow;
        }

        private double Flow
        {
            set { InnerValue = Convert.ToInt32(value * 1000); }
        }
    }

    /// <summary>
    /// A fixed-point value in minutes with Dp decimal places. Its identifier is built from
    /// EventsMethod_EventValue, not from a separate base, so it takes the value slot of the event
    /// row at the same index.
    /// </summary>
    internal sealed class EventsMethod_InjectTimeEventValue : FixedParam, IEventsMethodParam
    {
        private const int Diff = 4;

        private const int Dp = 2;
        // Precision of 0.01 minutes
        private const int Size = 4;

        private int m_Index;

        internal EventsMethod_InjectTimeEventValue(int index)
            : base(GroupID.EventsMethod, ParamIdFromIndex(index), 4, Dp, PhysUnitEnum.Minutes)
        {
            m_Index = index;
        }

        internal EventsMethod_InjectTimeEventValue(int index, float minutes)
            : this(index)
        {
            Value = minutes;
        }

        private static ParamID ParamIdFromIndex(int index)
        {
            return (ParamID)((int)ParamID.EventsMethod_EventValue + (index * Diff));
        }

        #region Implementation of IEventsMethodParam
        /// <summary>
        /// As in the other event parameters, changing Index moves ParamID to the matching row.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
            set
            {
                m_Index = value;
                ParamID = ParamIdFromIndex(value);
            }
        }
        #endregion
    }

    #endregion
}
