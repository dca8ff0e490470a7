// Stand-in for the instrument controller's run-time symbol API (DDK V1), namespace
// Mivotor.Chromeleon.Symbols: the time steps of a running program (latch, sync), ramps handed to a
// property, batch and sequence preflight, the user of a run, channel data with times and the
// attribute interface of the COM layer. Written from the callers (part 003).
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    /// <summary>One time step of a running program: OnLatch before its steps, OnSync after them.</summary>
    public class RuntimeEventArgs : EventArgs
    {
        public RuntimeEventArgs(IRunContext runContext, RetentionTime retentionTime) { RunContext = runContext; RetentionTime = retentionTime; }
        public IRunContext RunContext { get; }
        public RetentionTime RetentionTime { get; }
    }

    /// <summary>A ramp handed to a property: from a start value to an end value over a duration, starting at RetentionTime.</summary>
    public class SetRampEventArgs : EventArgs
    {
        public SetRampEventArgs(IProperty property, IRunContext runContext, RetentionTime retentionTime, RetentionTime duration)
        {
            Property = property; RunContext = runContext; RetentionTime = retentionTime; Duration = duration;
        }
        public IProperty Property { get; }
        public IRunContext RunContext { get; }
        public RetentionTime RetentionTime { get; }
        public RetentionTime Duration { get; }
    }

    public class SetDoubleRampEventArgs : SetRampEventArgs
    {
        public SetDoubleRampEventArgs(IDoubleProperty property, IRunContext runContext, RetentionTime retentionTime, RetentionTime duration, double? startValue, double? endValue)
            : base(property, runContext, retentionTime, duration) { StartValue = startValue; EndValue = endValue; }
        public double? StartValue { get; }
        public double? EndValue { get; }
    }

    /// <summary>The user a run belongs to and the rights the drivers ask for.</summary>
    public interface IUserInfo
    {
        string Name { get; }
        bool MayApproveQualification { get; }
        bool MayChangePerformanceLimit { get; }
        bool MayChangeQualificationInterval { get; }
        bool MayOverrideQualification { get; }
    }

    /// <summary>A time stamp of a program at which the steps before it take effect together.</summary>
    public interface ILatchStep : IProgramStep { }

    /// <summary>One entry (sample) of a batch as the batch preflight sees it.</summary>
    public interface IBatchEntryPreflight { IRunContext RunContext { get; } }

    public interface IBatchPreflight
    {
        /// <summary>Set by a device that wants the preflight again when the batch changes.</summary>
        bool UpdatesWanted { get; set; }
        IList<IBatchEntryPreflight> Entries { get; }
    }

    public class BatchPreflightEventArgs : EventArgs
    {
        public BatchPreflightEventArgs(IBatchPreflight batchPreflight) { BatchPreflight = batchPreflight; }
        public IBatchPreflight BatchPreflight { get; }
    }

    /// <summary>A sequence (batch) as the devices see it while it runs.</summary>
    public interface ISequencePreflight
    {
        string Name { get; }
        /// <summary>The instrument (timebase) that runs the sequence.</summary>
        Mivotor.Chromeleon.DDK.InstrumentID InstrumentID { get; }
        /// <summary>The sample that runs now; null before the first.</summary>
        ISamplePreflight RunningSample { get; }
    }

    /// <summary>A data point of a channel: its time (ms from the acquisition start) and its value.</summary>
    public struct DataPointEx
    {
        public DataPointEx(double retention, double data) { Retention = retention; Data = data; }
        public double Retention { get; }
        public double Data { get; }
    }

    public delegate void RuntimeEventHandler(RuntimeEventArgs args);
    public delegate void SetRampEventHandler(SetRampEventArgs args);
    public delegate void BatchPreflightEventHandler(BatchPreflightEventArgs args);
    public delegate void SequenceChangeEventHandler(SequencePreflightEventArgs oldSequenceArgs, SequencePreflightEventArgs newSequenceArgs);
}

namespace CmSymbols
{
    /// <summary>User attributes of a symbol in the controller's COM layer (a small value or a text under a number).</summary>
    public interface IAttributeDefinition
    {
        void AddSmall(int id, char value);
        void AddString(int id, string value);
    }
}
