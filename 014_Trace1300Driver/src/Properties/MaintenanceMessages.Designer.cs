namespace Trace1300.Driver.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MaintenanceMessages
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MaintenanceMessages()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Trace1300.Driver.Properties.MaintenanceMessages", typeof(MaintenanceMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string ChangedMSPumpOil
        {
            get
            {
                return ResourceManager.GetString("ChangedMSPumpOil", resourceCulture);
            }
        }
        internal static string ChargedMSCalGasVial
        {
            get
            {
                return ResourceManager.GetString("ChargedMSCalGasVial", resourceCulture);
            }
        }
        internal static string CleanedInletBack
        {
            get
            {
                return ResourceManager.GetString("CleanedInletBack", resourceCulture);
            }
        }
        internal static string CleanedInletFront
        {
            get
            {
                return ResourceManager.GetString("CleanedInletFront", resourceCulture);
            }
        }
        internal static string CleanedMSAirFilter
        {
            get
            {
                return ResourceManager.GetString("CleanedMSAirFilter", resourceCulture);
            }
        }
        internal static string CleanedMSIonSource
        {
            get
            {
                return ResourceManager.GetString("CleanedMSIonSource", resourceCulture);
            }
        }
        internal static string CustomItemIndex
        {
            get
            {
                return ResourceManager.GetString("CustomItemIndex", resourceCulture);
            }
        }
        internal static string NoMessages
        {
            get
            {
                return ResourceManager.GetString("NoMessages", resourceCulture);
            }
        }
        internal static string ReplacedCarrierFilterBack
        {
            get
            {
                return ResourceManager.GetString("ReplacedCarrierFilterBack", resourceCulture);
            }
        }
        internal static string ReplacedCarrierFilterFront
        {
            get
            {
                return ResourceManager.GetString("ReplacedCarrierFilterFront", resourceCulture);
            }
        }
        internal static string ReplacedColumnBack
        {
            get
            {
                return ResourceManager.GetString("ReplacedColumnBack", resourceCulture);
            }
        }
        internal static string ReplacedColumnFront
        {
            get
            {
                return ResourceManager.GetString("ReplacedColumnFront", resourceCulture);
            }
        }
        internal static string ReplacedLinerBack
        {
            get
            {
                return ResourceManager.GetString("ReplacedLinerBack", resourceCulture);
            }
        }
        internal static string ReplacedLinerFront
        {
            get
            {
                return ResourceManager.GetString("ReplacedLinerFront", resourceCulture);
            }
        }
        internal static string ReplacedMSFilament
        {
            get
            {
                return ResourceManager.GetString("ReplacedMSFilament", resourceCulture);
            }
        }
        internal static string ReplacedPreColumnBack
        {
            get
            {
                return ResourceManager.GetString("ReplacedPreColumnBack", resourceCulture);
            }
        }
        internal static string ReplacedPreColumnFront
        {
            get
            {
                return ResourceManager.GetString("ReplacedPreColumnFront", resourceCulture);
            }
        }
        internal static string ReplacedSeptumBack
        {
            get
            {
                return ResourceManager.GetString("ReplacedSeptumBack", resourceCulture);
            }
        }
        internal static string ReplacedSeptumFront
        {
            get
            {
                return ResourceManager.GetString("ReplacedSeptumFront", resourceCulture);
            }
        }
        internal static string TrimmedColumnBack
        {
            get
            {
                return ResourceManager.GetString("TrimmedColumnBack", resourceCulture);
            }
        }
        internal static string TrimmedColumnFront
        {
            get
            {
                return ResourceManager.GetString("TrimmedColumnFront", resourceCulture);
            }
        }
        internal static string Unknown
        {
            get
            {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
    }
}
