// Stand-in for the data system's inverse-gradient workflow model (IInverseGradient, shared with the
// plug-ins as plug-in data): an analytical pump and a second pump that runs its inverse. Whenever the
// method changes, the inverse pump's steps are computed from the analytical pump's: at each time step
// where the analytical pump has steps, the inverse pump gets the same values, except %B, which is the
// complement (100 - %B). Error tells why the pair cannot run (fewer than two gradient time steps).
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    public class InverseGradient : IInverseGradient, INotifyPropertyChanged
    {
        readonly EditMethod m_Method;
        string m_Error;
        bool m_Writing;

        public InverseGradient(EditMethod method, IDevice analyticalPump, IDevice inverseGradientPump)
        {
            m_Method = method;
            AnalyticalPump = analyticalPump ?? throw new ArgumentNullException(nameof(analyticalPump));
            InverseGradientPump = inverseGradientPump ?? throw new ArgumentNullException(nameof(inverseGradientPump));
            method.Changed += (s, e) => Update();
            Update();
        }

        public IDevice AnalyticalPump { get; }
        public IDevice InverseGradientPump { get; }
        public event PropertyChangedEventHandler PropertyChanged;

        public string Error
        {
            get => m_Error;
            private set
            {
                if (m_Error == value)
                    return;
                m_Error = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Error)));
            }
        }

        static bool Of(ISymbolStep step, IDevice pump) => step.Symbol.Parent?.Path == pump.Path;

        /// <summary>Rewrites the inverse pump's steps from the analytical pump's and checks the pair.</summary>
        void Update()
        {
            if (m_Writing)
                return;
            m_Writing = true;
            try
            {
                var timeSteps = m_Method.Stages.GetAllTimeSteps().ToList();
                foreach (ISymbolStep step in timeSteps.SelectMany(t => t.SymbolSteps).Where(s => Of(s, InverseGradientPump)).ToList())
                    step.Remove();
                int gradientSteps = 0;
                foreach (ITimeStep timeStep in timeSteps)
                {
                    var analytical = timeStep.SymbolSteps.OfType<IPropertyStep>().Where(s => Of(s, AnalyticalPump)).ToList();
                    if (analytical.Count > 0)
                        gradientSteps++;
                    foreach (IPropertyStep step in analytical)
                    {
                        if (!(InverseGradientPump.Child(step.Symbol.Name) is IProperty property))
                            continue;
                        var inverse = (IPropertyStep)m_Method.CreateStep(property, null);
                        string value = step.SymbolValue.BindingValue;
                        if (step.Symbol.Name == "%B" && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double share))
                            value = (100 - share).ToString(CultureInfo.InvariantCulture);
                        inverse.SymbolValue.BindingValue = value;
                        timeStep.SymbolSteps.Add(inverse);
                    }
                }
                Error = gradientSteps < 2 ? "The analytical gradient has " + gradientSteps + " time step(s); the inverse gradient needs at least 2." : null;
            }
            finally { m_Writing = false; }
        }
    }
}
