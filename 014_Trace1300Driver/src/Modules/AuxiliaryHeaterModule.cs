/*
 * Represents one auxiliary heater, which sits either on the aux control module or in the valve
 * oven; the constructor flag and the config's Index together pick which instrument parameters,
 * status fields and cool-down flags it uses. Init builds the heater's on/off control property and
 * then its temperature struct property, which is linked to that control. It also publishes
 * HeaterIndex and BelongsTo as internal properties and registers constraint controllers over the
 * control and set point pair. If the module is shared, the same pair is checked again when
 * programs are compared.
 */
using System;
using System.Collections.Generic;

using GcUtils.Modules;
using Mivotor.Chromeleon.Symbols;
using CmHelpers.ConstraintController;
using Trace1300Utils;
using GcUtils.ConfigurationHelper;

using CmHelpers;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.Modules
{
    internal class AuxiliaryHeaterModule : TraceModule
    {
        /// <summary>
        /// Module numbers passed to every parameter constructor below; they carry the same values
        /// as the AuxHeaterParent enum, so the parameters and the BelongsTo property agree on which
        /// parent is meant.
        /// </summary>
        private const int AuxControlModule = 0;
        private const int ValveOvenModule = 1;

        private readonly Trace1300AuxTemperatureConfig m_Config;

        private readonly bool m_ParentIsValveOven;
        /// <summary>
        /// Stays null unless both the control and the temperature struct were created in Init;
        /// OnComparePrograms checks for null before using it.
        /// </summary>
        private List<ISymbol> m_SharedProperties;
        private bool m_IsModuleShared;

        private StructEx m_TemperatureStruct;
        private IntegerPropertyEx m_TempCtrl;

        /// <summary>
        /// Defines the value range of the BelongsTo property; its members are converted to int
        /// before being written.
        /// </summary>
        private enum AuxHeaterParent { AuxControlModule = 0, ValveOven = 1 };

        internal AuxiliaryHeaterModule(Trace1300AuxTemperatureConfig config, Trace1300Config gcCfg, bool belongsToValveOven)
            : base(config, gcCfg, PropertyHelpText.HID_AuxHeater)
        {
            m_Config = config;
            m_ParentIsValveOven = belongsToValveOven;
        }

        public override bool SupportsCoolDown
        {
            get
            {
                return true;
            }
        }
        protected override void PreflightExecutionOfCoolDownCmd(CommandEventArgs args)
        {
            base.PreflightExecutionOfCoolDownCmd(args);
            // Only a manual cool-down, while GcMain exists and reports that cool-down cannot run
            // now, produces the warning audit message.
            if (Driver.GcMain != null && args.RunContext.IsManual && !Driver.GcMain.CanExecuteCoolDown())
            {
                DDKDevice.AuditMessage(AuditLevel.Warning, ErrorMessages.NoActionWhileRunning);
            }
        }

        internal override void FillCoolDownList(MaintenanceCoolDownList list)
        {
            if (m_Config == null) return;
            if (m_ParentIsValveOven)
            {
                // The early return keeps a valve oven heater from also setting an aux control
                // transfer line flag.
                if (m_Config.Index == 0)
                {
                    list.CoolValveOvenXLineA = true;
                }
                else if (m_Config.Index == 1)
                {
                    list.CoolValveOvenXLineB = true;
                }
                
                return;
            }
            
            if (m_Config.Index == 0)
            {
                list.CoolAuxControlXferLine1 = true;
            }
            else if (m_Config.Index == 1)
            {
                list.CoolAuxControlXferLine2 = true;
            }
        }

        public override void OnNewGcStatus(GcStatus update)
        {
            // A default WaitCondition is reported when the update is null or invalid, or when
            // Index is neither 0 nor 1, so the not-ready cause is still refreshed on every status.
            WaitCondition waitCondition = new WaitCondition();
            if (update != null && update.IsGcStateValid)
            {
                if (!m_ParentIsValveOven)
                {
                    if (m_Config.Index == 0)
                        waitCondition = update.TransferLine1NotReadyCause;
                    if (m_Config.Index == 1)
                        waitCondition = update.TransferLine2NotReadyCause;
                }
                else
                {
                    if (m_Config.Index == 0)
                        waitCondition = update.ValveOvenHeater1NotReadyCause;
                    if (m_Config.Index == 1)
                        waitCondition = update.ValveOvenHeater2NotReadyCause;
                }
            }

            UpdateNotReadyCause(waitCondition);
        }

        public override bool OnComparePrograms(CompareProgramEventHandlerArgs args)
        {
            bool result = base.OnComparePrograms(args);
            // The shared comparison only runs when the base comparison passed, and it covers just
            // the control and set point properties collected in Init.
            if (result && m_IsModuleShared && m_SharedProperties != null)
            {
                result = PreflightHelper.CompareSharable(m_SharedProperties, args);
            }
            return result;
        }

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            base.Init(driver, owner);

            // Read here so OnComparePrograms knows whether the extra shared-property comparison
            // applies.
            m_IsModuleShared = SymbolFactory.IsModuleShared(m_Config);

            // The control must exist first: CreateTemperatureProperty links the struct's set
            // property to m_TempCtrl's method parameter, and reversing the order would leave that
            // link unset.
            CreateTempCtrlProperty();
            CreateTemperatureProperty();

            CreateIndexProperty();
            CreateBelongsToValveOvenProperty();
            CreateNotReadyCauseProperty();

            List<IProperty> propertyStepsControllerList = new List<IProperty>();

            // When the heater type is None, no temperature parameters are built and
            // m_TemperatureStruct stays null, so no set point controller or shared list is
            // created.
            if (m_TemperatureStruct != null && m_TempCtrl != null)
            {
                // Ties the on/off control to the temperature set point; manual execution is not
                // made to fail, and audits are written at Normal level.
                ControllerSetPointConstraintController controllerSetPointConstraintController =
                    new ControllerSetPointConstraintController(m_TempCtrl.CmProperty,
                                                               m_TemperatureStruct.CmDefaultSetProperty)
                        {FailOnManualExecution = false, AuditLevel = AuditLevel.Normal};
                

                ConstraintControllers.Add(controllerSetPointConstraintController);

                propertyStepsControllerList.Add(m_TempCtrl.CmProperty);
                propertyStepsControllerList.Add(m_TemperatureStruct.CmDefaultSetProperty);

                m_SharedProperties = new List<ISymbol>
                {
                    m_TempCtrl.CmProperty,
                    m_TemperatureStruct.CmDefaultSetProperty
                };
            }

            // Registered even when the list is empty, which happens when the heater has no
            // temperature struct.
            PropertyStepsReadyForDownloadController propertyStepsReadyForDownloadController =
                    new PropertyStepsReadyForDownloadController(propertyStepsControllerList.ToArray()) { AllowSingleFormulaAssignment = true };
            ConstraintControllers.Add(propertyStepsReadyForDownloadController);
        }

        private void CreateTemperatureProperty()
        {
            TemperatureParam readParamNominal = null;
            TemperatureParam writeParamNominal = null;
            TemperatureParam readParamValue = null;

            // Both branches create the same three parameter types and differ only in the module
            // number; with AuxHeaterType None all three stay null and no struct is made.
            if (!m_ParentIsValveOven
                && m_Config.AuxHeaterType != AuxHeater.None)
            {
                readParamValue = new AuxTemperature_TemperatureAct(AuxControlModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
                readParamNominal = new AuxTemperature_TemperatureSet(AuxControlModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
                writeParamNominal = new AuxTempMethod_TemperatureSet(AuxControlModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
            }
            else if (m_ParentIsValveOven
                     && m_Config.AuxHeaterType != AuxHeater.None)
            {
                readParamValue = new AuxTemperature_TemperatureAct(ValveOvenModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
                readParamNominal = new AuxTemperature_TemperatureSet(ValveOvenModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
                writeParamNominal = new AuxTempMethod_TemperatureSet(ValveOvenModule, m_Config.Index, m_Config.TemperatureConfig.UserDefinedUnit);
            }

            if (readParamNominal != null && writeParamNominal != null && readParamValue != null)
            {
                m_TemperatureStruct = CreateStructProperty("Temperature", readParamNominal, writeParamNominal,
                    readParamValue, m_Config.TemperatureConfig);

                if (m_TemperatureStruct != null && m_TempCtrl != null)
                {
                    // The as-cast assigns null if the control's method parameter is not an
                    // OnOffParam.
                    m_TemperatureStruct.ExtendedSetProperty.MethodControllerParameter = m_TempCtrl.MethodParameter as OnOffParam;
                }
            }
        }

        private void CreateTempCtrlProperty()
        {
            NumericParam<int> readParam = null;
            NumericParam<int> writeParam = null;

            if (!m_ParentIsValveOven
                && m_Config.AuxHeaterType != AuxHeater.None)
            {
                readParam = new AuxTemperature_TemperatureOn(AuxControlModule, m_Config.Index);
                writeParam = new AuxTempMethod_TemperatureOn(AuxControlModule, m_Config.Index);
            }
            else if (m_ParentIsValveOven
                     && m_Config.AuxHeaterType != AuxHeater.None)
            {
                readParam = new AuxTemperature_TemperatureOn(ValveOvenModule, m_Config.Index);
                writeParam = new AuxTempMethod_TemperatureOn(ValveOvenModule, m_Config.Index);
            }
            // Called even when the heater type is None, so readParam and writeParam may both be
            // null here.
            m_TempCtrl = CreateCtrlProperty("TempCtrl", readParam, writeParam);
        }

        private void CreateIndexProperty()
        {
            IIntProperty property = PropertyHelpers.CreateIntProperty(Driver.DDK, DDKDevice, "HeaterIndex", string.Empty,
                                                        AuditLevel.InternalEvent, 0, 10, false);
            if (property != null)
            {
                // Exposes the config's Index as an internal, read-only value; nothing is written
                // if the property could not be created.
                property.Update(m_Config.Index);
            }
        }
        private void CreateBelongsToValveOvenProperty()
        {
            IIntProperty property = PropertyHelpers.CreateIntProperty(Driver.DDK, DDKDevice, "BelongsTo", string.Empty,
                                                        AuditLevel.InternalEvent, typeof(AuxHeaterParent), false);
            if (property != null)
            {
                // Writes 1 for a valve oven heater and 0 for an aux control heater.
                property.Update(m_ParentIsValveOven
                                    ? Convert.ToInt32(AuxHeaterParent.ValveOven)
                                    : Convert.ToInt32(AuxHeaterParent.AuxControlModule));
            }
        }
    }
}
