// Stand-in for the instrument method editor's device helpers of the GC plug-ins
// (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor): an injector registered with the injector
// subsystem, and a data acquisition panel (active check box, acquisition on / off times) on a
// channel editor.
using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>
    /// Registers a device as an injector of the instrument. With AutoEnableDeviceComponentOnSelectionChange
    /// the device model's component follows the injector selection (its steps leave the method when another injector is chosen).
    /// </summary>
    public class BasicInjectorComponent
    {
        public BasicInjectorComponent(IDeviceModel deviceModel, IDevice device)
        {
            DeviceModel = deviceModel;
            InjectorDevice = deviceModel.Component.SystemComponent.InjectorSubsystem.InjectorDevices.Add(device);
            InjectorDevice.OnApplyDeviceSelection += (s, e) =>
            {
                if (AutoEnableDeviceComponentOnSelectionChange)
                    DeviceModel.Component.SetEnabled(InjectorDevice.Selected, e.UpdateScript);
            };
        }

        public IDeviceModel DeviceModel { get; }
        public IInjectorDevice InjectorDevice { get; }
        public bool AutoEnableDeviceComponentOnSelectionChange { get; set; } = true;
    }

    /// <summary>
    /// Binds a channel's editor to a data acquisition panel: the check box activates the channel, the
    /// text boxes hold its acquisition on / off times (empty: the method's default time).
    /// </summary>
    public class DataAcquisitionComponent
    {
        bool m_Showing;

        public DataAcquisitionComponent(IEditorComponent component, IChannelDescription channel, TextBox acquisitionOn, TextBox acquisitionOff, CheckBox active)
        {
            Editor = channel.CreateChannelEditor(component);
            active.Checked = Editor.Activated;
            active.CheckedChanged += (s, e) =>
            {
                Editor.Activated = active.Checked;
                acquisitionOn.Enabled = acquisitionOff.Enabled = active.Checked;
            };
            Editor.ActivatedChanged += (s, e) => active.Checked = Editor.Activated;
            acquisitionOn.Enabled = acquisitionOff.Enabled = Editor.Activated;
            Bind(acquisitionOn, Editor.AcquisitionOnEditor);
            Bind(acquisitionOff, Editor.AcquisitionOffEditor);
        }

        public IChannelEditor Editor { get; }

        void Bind(TextBox box, IAcquisitionStepEditor stepEditor)
        {
            if (stepEditor == null)
                return;
            box.Text = stepEditor.AcquisitionTimeValue.BindingValue ?? string.Empty;
            stepEditor.AcquisitionTimeValue.PropertyChanged += (s, e) =>
            {
                m_Showing = true;
                box.Text = stepEditor.AcquisitionTimeValue.BindingValue ?? string.Empty;
                m_Showing = false;
            };
            box.Validated += (s, e) =>
            {
                if (m_Showing || box.Text == (stepEditor.AcquisitionTimeValue.BindingValue ?? string.Empty))
                    return;
                if (box.Text.Trim().Length == 0)
                    stepEditor.SetDefault();
                else
                {
                    try { stepEditor.AcquisitionTimeValue.BindingValue = box.Text; }
                    catch (Exception ex) when (ex is ArgumentException || ex is SymbolException || ex is InvalidOperationException) { }
                }
            };
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>The stage of the run's time table that the stage/time plot edits (e.g. an autozero command at the run's start).</summary>
    public static class StageTimePlotEditorPlugIn
    {
        public const int Stage = (int)SeparationMethodStage.TimeTable;
    }

    /// <summary>Help topics of the editor's common pages.</summary>
    public static class HelpConstants
    {
        public const Mivotor.Chromeleon.Help.HelpTopicId PageTimedEvents = Mivotor.Chromeleon.Help.HelpTopicId.UserHelpPlugInMethodEditPageTimedEvents;
    }

    /// <summary>The editor's assertion: a false condition is a programming error.</summary>
    public static class Check
    {
        public static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    public static class SymbolStepExtensions
    {
        /// <summary>The step as a property step (null for a command step).</summary>
        public static IPropertyStep ToIPropertyStep(this ISymbolStep step) => step as IPropertyStep;
    }
}

namespace Mivotor.Chromeleon.Help
{
    /// <summary>Opens a help topic: the stand-in has no help system and reports the topic on the console.</summary>
    public class HelpManager
    {
        /// <summary>The topic the last DisplayTopicId asked for (of any HelpManager).</summary>
        public static HelpTopicId? LastTopic { get; private set; }

        public void DisplayTopicId(System.Windows.Forms.Control owner, HelpTopicId topic)
        {
            LastTopic = topic;
            Console.WriteLine("Help topic " + (int)topic + " (" + topic + ") requested" + (owner != null ? " by " + owner.Name : "") + ".");
        }
    }
}
