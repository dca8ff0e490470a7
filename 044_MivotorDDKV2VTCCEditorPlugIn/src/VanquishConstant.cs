/*
 * Holds the symbol name strings used to look up child symbols by name in the device tree, grouped
 * by device kind.
 */
namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
    internal static class SymbolName
    {
        #region column specific
        public const string AutoColumnSelection = "AutoColumnSelection";
        /// <summary>
        /// A method maximum above zero for this property marks a column's flow path as used.
        /// </summary>
        public const string ActiveColumn = "ActiveColumn";
        #endregion column specific

        #region pre heater
        public const string SystemPressure = "SystemPressure";
        public const string CurrentColumn = "CurrentColumn";
        #endregion pre heater

        #region valve specific
        /// <summary>
        /// Valve compatibility compares the discrete values of this property on source and target.
        /// </summary>
        public const string CurrentPosition = "CurrentPosition";
        public const string Positions = "Positions";
        public const string UsedAsExtensionValve = "UsedAsExtensionValve";
        #endregion valve specific
    }

    internal static class TemperatureSymbolName
    {
        internal const string TempCtrl = "TempCtrl";

        internal const string Temperature = "Temperature";
        /// <summary>
        /// Dotted form naming the Nominal member of the Temperature structure.
        /// </summary>
        internal const string TemperatureNominal = Temperature + ".Nominal";
        internal const string EquilibrationTime = "EquilibrationTime";
        internal const string ReadyTempDelta = "ReadyTempDelta";
        internal const string Mode = "Mode";
        internal const string FanSpeed = "FanSpeed";
    }
}
