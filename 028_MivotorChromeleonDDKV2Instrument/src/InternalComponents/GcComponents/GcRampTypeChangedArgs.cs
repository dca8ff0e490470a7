using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    /// <summary>
    /// Raised by the GC ramp component when the user picked another mode. A subscriber that does
    /// not accept the mode sets ErrorMessage; the component shows it and fails the page.
    /// </summary>
    public class GcRampTypeChangedArgs : EventArgs
    {
        public GcRampTypeChangedArgs(GcRampDescription rampDescription)
        {
            RampDescription = rampDescription;
        }

        public GcRampDescription RampDescription { get; private set; }

        public RampTypes SelectedRampType
        {
            get { return RampDescription.ActiveRampType; }
        }

        public INumericProperty SelectedGradientProperty
        {
            get { return RampDescription.NominalValueProperty; }
        }

        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// One entry of the mode combo box: a ramp description together with one of its modes, shown
    /// by that mode's display name.
    /// </summary>
    internal class GradientDescriptionDataBindingObject
    {
        public GradientDescriptionDataBindingObject(GcRampDescription rampDescription, RampTypes rampType)
        {
            RampDescription = rampDescription;
            RampType = rampType;
        }

        public GcRampDescription RampDescription { get; private set; }

        public RampTypes RampType { get; private set; }

        public string DisplayName
        {
            get { return RampDescription.GetDisplayName(RampType); }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
