// Stand-in for the common SmartX task library of the device plug-ins (Mivotor.DDK.V2.CommonTasks.SmartXPlugIn):
// tasks a device's smart startup / shutdown adds besides the editor's own ones: write a node's value
// (also when the node is shown disabled, for information), add a property to the wizard's common wait,
// and autozero a device. Members as the SmartX plug-in parts call them.
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CommonTasks.SmartXPlugIn
{
    /// <summary>Writes a property node's value at the start of a stage while the enabler holds (whether the node is enabled or not).</summary>
    public class PropertyTask : ISmartXTask
    {
        readonly ISmartXPropertyNode m_Node;
        readonly string m_Stage;
        readonly Func<bool> m_Enabler;

        public PropertyTask(ISmartXPropertyNode node, string stage, Func<bool> enabler)
        {
            m_Node = node ?? throw new ArgumentNullException(nameof(node));
            m_Stage = stage;
            m_Enabler = enabler;
        }

        public bool CanCreateSteps => m_Enabler() && !string.IsNullOrEmpty(m_Node.Value.BindingValue);
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(m_Stage, MethodTime.Zero);

        public void OnCreateSteps(SmartXCreateStepsArgs args) => SimplePropertyTask.WriteNode(args, m_Node);
    }

    /// <summary>Makes the wizard's common wait also wait for a property of the device (e.g. "ED_1.Equilibration").</summary>
    public class SystemWaitTask : ISmartXTask
    {
        readonly ISymbol m_Device;
        readonly string m_Path;
        readonly Func<bool> m_Enabler;

        public SystemWaitTask(ISymbol device, string propertyPath, Func<bool> enabler)
        {
            m_Device = device ?? throw new ArgumentNullException(nameof(device));
            m_Path = propertyPath;
            m_Enabler = enabler;
        }

        public bool CanCreateSteps => m_Enabler();

        public void OnDefineStages(SmartXDefineStageArgs args)
        {
            var property = m_Device.Child(m_Path) as INumericProperty
                ?? throw new InvalidOperationException("'" + m_Device.Path + "' has no numeric property '" + m_Path + "'.");
            (args.SystemTasks.Find(SystemTaskId.CommonWait) as ICommonWaitTask)?.AddCompareClause(property);
        }

        public void OnCreateSteps(SmartXCreateStepsArgs args) { }
    }

    /// <summary>Runs the Autozero command of the channel (or of the device when no channel is given) in a stage.</summary>
    public class AutoZeroTask : ISmartXTask
    {
        readonly ISymbol m_Device, m_Channel;
        readonly Func<bool> m_Enabler;
        readonly string m_Stage;

        public AutoZeroTask(ISymbol device, ISymbol channel, Func<bool> enabler, string stage)
        {
            m_Device = device ?? throw new ArgumentNullException(nameof(device));
            m_Channel = channel;
            m_Enabler = enabler;
            m_Stage = stage;
        }

        public bool CanCreateSteps => m_Enabler();
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(m_Stage, MethodTime.Zero);

        public void OnCreateSteps(SmartXCreateStepsArgs args)
        {
            ISymbol owner = m_Channel ?? m_Device;
            var autozero = owner.Child("Autozero") as ICommand ?? throw new InvalidOperationException("'" + owner.Path + "' has no Autozero command.");
            args.Method.AddCommandStep(args.Stage.TimeSteps[0], autozero);
        }
    }
}
