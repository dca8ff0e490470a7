// Stand-in for the data system's tandem operation model (ITandemContext, shared with the plug-ins as
// plug-in data, and the wizard's device order IWizardPageCreationContext): an analytical pump and a
// reconditioning pump that take turns on two columns. Their solvent names (%A_Equate .. %D_Equate: the
// method's value, else the pump's) must agree channel by channel; the wizard shows the analytical pump first.
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    public class TandemContext : ITandemContext, IWizardPageCreationContext
    {
        readonly EditMethod m_Method;

        public TandemContext(EditMethod method, IDevice analyticalPump, IDevice reconditioningPump)
        {
            m_Method = method;
            AnalyticalPump = analyticalPump;
            ReconditioningPump = reconditioningPump;
        }

        public TandemState State => TandemState.Physical;
        public IDevice AnalyticalPump { get; }
        public IDevice ReconditioningPump { get; }
        public IEnumerable<ISymbol> GetDeviceOrder() => new ISymbol[] { AnalyticalPump, ReconditioningPump };

        public IEnumerable<SolventNameConsistencyError> CheckSolventNameConsistency() =>
            new[] { "%A", "%B", "%C", "%D" }.Select(c => new SolventNameConsistencyError(c, SolventName(AnalyticalPump, c), SolventName(ReconditioningPump, c)))
                .Where(e => e.AnalyticalSolventName != null && e.ReconditioningSolventName != null && e.AnalyticalSolventName != e.ReconditioningSolventName).ToList();

        string SolventName(IDevice pump, string channel)
        {
            if (!(pump.Child(channel + "_Equate") is IStringProperty name))
                return null;
            IPropertyStep step = m_Method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>().LastOrDefault(s => s.Symbol.Path == name.Path);
            return step != null ? step.SymbolValue.BindingValue : name.Value;
        }
    }
}
