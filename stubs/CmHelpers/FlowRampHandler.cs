// Stand-in for the data system's driver helper FlowRampHandler (CmHelpers): follows the flow ramps
// a program hands to a pump's flow handler and reports the nominal flow as it changes along the
// ramp, plus the per-run data a pump driver keeps with a run context (FlowHandlerRunContext).
// Written from the callers (part 003).
using System;
using System.Collections.Generic;
using System.Threading;
using Mivotor.Chromeleon.Symbols;

namespace CmHelpers
{
    public class FlowUpdatedEventArgs : EventArgs
    {
        public FlowUpdatedEventArgs(double flowNominal) { FlowNominal = flowNominal; }
        /// <summary>The nominal flow at this moment of the ramp.</summary>
        public double FlowNominal { get; }
    }

    public delegate void FlowUpdatedEventHandler(object sender, FlowUpdatedEventArgs args);

    public interface IFlowRampHandler
    {
        /// <summary>Whether FlowValuesUpdated is raised while a ramp runs.</summary>
        bool UpdateFlowNominal { get; set; }
        IIntProperty CurveProperty { get; set; }
        IDoubleProperty MaxRampUpProperty { get; set; }
        IDoubleProperty MaxRampDownProperty { get; set; }
        event FlowUpdatedEventHandler FlowValuesUpdated;
        /// <summary>Starts following ramps (the pump is connected).</summary>
        void Connect();
        /// <summary>Stops following ramps; a running ramp is dropped.</summary>
        void Disconnect();
    }

    public class FlowRampHandler : IFlowRampHandler
    {
        readonly object m_Lock = new object();
        Timer m_Timer;
        bool m_Connected;
        double m_Start, m_End, m_Seconds;
        DateTime m_Begin;

        /// <summary>How often the nominal flow of a running ramp is reported.</summary>
        public static TimeSpan UpdateInterval { get; set; } = TimeSpan.FromMilliseconds(500);

        FlowRampHandler(IFlowHandler flowHandler) { flowHandler.FlowNominalProperty.OnSetRamp += OnSetRamp; }

        /// <summary>A handler for the flow handler's Flow.Nominal ramps (components and options are not followed).</summary>
        public static IFlowRampHandler CreateFlowRampHandler(IFlowHandler flowHandler, int componentCount, int options)
        {
            if (flowHandler == null)
                throw new ArgumentNullException(nameof(flowHandler));
            return new FlowRampHandler(flowHandler);
        }

        public bool UpdateFlowNominal { get; set; }
        public IIntProperty CurveProperty { get; set; }
        public IDoubleProperty MaxRampUpProperty { get; set; }
        public IDoubleProperty MaxRampDownProperty { get; set; }
        public event FlowUpdatedEventHandler FlowValuesUpdated;

        public void Connect() { lock (m_Lock) m_Connected = true; }

        public void Disconnect()
        {
            lock (m_Lock)
            {
                m_Connected = false;
                m_Timer?.Dispose();
                m_Timer = null;
            }
        }

        void OnSetRamp(SetRampEventArgs args)
        {
            SetDoubleRampEventArgs ramp = args as SetDoubleRampEventArgs;
            if (ramp == null || ramp.StartValue == null || ramp.EndValue == null)
                return;
            lock (m_Lock)
            {
                if (!m_Connected)
                    return;
                m_Start = ramp.StartValue.Value;
                m_End = ramp.EndValue.Value;
                m_Seconds = ramp.Duration.Minutes * 60.0;
                m_Begin = DateTime.UtcNow;
                m_Timer?.Dispose();
                m_Timer = new Timer(Tick, null, TimeSpan.Zero, UpdateInterval);
            }
        }

        void Tick(object state)
        {
            double flow;
            bool done;
            lock (m_Lock)
            {
                if (m_Timer == null)
                    return;
                double elapsed = (DateTime.UtcNow - m_Begin).TotalSeconds;
                done = m_Seconds <= 0 || elapsed >= m_Seconds;
                flow = done ? m_End : m_Start + (m_End - m_Start) * elapsed / m_Seconds;
                if (done)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
            if (UpdateFlowNominal)
                FlowValuesUpdated?.Invoke(this, new FlowUpdatedEventArgs(flow));
        }
    }

    /// <summary>What a pump driver keeps with a run context during preflight: one object per slot.</summary>
    public class FlowHandlerRunContext
    {
        readonly Dictionary<int, object> m_Data = new Dictionary<int, object>();

        public FlowHandlerRunContext(int componentCount) { ComponentCount = componentCount; }
        public int ComponentCount { get; }
        public void SetCustomData(int slot, object data) { m_Data[slot] = data; }
        public object CustomData(int slot) { object data; return m_Data.TryGetValue(slot, out data) ? data : null; }
    }
}
