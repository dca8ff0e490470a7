// Stand-in for the instrument controller's handler symbols (DDK V1) as the Host runs them in-process:
// command parameters and their values, the flow handler of a pump (Flow.Nominal, Flow.Value, the
// components %A.. and their eluent names) and the inject handler of a sampler (Inject command with
// Position and Volume, the inject response that lets a waiting program go on).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public class Parameter : IIntParameter, IDoubleParameter, IStringParameter
    {
        public Parameter(string name, DataType type) { Name = name; Type = type; }
        public string Name { get; }
        public DataType Type { get; }
        public IDataType DataType => Type;
        public bool Required { get; set; }

        /// <summary>The value checked against the parameter's type (range, precision).</summary>
        public object Check(object value)
        {
            if (value == null) return null;
            if (Type is TypeInt intType) return intType.Check(Convert.ToInt32(value, CultureInfo.InvariantCulture));
            if (Type is TypeDouble doubleType) return doubleType.Check(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (Type is TypeString stringType) return stringType.Check(Convert.ToString(value, CultureInfo.InvariantCulture));
            return value;
        }
    }

    public class IntParameterValue : IIntParameterValue
    {
        public IntParameterValue(IParameter parameter, int? value) { Parameter = parameter; Value = value; }
        public IParameter Parameter { get; }
        public int? Value { get; }
    }

    public class StringParameterValue : IStringParameterValue
    {
        public StringParameterValue(IParameter parameter, string value) { Parameter = parameter; Value = value; }
        public IParameter Parameter { get; }
        public string Value { get; }
    }

    public class DoubleParameterValue : IDoubleParameterValue
    {
        public DoubleParameterValue(IParameter parameter, double? value) { Parameter = parameter; Value = value; }
        public IParameter Parameter { get; }
        public double? Value { get; }
    }

    /// <summary>Command event args that carry the checked parameter values of the call.</summary>
    public class CommandArgs : CommandEventArgs
    {
        readonly Dictionary<Parameter, object> m_Values;

        public CommandArgs(ICommand command, IRunContext runContext, Dictionary<Parameter, object> values) : base(command, runContext)
        {
            m_Values = values;
        }

        public override IParameterValue ParameterValue(IParameter parameter)
        {
            Parameter p = parameter as Parameter;
            object value;
            if (p == null || !m_Values.TryGetValue(p, out value))
                return null;
            if (p.Type is TypeInt) return new IntParameterValue(p, (int?)value);
            if (p.Type is TypeDouble) return new DoubleParameterValue(p, (double?)value);
            if (p.Type is TypeString) return new StringParameterValue(p, (string)value);
            return null;
        }
    }

    /// <summary>
    /// A pump's flow symbols on its device: struct Flow {Nominal (set by the user or a program),
    /// Value (the actual flow, read-only)}, the components %A, %B, ... in percent (%A is the rest to
    /// 100 and read-only) and their eluent names %A_Equate, ... Flow and components take ramps.
    /// </summary>
    public class FlowHandler : IFlowHandler
    {
        public FlowHandler(Device device, TypeDouble flowType, int componentCount, int componentPrecision)
        {
            Struct flow = (Struct)device.CreateStruct("Flow", "Flow of the pump");
            FlowNominalProperty = flow.CreateProperty("Nominal", "Set flow", flowType);
            FlowNominalProperty.RampSyntax = true;
            FlowValueProperty = flow.CreateProperty("Value", "Actual flow", flowType);
            FlowValueProperty.Writeable = false;
            flow.DefaultGetProperty = FlowValueProperty;

            ComponentProperties = new IDoubleProperty[componentCount];
            EquateProperties = new IStringProperty[componentCount];
            for (int i = 0; i < componentCount; i++)
            {
                string letter = ((char)('A' + i)).ToString();
                TypeDouble percent = new TypeDouble(0, 100, componentPrecision) { Unit = "%" };
                ComponentProperties[i] = device.CreateProperty("%" + letter, "Part of eluent " + letter, percent);
                ComponentProperties[i].RampSyntax = true;
                ComponentProperties[i].Writeable = i > 0;
                EquateProperties[i] = device.CreateProperty("%" + letter + "_Equate", "Name of eluent " + letter, new TypeString(30));
            }
        }

        public IDoubleProperty FlowNominalProperty { get; }
        public IDoubleProperty FlowValueProperty { get; }
        public IDoubleProperty[] ComponentProperties { get; }
        public IStringProperty[] EquateProperties { get; }
    }

    /// <summary>
    /// A sampler's inject symbols on its device: properties Position and Volume and the command
    /// Inject with parameters Position and Volume. A program that runs Inject waits for the
    /// device's inject response, which the controller then broadcasts (INJECTRESPONSE).
    /// </summary>
    public class InjectHandler : IInjectHandler
    {
        readonly Device m_Device;
        readonly ManualResetEvent m_Response = new ManualResetEvent(false);

        public InjectHandler(Device device, TypeDouble volumeType, TypeInt positionType)
        {
            m_Device = device;
            PositionProperty = device.CreateProperty("Position", "Vial position to inject from", positionType);
            VolumeProperty = device.CreateProperty("Volume", "Volume to inject", volumeType);
            Command inject = (Command)device.CreateCommand("Inject", "Injects Volume from Position");
            inject.AddParameter("Position", positionType);
            inject.AddParameter("Volume", volumeType);
            InjectCommand = inject;
        }

        public ICommand InjectCommand { get; }
        public IIntProperty PositionProperty { get; }
        public IDoubleProperty VolumeProperty { get; }

        public void NotifyInjectResponse()
        {
            m_Device.Ddk.Audit(AuditLevel.Normal, m_Device.Name, "Inject response");
            m_Device.Ddk.SendBroadcast(Broadcast.INJECTRESPONSE);
            m_Response.Set();
        }

        /// <summary>Forgets an earlier response (before a new Inject runs).</summary>
        public void ResetResponse() => m_Response.Reset();

        /// <summary>Waits for the inject response; false on timeout.</summary>
        public bool WaitForResponse(TimeSpan timeout) => m_Response.WaitOne(timeout);
    }
}
