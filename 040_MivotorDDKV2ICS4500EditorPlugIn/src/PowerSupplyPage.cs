/*
 * Fills the auxiliary power supply page with two PowerSupplyComponent slots. It selects every
 * device under the page component that has a PowerSupplyType property and hands each to a slot by
 * its Configuration value (0 first, 1 second). During the loop, a slot's Enabled flag marks it as
 * claimed; a slot no device claims gets a not-installed caption and a null symbol, which hides its
 * controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
    public partial class PowerSupplyPage : UserControl, IInitPage
    {
        #region Constants

        /// <summary>
        /// Values that represent power supplies configration.
        /// </summary>
        internal enum PsConfiguration
        {
            /// <summary>
            /// Auxilliary supply 1
            /// </summary>
            AUX_PS_1,
            /// <summary>
            /// Auxilliary supply 2
            /// </summary>
            AUX_PS_2
        }

        /// <summary>
        /// Matches Device elements that have a Property child named PowerSupplyType.
        /// </summary>
        private const string PsDeviceXPath = "Device[Property[@Name='PowerSupplyType']]";

        #endregion // Constants

        #region Properties

        internal PsConfiguration PsConfig { get; set; }

        #endregion // Properties

        public PowerSupplyPage()
        {
            InitializeComponent();
        }

        public virtual void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as IPageHelpSupport).TopicId = Chromeleon.Help.HelpTopicId.ICS_ShowAuxPsPage_ID;

            IList<ISymbol> psSymbols = page.Component.Symbol.SelectSymbols(PsDeviceXPath);

            // Both start disabled so the checks after the loop can tell which slots no device
            // claimed.
            powerSupplyComponent1.Enabled = false;
            powerSupplyComponent2.Enabled = false;

            foreach (ISymbol ps in psSymbols)
            {
                INumericProperty property = ps.Child("Configuration") as INumericProperty;
                if (property != null)
                {
                    // The nullable value is compared with the enum's number; null or any other
                    // number matches neither slot, and a second device with the same configuration
                    // initializes that slot again.
                    if (property.Value == (double)PsConfiguration.AUX_PS_1)
                    {
                        powerSupplyComponent1.Enabled = true;
                        powerSupplyComponent1.Initialize(page, editMethod, ps);
                    }
                    else if (property.Value == (double)PsConfiguration.AUX_PS_2)
                    {
                        powerSupplyComponent2.Enabled = true;
                        powerSupplyComponent2.Initialize(page, editMethod, ps);
                    }
                }
            }

            // The caption is set before Initialize, which with a null symbol only hides the
            // controls.
            if (!powerSupplyComponent1.Enabled)
            {
                powerSupplyComponent1.ComponentName = "Option not installed";
                powerSupplyComponent1.Initialize(page, editMethod, null);
            }

            if (!powerSupplyComponent2.Enabled)
            {
                powerSupplyComponent2.ComponentName = "Option not installed";
                powerSupplyComponent2.Initialize(page, editMethod, null);
            }
        }
    }
}
