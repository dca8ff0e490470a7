namespace Mivotor.ASAP.SmartXPlugIn.Properties {
    using System;
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mivotor.ASAP.SmartXPlugIn.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prime Syringe.
        /// </summary>
        internal static string CategorySyringe {
            get {
                return ResourceManager.GetString("CategorySyringe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        internal static string CategoryTeperature {
            get {
                return ResourceManager.GetString("CategoryTeperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wash.
        /// </summary>
        internal static string CategoryWash {
            get {
                return ResourceManager.GetString("CategoryWash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature Lower Limit.
        /// </summary>
        internal static string SettingTemperatureLowerLimit {
            get {
                return ResourceManager.GetString("SettingTemperatureLowerLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Temperature.
        /// </summary>
        internal static string SettingTemperatureNominal {
            get {
                return ResourceManager.GetString("SettingTemperatureNominal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature Upper Limit.
        /// </summary>
        internal static string SettingTemperatureUpperLimit {
            get {
                return ResourceManager.GetString("SettingTemperatureUpperLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Syringe Number.
        /// </summary>
        internal static string SettingsNumber {
            get {
                return ResourceManager.GetString("SettingsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready Temperature Delta.
        /// </summary>
        internal static string StartupSettingReadyTempDelta {
            get {
                return ResourceManager.GetString("StartupSettingReadyTempDelta", resourceCulture);
            }
        }
    }
}
