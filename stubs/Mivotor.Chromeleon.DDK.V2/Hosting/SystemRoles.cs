// Stand-in part of the instrument method editor: when it runs one plug-in alone, it registers with the
// system what the instrument's other plug-ins would (detectors with their channels, injectors,
// auxiliary channels), as the symbols file marks them: attribute SystemRole = Detector |
// UnselectedDetector | Injector | AuxiliaryChannel (see stubs/Mivotor.Chromeleon.Common/SymbolFileLoader.cs).
// Two pumps marked AnalyticalPump and InverseGradientPump run as an inverse gradient: the plug-ins find
// its model (InverseGradient.cs) in their shared plug-in data, unless the editor's caller put one there;
// pumps marked AnalyticalPump and ReconditioningPump run in tandem (TandemContext.cs), found the same way.
// Those plug-ins also fill the method's stages of the sample start (injectors) and of the detectors'
// initialisation (detectors): a method of such an instrument has them from the start.
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    static class SystemRoles
    {
        internal static void Register(EditorPlugIn plugIn)
        {
            SystemComponent system = plugIn.SystemComponent;
            EditMethod method = plugIn.Method;
            ISymbol table = method.SymbolTable;
            IDevice analyticalPump = null, inverseGradientPump = null, reconditioningPump = null;
            foreach (ISymbol symbol in Descendants(table))
            {
                string role = symbol.GetAttribute("SystemRole");
                if (role == "Detector" || role == "UnselectedDetector")
                {
                    IDetector detector = system.DataAcquisition.Detectors.Add(symbol, role == "Detector");
                    foreach (ISymbol channel in symbol.Children.Where(c => c.Type == SymbolType.Channel))
                        detector.Channels.Add(channel);
                }
                else if (role == "Injector")
                    system.InjectorDevices.Add(symbol);
                else if (role == "AuxiliaryChannel")
                    system.DataAcquisition.Channels.Add(symbol);
                else if (role == "AnalyticalPump")
                    analyticalPump = symbol as IDevice;
                else if (role == "InverseGradientPump")
                    inverseGradientPump = symbol as IDevice;
                else if (role == "ReconditioningPump")
                    reconditioningPump = symbol as IDevice;
            }
            var data = plugIn.PlugInData;
            if (analyticalPump != null && inverseGradientPump != null && data.TryGetObject<IInverseGradient>(data.KnownKeys.InverseGradient) == null)
                data.Set(data.KnownKeys.InverseGradient, new InverseGradient(method, analyticalPump, inverseGradientPump));
            if (analyticalPump != null && reconditioningPump != null && data.TryGetObject<ITandemContext>(data.KnownKeys.TandemContext) == null)
            {
                var tandem = new TandemContext(method, analyticalPump, reconditioningPump);
                data.Set(data.KnownKeys.TandemContext, tandem);
                data.Set(data.KnownKeys.WizardPageCreationContext, tandem);
            }
            bool modified = method.Modified;
            if (system.InjectorDevices.Count > 0)
                method.Stages.GetStage(InstrumentMethodEditor.SeparationMethodStage.MethodStartSample, true);
            if (system.DataAcquisition.Detectors.Count > 0)
                method.Stages.GetStage(InstrumentMethodEditor.SeparationMethodStage.MethodInit2Detector, true);
            method.Modified = modified;
        }

        static IEnumerable<ISymbol> Descendants(ISymbol parent) =>
            parent.Children.SelectMany(child => new[] { child }.Concat(Descendants(child)));
    }
}
