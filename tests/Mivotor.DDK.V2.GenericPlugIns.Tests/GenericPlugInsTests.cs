using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.GenericPlugIns;
using Xunit;

namespace GenericPlugInsTests
{
    public class GenericPlugInsTests
    {
        // The editor as the Host's `editor <DriverID>` starts it, on the symbols files the part ships.
        static EditorSession Open(IInitEditorPlugIn plugIn, string id, string device, Func<string, string> edit = null)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", id + ".symbols");
            // The edit runs on each line before parsing; without one the lines pass unchanged.
            string[] lines = File.ReadAllLines(file).Select(edit ?? (l => l)).ToArray();
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Parse(lines, id));
            var session = new EditorSession(plugIn, id, table.Child(device), table, EditMode.Method);
            session.Start();
            return session;
        }

        /// <summary>
        /// Zero when the Inject stage has no first time step, which is also the result after
        /// deselection.
        /// </summary>
        static int Injects(EditorSession session) =>
            session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Inject, false)?.SymbolSteps.Count(s => s.Symbol.Path == "Injector.Inject") ?? 0;

        /// <summary>
        /// Selection is reached only through the extensions interface, so the collection is cast to
        /// it.
        /// </summary>
        static IInjectorDeviceCollectionExtensions Injectors(EditorSession session) =>
            (IInjectorDeviceCollectionExtensions)session.PlugIn.System.InjectorSubsystem.InjectorDevices;

        [Fact]
        public void ChannelDevice_AddsItsChannelToDataAcquisition_WithoutDeviceModel()
        {
            EditorSession session = Open(new ChannelDevice(), "Mivotor.Generic.Channel", "Analog_2");
            Assert.Equal(new[] { "Analog_2" }, session.PlugIn.System.DataAcquisition.Channels.Select(c => c.ChannelDescription.Symbol.Path));
            Assert.Empty(session.Pages);
            Assert.Contains("Data acquisition channels: Analog_2", session.Describe());
        }

        [Fact]
        public void InjectDevice_RegistersModelAndInjector_AndInjectStepFollowsSelection()
        {
            var plugIn = new GenericInjectDevicePlugIn();
            EditorSession session = Open(plugIn, "Mivotor.Generic.InjectDevice", "Injector");
            Assert.Equal("Sampler", ((DeviceModel)session.PlugIn.DeviceModels.Single()).Icon);
            Assert.Same(plugIn.InjectorDevice, session.PlugIn.System.InjectorSubsystem.InjectorDevices.Single());
            // The one injector is selected on opening, and the new method has its Inject step.
            Assert.Equal(1, Injects(session));
            // An index of -1 leaves no injector selected, and the Inject step is removed.
            Injectors(session).SelectedInjectorIndex = -1;
            Assert.Equal(0, Injects(session));
            Injectors(session).SelectedInjectorIndex = 0;
            Assert.Equal(1, Injects(session));
            // A second injector (another plug-in's) taking the selection removes this one's step.
            Injectors(session).SetSelectedInjector(session.PlugIn.System.InjectorSubsystem.InjectorDevices.Add(session.Method.SymbolTable.Child("Injector")));
            Assert.Equal(0, Injects(session));
            Injectors(session).SelectedInjectorIndex = 0;
            Assert.Equal(1, Injects(session));
        }

        [Fact]
        public void InjectDevice_WithoutInjectCommand_IsRefused()
        {
            // Blanking every line that mentions Injector.Inject leaves the device without its
            // command; opening then throws.
            var ex = Assert.Throws<ArgumentNullException>(() => Open(new GenericInjectDevicePlugIn(), "Mivotor.Generic.InjectDevice", "Injector",
                l => l.Contains("Injector.Inject") ? "" : l));
            Assert.Contains("doesn't have an inject command", ex.Message);
        }

        // The page the plug-in adds to its editor view.
        [Fact]
        public void InjectDevicePage_CheckBoxSelectsThisInjector_AndFollowsTheSelection()
        {
            var plugIn = new GenericInjectDevicePlugIn();
            EditorSession session = Open(plugIn, "Mivotor.Generic.InjectDevice", "Injector");
            Control control = session.Pages.Single().Value.Control;
            // Searches all nested controls; Single fails unless exactly one control has this name.
            var box = (CheckBox)control.Controls.Find("m_CheckBoxUseThis", true).Single();
            Assert.Equal("Use this injector", box.Text);
            Assert.True(box.Checked);
            IInjectorDevice other = session.PlugIn.System.InjectorSubsystem.InjectorDevices.Add(session.Method.SymbolTable.Child("Injector"));

            Injectors(session).SetSelectedInjector(other);
            Assert.False(box.Checked);
            Assert.Equal(0, Injects(session));
            // Checking the box moves the selection back from the other injector and restores the
            // step.
            box.Checked = true;
            Assert.True(plugIn.InjectorDevice.Selected);
            Assert.False(other.Selected);
            Assert.Equal(1, Injects(session));
            // Unchecking is refused: this injector stays selected.
            box.Checked = false;
            // The box reverts to checked straight away.
            Assert.True(box.Checked);
            Assert.True(plugIn.InjectorDevice.Selected);
        }
    }
}
