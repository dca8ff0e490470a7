/*
 * Delays smart startup for one pressure channel until that channel's slope property drops below
 * 0.5 bar/min. At stage definition it registers an auto-zero stage and adds a slope condition to
 * the system Suspend wait task. At step creation it puts the channel's StartLinearity command into
 * the first time step of the stage. The constructor throws unless the channel has both children,
 * and CanUseTask lets callers check this first. Whether steps are created follows the settings
 * node.
 */
using System;
using System.Globalization;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;
using Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    /// <summary>
    /// Delays the startup until the pressure slope of a pressure channel falls below a threshold.
    /// </summary>
    public class PressureSlopeDelayTask : ISmartXTask
    {
        #region constants ============================================================

        /// <summary>
        /// Child names looked up on the pressure channel by both CanUseTask and the constructor.
        /// </summary>
        private const string StartLinearityCommand = "StartLinearity";
        private const string SlopeProperty = "Slope.Value";

        /// <summary>
        /// Expressed in bar per minute; OnDefineStages converts it to the units of the channel's
        /// Signal property.
        /// </summary>
        private const double PressureSlopeThresholdBarPerMinute = 0.5;

        #endregion


        #region private fields =======================================================

        private readonly ICommand m_StartLinearityCommand;
        private readonly INumericProperty m_SlopeProperty;
        private readonly ISmartXSettingsNode m_Settings;
        private readonly ISymbol m_PressureChannel;

        #endregion


        #region public constructor ===================================================

        public PressureSlopeDelayTask( ISmartXSettingsNode deviceSettings, ISymbol pressureChannel )
        {
            if (deviceSettings == null)
                throw new ArgumentNullException("deviceSettings");
            if (pressureChannel == null)
                throw new ArgumentNullException("pressureChannel");
            
            m_PressureChannel = pressureChannel;
            m_Settings = deviceSettings;

            // The slope child must be a numeric property, or construction fails.
            m_SlopeProperty = pressureChannel.Child(SlopeProperty) as INumericProperty;
            if (m_SlopeProperty == null)
                throw new ArgumentException(Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties.Resources.ChannelRequiresSlopeValueProperty, "pressureChannel");

            m_StartLinearityCommand = pressureChannel.Child(StartLinearityCommand) as ICommand;
            if (m_StartLinearityCommand == null)
                throw new ArgumentException(Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties.Resources.ChannelRequiresStartLinearityProperty, "pressureChannel");
        }

        #endregion


        #region public methods ========================================================

        /// <summary>
        /// Performs the same two lookups as the constructor, so true means the constructor will not
        /// reject the channel for missing children.
        /// </summary>
        public static bool CanUseTask(ISymbol channelSymbol)
        {
            var slopeValue = channelSymbol.Child(SlopeProperty) as INumericProperty;
            var startLinearity = channelSymbol.Child(StartLinearityCommand) as ICommand;

            return slopeValue != null && startLinearity != null;
        }


        /// <summary>
        /// The threshold is converted with the data type of the channel's "Signal" child, so the
        /// channel needs a numeric Signal property as well.
        /// </summary>
        public void OnDefineStages( SmartXDefineStageArgs args )
        {
            //
            // convert bar/min to internal pressure/time units
            //
            var thresholdPressureSlope = TypeHelper.ConvertUnitOfConstant( ((INumericProperty)m_PressureChannel.Child( "Signal" )).DataType, "bar", PressureSlopeThresholdBarPerMinute, true );

            //
            // TSK_PressureAutoZero deletes all stages without actions => create a dummy stage with action to avoid this
            //
            args.RegisterStage( SmartStartupStage.TSK_PressureAutoZero, MethodTime.Zero );

            // When no Suspend task exists, no clause is added and startup is not held back by the
            // slope. The clause reads "<slope path><<threshold>" with one decimal in invariant
            // culture. A converted threshold of 0.5 gives "…<0.5", while 0.04 would be formatted
            // as "0.0".
            var suspend = args.SystemTasks.Find( SystemTaskId.Suspend ) as ICommonWaitTask;
            if (suspend != null && m_SlopeProperty != null)
            {
                var compareClause = string.Format( NumberFormatInfo.InvariantInfo, "{0}<{1:F1}", m_SlopeProperty.Path, thresholdPressureSlope );

                suspend.AddCompareClause( compareClause );
            }
        }


        public void OnCreateSteps( SmartXCreateStepsArgs args )
        {
            // The command step goes into time step 0 of the stage being filled, so it is issued at
            // the stage's start.
            var stepStartLinearity = args.Method.CreateStep( m_StartLinearityCommand );

            args.Stage.TimeSteps[0].SymbolSteps.Add( stepStartLinearity );
        }


        /// <summary>
        /// Read from the settings node each time, not cached.
        /// </summary>
        public bool CanCreateSteps
        {
            get
            {
                return m_Settings.CanCreateSteps;
            }
        }

        #endregion
    }
}
