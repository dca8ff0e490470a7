/*
 * Builds and runs the Chromeleon properties for one GC column, either front or back, from its
 * column configuration. Init creates the geometry and pre/post-column properties, and when
 * NeedToCreateDiagnosticProperties is set it also creates the leak-check and column-evaluation
 * properties, the measured-flow entry and the ContinueColumnEvaluation command. OnNewGcStatus then
 * turns each GC status update into a completion flag and into elapsed and remaining leak-check
 * times. A preflight handler checks each leak-check or evaluation command against this column's
 * status and the main device's state. While the status is WaitMeasuredFlow, a flow typed by the
 * user is held in m_UserDefinedActualFlow and sent by ContinueColumnEvaluation; at any other
 * status GetMethodParameters removes that flow from the method parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CmHelpers;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;
using Mivotor.Chromeleon.Symbols;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using IDevice = Mivotor.Chromeleon.Symbols.IDevice;
using Resources = Trace1300.Driver.Properties.Resources;

namespace Trace1300.Driver.Modules
{
	/// <summary>
	/// One module per column location; m_ColumnType picks the front or back column, and the carrier
	/// name is published as a string property.
	/// </summary>
	internal class Column : TraceModule
	{
		/// <summary>
		/// Stays null when the constructor gets a null cfg; only CreateKFactorPropertry,
		/// CreateCalcualtedPressurePropertry and OnContinueColumnEvaluationCommand test for that.
		/// </summary>
		private readonly ColumnConfig m_ColumnConfig;
		private readonly Trace1300Utils.ColumnType m_ColumnType;
		private readonly string m_CarrierName;

		private IntegerPropertyEx m_ColumnEvalLeakCheckCtrl;
		private IntegerPropertyEx m_ColumnEvalLeakCheckStatus;
		private DoublePropertyEx m_ColumnLeakCheckTimeout;
		/// <summary>
		/// Created only in the diagnostic block of Init and written by OnNewGcStatus, which first
		/// requires the status property from that same block.
		/// </summary>
		private IDoubleProperty m_LeakCheckElapsedTime = null;
		private IDoubleProperty m_LeakCheckRemainingTime = null;
		private IIntProperty m_EvalLeakCheckComplete;

		private DoublePropertyEx m_NominalID;
		private DoublePropertyEx m_Length;
		private DoublePropertyEx m_FilmThickness;
		private StringPropertyEx m_Description;
		private readonly GcMain m_MainDevice;
		/// <summary>
		/// Last flow the user set on MeasuredFlow. It is cleared on every preflight of
		/// LeakCheckCtrl and read when ContinueColumnEvaluation runs.
		/// </summary>
		private double? m_UserDefinedActualFlow;

		/// <summary>
		/// Kept so GetMethodParameters can find this parameter by GroupID, ParamID and Location and
		/// remove it.
		/// </summary>
		private Column_ColumnEvalMeasuredFlow m_MeasuredEvalFlowParam;
		private DoublePropertyEx m_MeasuredEvalFlowProperty;

		/// <summary>
		/// The constructor sets this to true, and Init reads it once to decide whether to build the
		/// diagnostic set; the protected setter lets derived types change it before Init.
		/// </summary>
		protected bool NeedToCreateDiagnosticProperties { get; set; }

		/// <summary>
		/// Cached copy of the status, updated only by ColumnEvalLeakCheckStatusChanged. Until the
		/// first change it holds the enum's default value, unlike LeakCheckStatus, which reads the
		/// live property.
		/// </summary>
		private ColumnEvalLeakCheckStatus EvalLeakCheckStatus { get; set; }

		private ColumnConfig ColumnConfig
		{
			get { return m_ColumnConfig; }
		}

		/// <summary>
		/// The constructor of <see cref="Column"/>
		/// </summary>
		internal Column(ColumnConfig cfg, GcMain gcMain, Trace1300Utils.ColumnType colType, string carrierName)
			: base(cfg, gcMain.GcConfig, PropertyHelpText.HID_ColumnDevice)
		{
			// The base constructor receives cfg even when it is null; only the local field is
			// guarded.
			if (cfg != null)
				m_ColumnConfig = cfg;
			m_ColumnType = colType;
			m_MainDevice = gcMain;
			NeedToCreateDiagnosticProperties = true;
			m_CarrierName = carrierName;
		}

		/// <summary>
		/// Method parameter should only be settable in manual mode
		/// Sample mode or Method command should cause audit event
		/// </summary>
		internal static void OnlySettableInManualMode(IDevice device, IRunContext runContext, IProperty property)
		{
			// Manual runs are not checked at all. In sample or program runs, a program step that
			// assigns this property a value different from the driver's current value raises a
			// warning audit, and the step is not blocked.
			if (!runContext.IsManual)
			{
				var valuePGM = "";
				var valueDriver = "";
				// Array.Exists stops at the first step that returns true, so valuePGM and
				// valueDriver then hold the values of that first differing step.
				if (Array.Exists(ConvertPgmSteps(runContext.ProgramSteps),
						step =>
						{
							var propertyAssignmentStep = step as IPropertyAssignmentStep;
							if (propertyAssignmentStep != null && propertyAssignmentStep.Property == property)
							{
								var doubleValue = propertyAssignmentStep.Value as IDoublePropertyValue;
								if (doubleValue != null)
								{
									// Null values count as 0. The threshold is half of the
									// property's last digit: with Digits = 2 it is 0.005, so 1.004
									// against 1.000 passes silently while 1.006 raises the
									// warning.
									var diff = Math.Abs(doubleValue.Value.GetValueOrDefault() - ((IDoubleProperty) property).Value.GetValueOrDefault());
									valuePGM = doubleValue.Value.GetValueOrDefault().ToString();
									valueDriver = ((IDoubleProperty) property).Value.GetValueOrDefault().ToString();
									return diff >= Math.Pow(10, -((IDoubleProperty) property).DataType.Digits)*0.5;
								}
								else
								{
									// Any step value that is not a double is treated as a string
									// and compared with String.Compare, which is culture-sensitive
									// and case-sensitive.
									var stringValue = propertyAssignmentStep.Value as IStringPropertyValue;
									valuePGM = stringValue.Value;
									valueDriver = ((IStringProperty) property).Value;
									return String.Compare(valuePGM, valueDriver) != 0;
								}
							}
							return false;
						}))
				{
					device.AuditMessage(AuditLevel.Warning,
						String.Format(ErrorMessages.ColumnParametersNotMatching, property.Name, valuePGM, valueDriver));
				}
			}
		}

		/// <summary>
		/// Copies the list into an array so that Array.Exists can scan the program steps.
		/// </summary>
		private static IProgramStep[] ConvertPgmSteps(IList<IProgramStep> steps)
		{
			var result = new IProgramStep[steps.Count];
			for (var i = 0; i < steps.Count; i++)
				result[i] = steps[i];
			return result;
		}

		#region implemenatation of abstract methods

		public override void Init(GcUtils.Modules.IDriverInfo driver, IDevice owner)
		{
			// The base Init runs first because the Create methods below build on Ddk and
			// DDKDevice.
			base.Init(driver, owner);
			CreateColumnDescription();
			CreateNominalIDProperty();
			CreateMeasuredIDProperty();
			CreateFilmThicknessProperty();
			CreateColumnLengthProperty();
			//for pre-post Column
			CreatePreColumnPresentCtrl();
			CreatePostColumnPresentCtrl();
			CreatePreColumnLengthProperty();
			CreatePostColumnLengthProperty();
			CreatePreColumnNominalIDProperty();
			CreatePostColumnNominalIDProperty();

			// Without this block there is no leak-check status property, so OnNewGcStatus does
			// nothing and GetMethodParameters never removes the measured flow.
			if (NeedToCreateDiagnosticProperties)
			{
				CreateLeakCheckPressureSetProperty();
				CreateLeakCheckAllowedPressureDropProperty();
				CreateLeakCheckTimeout();
				CreateLeakCheckTimeProperties();
				CreateColumnEvalLeakCheckCtrl();
				CreateColumnEvalLeakCheckStatus();
				CreateMeasuredFlow();
				CreateContinueColumnEvalCommand();
				CreateKFactorPropertry();
				CreateCalcualtedPressurePropertry();
			}
			// Publishes which column this module is, using the ColumnType enum as the value type,
			// and sets the value once here.
			var columnTypeSymbol = CmHelpers.PropertyHelpers.CreateIntProperty(Ddk, DDKDevice, "ColumnType",
				PropertyHelpText.HID_ColumnLocation, AuditLevel.Diagnostic, typeof (Trace1300Utils.ColumnType), false);
			if (columnTypeSymbol != null)
				columnTypeSymbol.Update(Convert.ToInt32(m_ColumnType));

			m_EvalLeakCheckComplete = CmHelpers.PropertyHelpers.CreateIntProperty(Ddk, DDKDevice,
				"LeakCheckComplete", PropertyHelpText.HID_ColumnLeakCheckComplete, AuditLevel.InstrumentWarning, 0, 1, false); //-1: unknown, 0: no, 1: yes

			// Names the values of the completion flag so that clients show Unknown, NotComplete or
			// Complete instead of bare integers.
			if (m_EvalLeakCheckComplete != null)
			{
				var valueType = m_EvalLeakCheckComplete.ValueType as ITypeInt;
				if (valueType != null)
				{
					valueType.AddNamedValue("Unknown", (int) ColumnEvalLeakCheckCompleteStatus.Unknown);
					valueType.AddNamedValue("NotComplete",
						(int) ColumnEvalLeakCheckCompleteStatus.ColumnEvalOrLeakCheckNotComplete);
					valueType.AddNamedValue("Complete", (int) ColumnEvalLeakCheckCompleteStatus.ColumnEvalOrLeakCheckComplete);
				}
			}

			// Math.Max keeps the string length at least 1, so an empty carrier name still gives a
			// valid property; m_CarrierName must not be null.
			var carrierModule = CmHelpers.PropertyHelpers.CreateStringProperty(Ddk, DDKDevice, "CarrierModule",
				"Carrier name", AuditLevel.InstrumentWarning, Math.Max(m_CarrierName.Length, 1), false);
			carrierModule.Update(m_CarrierName);

			//private/global status 
			DDKDevice.ImmediateNotReady = true;
		}

		public override void OnNewGcStatus(GcStatus update)
		{
			// Statuses WaitMeasuredFlow, ColumnEvalRunning, PreparingForLeakCheck and
			// CheckingForLeaks mark the work as not complete; any other status, including Idle or
			// no value, marks it complete.
			if (m_EvalLeakCheckComplete != null && m_ColumnEvalLeakCheckStatus != null)
			{
				if (m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.WaitMeasuredFlow
				    || m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.ColumnEvalRunning
				    || m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.PreparingForLeakCheck
				    || m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.PreparingForLeakCheck
				    || m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.CheckingForLeaks)
					m_EvalLeakCheckComplete.Update((int) ColumnEvalLeakCheckCompleteStatus.ColumnEvalOrLeakCheckNotComplete);
				else
					m_EvalLeakCheckComplete.Update((int) ColumnEvalLeakCheckCompleteStatus.ColumnEvalOrLeakCheckComplete);


				//check leak check ElapsedTime
				if (m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.PreparingForLeakCheck ||
				    m_ColumnEvalLeakCheckStatus.CmProperty.Value == (int) ColumnEvalLeakCheckStatus.CheckingForLeaks)
				{
					// Any column type other than Front reads the back-column fields. Elapsed time
					// is timeout minus remaining: with a timeout of 10 and 3.5 remaining, elapsed
					// is 6.5.
					if (m_ColumnType == Trace1300Utils.ColumnType.Front)
					{
						m_LeakCheckRemainingTime.Update(update.FrontColumnLeakCheckRemainingTime);
						if (m_ColumnLeakCheckTimeout != null)
							m_LeakCheckElapsedTime.Update(m_ColumnLeakCheckTimeout.CmProperty.Value -
							                              update.FrontColumnLeakCheckRemainingTime);
					}
					else
					{
						m_LeakCheckRemainingTime.Update(update.BackColumnLeakCheckRemainingTime);
						if (m_ColumnLeakCheckTimeout != null)
							m_LeakCheckElapsedTime.Update(m_ColumnLeakCheckTimeout.CmProperty.Value -
							                              update.BackColumnLeakCheckRemainingTime);
					}
				}
			}
		}

		/// <summary>
		/// The base class fills the list first; this override only removes the measured-flow entry
		/// from it.
		/// </summary>
		public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
		{
			var rtn = base.GetMethodParameters(methodParameters, rc);
			//only send measured flow while waiting for measured flow during leak check and column check
			if (EvalLeakCheckStatus != ColumnEvalLeakCheckStatus.WaitMeasuredFlow && m_MeasuredEvalFlowParam != null)
			{
				// Only the first entry that matches is removed.
				var existsParam = methodParameters.Find(elem => elem.GroupID == m_MeasuredEvalFlowParam.GroupID
				                                                && elem.ParamID == m_MeasuredEvalFlowParam.ParamID
				                                                && elem.Location == m_MeasuredEvalFlowParam.Location);
				if (existsParam != null)
					methodParameters.Remove(existsParam);
			}

			return rtn;
		}

		public override void ExecuteRunTimeChecks(IRunContext runContext)
		{
			// Only these four user-entered column parameters are checked for program changes;
			// MeasuredID and the pre/post-column values are not.
			OnlySettableInManualMode(DDKDevice, runContext, m_NominalID.CmProperty);
			OnlySettableInManualMode(DDKDevice, runContext, m_Length.CmProperty);
			OnlySettableInManualMode(DDKDevice, runContext, m_FilmThickness.CmProperty);
			OnlySettableInManualMode(DDKDevice, runContext, m_Description.CmProperty);
		}

		#endregion

		#region Creation of Chromeleon parameters properties

		/// <summary>
		/// Nominal ID is also added to DynamicParameters, which Length and FilmThickness are not.
		/// </summary>
		private void CreateNominalIDProperty()
		{
			Column_NominalID userDefinedParam = new Column_NominalID(m_ColumnType,
				ColumnConfig.IDConfig.UserDefinedUnit);
			m_NominalID = CreateDoubleProperty("NominalID",
					userDefinedParam
					, ColumnConfig.IDConfig.LowerLimit
					, ColumnConfig.IDConfig
					, true, AuditLevel.Diagnostic);

			if (userDefinedParam != null)
				DynamicParameters.Add(userDefinedParam);
		}

		/// <summary>
		/// The property is not kept in a field, so ExecuteRunTimeChecks does not check it.
		/// </summary>
		private void CreateMeasuredIDProperty()
		{
			Column_MeasuredID userDefinedParam = new Column_MeasuredID(m_ColumnType,
				ColumnConfig.IDConfig.UserDefinedUnit);
			CreateDoubleProperty("MeasuredID",
				userDefinedParam
				, ColumnConfig.IDConfig.LowerLimit
				, ColumnConfig.IDConfig
				, true, AuditLevel.Diagnostic);

			if (userDefinedParam != null)
				DynamicParameters.Add(userDefinedParam);
		}

		private void CreateFilmThicknessProperty()
		{
			Column_FilmThickness userDefinedParam = new Column_FilmThickness(m_ColumnType,
				ColumnConfig.FilmThicknessConfig.UserDefinedUnit);

			m_FilmThickness = CreateDoubleProperty("FilmThickness",
				userDefinedParam
				, ColumnConfig.FilmThicknessConfig.LowerLimit
				, ColumnConfig.FilmThicknessConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreateColumnLengthProperty()
		{
			Column_Length userDefinedParam = new Column_Length(m_ColumnType, ColumnConfig.LengthConfig.UserDefinedUnit);
			m_Length = CreateDoubleProperty("Length"
				, userDefinedParam
				, ColumnConfig.LengthConfig.LowerLimit
				, ColumnConfig.LengthConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreatePreColumnPresentCtrl()
		{
			Column_PreColumnPresent preColumnPresentMethodCtrl = new Column_PreColumnPresent(m_ColumnType);
			CreateCtrlProperty("PreColPresent", preColumnPresentMethodCtrl, preColumnPresentMethodCtrl);
		}

		private void CreatePostColumnPresentCtrl()
		{
			Column_PostColumnPresent postColumnPresentMethodCtrl = new Column_PostColumnPresent(m_ColumnType);
			CreateCtrlProperty("PostColPresent", postColumnPresentMethodCtrl, postColumnPresentMethodCtrl);
		}

		/// <summary>
		/// The pre- and post-column lengths reuse the main column's LengthConfig limits and units;
		/// the pre/post IDs below reuse IDConfig in the same way.
		/// </summary>
		private void CreatePreColumnLengthProperty()
		{
			Column_PreColumnLength userDefinedParam = new Column_PreColumnLength(m_ColumnType,
				ColumnConfig.LengthConfig.UserDefinedUnit);
			CreateDoubleProperty("PreColLength"
				, userDefinedParam
				, ColumnConfig.LengthConfig.LowerLimit
				, ColumnConfig.LengthConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreatePostColumnLengthProperty()
		{
			Column_PostColumnLength userDefinedParam = new Column_PostColumnLength(m_ColumnType,
				ColumnConfig.LengthConfig.UserDefinedUnit);
			CreateDoubleProperty("PostColLength"
				, userDefinedParam
				, ColumnConfig.LengthConfig.LowerLimit
				, ColumnConfig.LengthConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreatePreColumnNominalIDProperty()
		{
			Column_PreColumnNominalID userDefinedParam = new Column_PreColumnNominalID(m_ColumnType,
				ColumnConfig.IDConfig.UserDefinedUnit);
			CreateDoubleProperty("PreColNominalID"
				, userDefinedParam
				, ColumnConfig.IDConfig.LowerLimit
				, ColumnConfig.IDConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreatePostColumnNominalIDProperty()
		{
			Column_PostColumnNominalID userDefinedParam = new Column_PostColumnNominalID(m_ColumnType,
				ColumnConfig.IDConfig.UserDefinedUnit);
			CreateDoubleProperty("PostColNominalID"
				, userDefinedParam
				, ColumnConfig.IDConfig.LowerLimit
				, ColumnConfig.IDConfig
				, true, AuditLevel.Diagnostic);
		}

		#region Leak Check Diagnostic Properties

		/// <summary>
		/// The pressure set-point and the allowed pressure drop both take their units and limits
		/// from PressureConfig.
		/// </summary>
		private void CreateLeakCheckPressureSetProperty()
		{
			Column_LeakCheckPressureSet userDefinedParam = new Column_LeakCheckPressureSet(m_ColumnType,
				ColumnConfig.PressureConfig.UserDefinedUnit);
			CreateDoubleProperty("LeakCheckPressureSet"
				, userDefinedParam
				, ColumnConfig.PressureConfig.LowerLimit
				, ColumnConfig.PressureConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreateLeakCheckAllowedPressureDropProperty()
		{
			Column_LeakCheckAllowedPressureDrop userDefinedParam = new Column_LeakCheckAllowedPressureDrop(
				m_ColumnType,
				ColumnConfig.PressureConfig.UserDefinedUnit);
			CreateDoubleProperty("AllowedPressureDrop"
				, userDefinedParam
				, ColumnConfig.PressureConfig.LowerLimit
				, ColumnConfig.PressureConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreateLeakCheckTimeout()
		{
			Column_LeakCheckTimeout userDefinedParam = new Column_LeakCheckTimeout(m_ColumnType,
				ColumnConfig.TimeConfig.UserDefinedUnit);
			// Kept in a field because OnNewGcStatus derives the elapsed time from this timeout.
			m_ColumnLeakCheckTimeout = CreateDoubleProperty("LeakCheckTimeout"
				, userDefinedParam
				, ColumnConfig.TimeConfig.LowerLimit
				, ColumnConfig.TimeConfig
				, true, AuditLevel.Diagnostic);
		}

		private void CreateLeakCheckTimeProperties()
		{
			// These time properties are built directly through PropertyHelpers rather than as
			// method parameters, use TimeConfig's limits, digits and unit, and start at 0.
			m_LeakCheckElapsedTime = CmHelpers.PropertyHelpers.CreateDoubleProperty(Ddk, DDKDevice, "LeakCheckElapsedTime",
				PropertyHelpText.HID_LeakCheckElapsedTime, AuditLevel.Diagnostic, ColumnConfig.TimeConfig.LowerLimit,
				ColumnConfig.TimeConfig.UpperLimit, ColumnConfig.TimeConfig.Digits,
				UnitConversionEx.PhysUnitLatin(ColumnConfig.TimeConfig.UserDefinedUnit), false);
			m_LeakCheckElapsedTime.Update(0.0);

			m_LeakCheckRemainingTime = CmHelpers.PropertyHelpers.CreateDoubleProperty(Ddk, DDKDevice,
				"LeakCheckRemainingTime",
				PropertyHelpText.HID_LeakCheckRemainingTime, AuditLevel.Diagnostic, ColumnConfig.TimeConfig.LowerLimit,
				ColumnConfig.TimeConfig.UpperLimit, ColumnConfig.TimeConfig.Digits,
				UnitConversionEx.PhysUnitLatin(ColumnConfig.TimeConfig.UserDefinedUnit), false);
			m_LeakCheckRemainingTime.Update(0.0);
		}

		private void CreateColumnEvalLeakCheckCtrl()
		{
			Column_ColumnEvalLeakCheckCtrl leakCheckCtrlMethodParam = new Column_ColumnEvalLeakCheckCtrl(m_ColumnType);
			// Defaults to StopColumnEval, and every attempt to set it first passes through
			// OnPreflightColumnEvalLeakCheckCtrl.
			m_ColumnEvalLeakCheckCtrl = CreateEnumProperty("LeakCheckCtrl", leakCheckCtrlMethodParam,
				Column_ColumnEvalLeakCheckCtrl.Command.StopColumnEval, true, AuditLevel.Diagnostic);
			m_ColumnEvalLeakCheckCtrl.CmProperty.OnPreflightSetProperty += OnPreflightColumnEvalLeakCheckCtrl;
		}

		private void CreateCalcualtedPressurePropertry()
		{
			if (ColumnConfig == null) return;

			Column_CalculatedEvalPressure userDefinedParam = new Column_CalculatedEvalPressure(m_ColumnType,
				ColumnConfig.PressureConfig.UserDefinedUnit);

			CreateDoubleProperty("CalculatedPressure",
				userDefinedParam,
				0,
				ColumnConfig.PressureConfig, false, AuditLevel.Diagnostic);

			if (userDefinedParam != null)
				DynamicParameters.Add(userDefinedParam);
		}

		private void CreateKFactorPropertry()
		{
			if (ColumnConfig == null)
				return;

			// The inlet type at the column's location selects the k-value parameter class. For any
			// inlet other than SSL or PTV the parameter stays null, and it is then not added to
			// DynamicParameters.
			InletType inletType = m_MainDevice.GetInletType(ColumnConfig.Location);
			KValueParam userDefinedKFactorParam = null;
			switch (inletType)
			{
				case InletType.SSL:
					userDefinedKFactorParam = new SSL_KValue(ColumnConfig.Location);
					break;
				case InletType.PTV:
					userDefinedKFactorParam = new PTV_KValue(ColumnConfig.Location);
					break;
			}
			// One fixed configuration, with no unit, 4 digits and a range of 0 to 200, is shared
			// by KFactor and CalculatedKFactor.
			PropertyConfig propertyConfig = new PropertyConfig();
			propertyConfig.DeviceUnit = PhysUnitEnum.Unknown;
			propertyConfig.Digits = 4;
			propertyConfig.HasLowerLimitProperty = true;
			propertyConfig.HasUpperLimitProperty = true;
			propertyConfig.LowerLimit = 0;
			propertyConfig.UpperLimit = 200;


			CreateDoubleProperty("KFactor",
				userDefinedKFactorParam,
				0,
				propertyConfig, true, AuditLevel.InstrumentError);

			if (userDefinedKFactorParam != null)
				DynamicParameters.Add(userDefinedKFactorParam);

			// The variable is reused for the calculated k-factor, which is always created whatever
			// the inlet type.
			userDefinedKFactorParam = new Column_CalculatedKFactor(m_ColumnType);

			CreateDoubleProperty("CalculatedKFactor",
				userDefinedKFactorParam,
				0,
				propertyConfig, false, AuditLevel.Diagnostic);

			if (userDefinedKFactorParam != null)
				DynamicParameters.Add(userDefinedKFactorParam);
		}

		/// <summary>
		/// Used to check if a column test/LeakCheck or any other action is running or allowed at the moment
		/// </summary>
		public bool IsColumnEvalLeakCheckActionAllowed(Column_ColumnEvalLeakCheckCtrl.Command evalLeakCheckCmd)
		{
			//start
			bool allowStart = true;

			//stop
			if (evalLeakCheckCmd == Column_ColumnEvalLeakCheckCtrl.Command.StopColumnEval)
			{
				// Only StopColumnEval is checked here; every other command returns true.
				bool gcRunningEvalOrLeakCheck = ((m_MainDevice.GCStateMachine.CurrentState == GCState.LeakCheckPressureOn)
				          || (m_MainDevice.GCStateMachine.CurrentState == GCState.LeakCheckWaiting)
				          || (m_MainDevice.GCStateMachine.CurrentState == GCState.ColumnEvalRunning));

				bool columnRunningEvalOrLeakCheck = ((LeakCheckStatus == ColumnEvalLeakCheckStatus.ColumnEvalRunning)
				          || (LeakCheckStatus == ColumnEvalLeakCheckStatus.PreparingForLeakCheck)
				          || (LeakCheckStatus == ColumnEvalLeakCheckStatus.CheckingForLeaks)
				          || (LeakCheckStatus == ColumnEvalLeakCheckStatus.WaitMeasuredFlow));

				// Stop is allowed only while the GC is in a leak-check or evaluation state, and
				// either all columns are idle or this column is busy. For example, GC state
				// ColumnEvalRunning with this column at WaitMeasuredFlow gives true, while any
				// other GC state gives false.
				allowStart = gcRunningEvalOrLeakCheck && (m_MainDevice.AllColumnsLeakCheckStatusIsIdle() || columnRunningEvalOrLeakCheck);
			}

			return allowStart;
		}

		private void OnPreflightColumnEvalLeakCheckCtrl(SetPropertyEventArgs args)
		{
			// Clearing the flow on every preflight means a flow entered before a new control
			// command must be entered again.
			m_UserDefinedActualFlow = null;
			if (!args.RunContext.IsSample) //manual or method trigger not sample trigger
			{
				if (m_MainDevice.Driver.IsDemoModeActive == true)
				{
					Ddk.AuditMessage(AuditLevel.Information, PropertyHelpText.HID_ColumnEvalInDemoMode);
				}


				var setIntValue = args as SetIntPropertyEventArgs;
				if (setIntValue != null)
				{
					{
						//valid value
						if (((int?) setIntValue.NewValue) != null)
						{
							Column_ColumnEvalLeakCheckCtrl.Command newCmd =
								(Column_ColumnEvalLeakCheckCtrl.Command) setIntValue.NewValue;

							// These checks run only during pre-execution or ready checks, and both
							// the main device's check across all columns and this column's own
							// check must pass.
							if ((args.RunContext.IsPreExecCheck || args.RunContext.IsReadyCheck) &&
							    (!m_MainDevice.CheckAllColumnsIsColumnEvalLeakCheckActionAllowed(newCmd) ||
							     !IsColumnEvalLeakCheckActionAllowed(newCmd)))
							{
								// A refused start gives the "already running or GC not in standby"
								// message, a refused stop gives "cannot stop", and any other
								// command returns without a message.
								if ((newCmd == Column_ColumnEvalLeakCheckCtrl.Command.StartLeakCheck) ||
								    (newCmd == Column_ColumnEvalLeakCheckCtrl.Command.StartColumnEval))
								{
									DDKDevice.AuditMessage(AuditLevel.Information,
										ErrorMessages.ColumnEvalOrLeakCheckAlreadyRunningOrWaitingOrGCNotInStandby);
									return;
								}
								else if (newCmd != Column_ColumnEvalLeakCheckCtrl.Command.StopColumnEval)
									return;

								DDKDevice.AuditMessage(AuditLevel.Information, ErrorMessages.CannotStopLeakCheckOrColumnEval);
								return;
							}
						}
					}
				}
			}
			else
			{
				// Sample runs get an information audit that leak check and column evaluation are
				// allowed only manually.
				DDKDevice.AuditMessage(AuditLevel.Information,
					ErrorMessages.LeakCheckOrColumnEvalOnlyAllowedManually);
			}
		}

		private void CreateColumnEvalLeakCheckStatus()
		{
			Column_ColumnEvalLeakCheckStatus leakCheckStatusMethodParam = new Column_ColumnEvalLeakCheckStatus(m_ColumnType);
			// Read-only status that starts at Idle; its PropertyChanged event keeps the cached
			// EvalLeakCheckStatus in step with it.
			m_ColumnEvalLeakCheckStatus = CreateEnumProperty("LeakCheckStatus", leakCheckStatusMethodParam,
				ColumnEvalLeakCheckStatus.Idle, false, AuditLevel.Diagnostic);
			m_ColumnEvalLeakCheckStatus.PropertyChanged += ColumnEvalLeakCheckStatusChanged;
		}

		/// <summary>
		/// second step of statemachine
		/// </summary>
		private void ColumnEvalLeakCheckStatusChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Acts only on a real change: it updates the cache, logs the new value and resets the
			// displayed measured-flow entry.
			if ((int) EvalLeakCheckStatus != m_ColumnEvalLeakCheckStatus.CmProperty.Value)
			{
				var oldState = EvalLeakCheckStatus;
				EvalLeakCheckStatus = (ColumnEvalLeakCheckStatus) m_ColumnEvalLeakCheckStatus.CmProperty.Value;
				m_ColumnEvalLeakCheckStatus.CmProperty.LogValue();
				var ending = EvalLeakCheckStatus;
				if (ending != ColumnEvalLeakCheckStatus.WaitMeasuredFlow || ending == ColumnEvalLeakCheckStatus.ColumnEvalRunning
				    || m_MeasuredEvalFlowProperty != null && m_MeasuredEvalFlowProperty.CmProperty != null)
				{
					m_MeasuredEvalFlowProperty.CmProperty.Update(null); //reset the user inputs 
				}
			}
		}

		public ColumnEvalLeakCheckStatus LeakCheckStatus
		{
			get
			{
				// Returns Idle when the status property was never created or holds no value.
				var rtn = ColumnEvalLeakCheckStatus.Idle;
				if (m_ColumnEvalLeakCheckStatus != null)
				{
					if (m_ColumnEvalLeakCheckStatus.CmProperty.Value.HasValue)
					{
						rtn = (ColumnEvalLeakCheckStatus) m_ColumnEvalLeakCheckStatus.CmProperty.Value;
					}
				}
				return rtn;
			}
		}

		#endregion

		private void CreateMeasuredFlow()
		{
			m_MeasuredEvalFlowParam = new Column_ColumnEvalMeasuredFlow(m_ColumnType,
				ColumnConfig.FlowConfig.UserDefinedUnit);
			// The parameter object is kept so the measured flow can be removed from the method
			// parameters outside WaitMeasuredFlow.
			m_MeasuredEvalFlowProperty = CreateDoubleProperty("MeasuredFlow"
				, m_MeasuredEvalFlowParam
				, ColumnConfig.FlowConfig.LowerLimit
				, ColumnConfig.FlowConfig
				, true, AuditLevel.Diagnostic);
			// Create the property even if it is not on PGM or not calculated on UI
			// Only store the user's change in the user defined value, as the method value is managed by GC driver accordingly waiting or not
			if (m_MeasuredEvalFlowProperty != null && m_MeasuredEvalFlowProperty.CmProperty != null)
			{
				// OnSetProperty stores the user's value in m_UserDefinedActualFlow, which
				// ContinueColumnEvaluation later sends.
				m_MeasuredEvalFlowProperty.CmProperty.OnSetProperty += OnSetMeasuredFlowProperty;
			}
		}

		/// <summary>
		/// Create column description property
		/// </summary>
		private void CreateColumnDescription()
		{
			Column_Description userDefinedParam = new Column_Description(m_ColumnType);
			// A free-text description of up to 64 characters that starts empty;
			// ExecuteRunTimeChecks also checks it against program changes.
			m_Description = CreateStringProperty("Description"
				, userDefinedParam
				, ""
				, 64
				, true, AuditLevel.Diagnostic, false);
		}

		#endregion

		#region Creation of special commands

		private void CreateContinueColumnEvalCommand()
		{
			if (DDKDevice != null)
			{
				// The command is registered through a ManualExecutionController in
				// ConstraintControllers, with preflight and execution handlers attached.
				var cmdContinueColumnEval = DDKDevice.CreateCommand("ContinueColumnEvaluation",
					PropertyHelpText.HID_ContinueColumnEvaluation);
				if (cmdContinueColumnEval != null)
				{
					cmdContinueColumnEval.AuditLevel = AuditLevel.Diagnostic;
					cmdContinueColumnEval.OnPreflightCommand += OnPreflightContinueColumnEvaluationCommand;
					cmdContinueColumnEval.OnCommand += OnContinueColumnEvaluationCommand;
					ConstraintControllers.Add(new ManualExecutionController(DDKDevice, new ISymbol[] {cmdContinueColumnEval}));
				}
			}
		}


		#endregion

		/// <summary>
		/// Executon of command ContinueColumnEvaluation to provide measured flow
		/// </summary>
		private void OnContinueColumnEvaluationCommand(CommandEventArgs args)
		{
			// Does nothing without a stored flow or flow configuration. It sends a single
			// parameter carrying the flow value; on success it audits the value and clears the
			// displayed entry, but m_UserDefinedActualFlow keeps its value until the next
			// LeakCheckCtrl preflight.
			if (m_UserDefinedActualFlow.HasValue && ColumnConfig != null && ColumnConfig.FlowConfig != null)
			{
				Column_ColumnEvalMeasuredFlow userDefinedParam = new Column_ColumnEvalMeasuredFlow(m_ColumnType,
					ColumnConfig.FlowConfig.UserDefinedUnit, m_UserDefinedActualFlow.Value);

				if (Driver.SendParameters(new List<IParam> {userDefinedParam}))
				{
					DDKDevice.AuditMessage(AuditLevel.Diagnostic,
						String.Format(CultureInfo.CurrentCulture, Resources.AuditMessage_UpdatedActualColumnFlow,
							m_UserDefinedActualFlow.Value));
					if (m_MeasuredEvalFlowProperty != null && m_MeasuredEvalFlowProperty.CmProperty != null)
					{
						m_MeasuredEvalFlowProperty.CmProperty.Update(null); //reset the user inputs 
					}
				}
				else
				{
					// When sending fails, the user gets an information audit and both the stored
					// flow and the displayed entry stay unchanged.
					DDKDevice.AuditMessage(AuditLevel.Information, ErrorMessages.FailedToSendUpdatedColumnFlow);
				}
			}
		}

		/// <summary>
		/// Checks for ContinueColumnEvaluation manual command in DD. Applies always for all column backend
		/// </summary>
		private void OnPreflightContinueColumnEvaluationCommand(CommandEventArgs args)
		{
			// Uses the cached status. Outside WaitMeasuredFlow the command is reported as not
			// allowed; without a stored flow it is reported as ineffective, since the command
			// handler would then do nothing.
			if (EvalLeakCheckStatus != ColumnEvalLeakCheckStatus.WaitMeasuredFlow)
			{
				DDKDevice.AuditMessage(AuditLevel.Information, ErrorMessages.ContinueColumnEvalNotAllowed);
				return;
			}
			if (!m_UserDefinedActualFlow.HasValue)
			{
				DDKDevice.AuditMessage(AuditLevel.Information, ErrorMessages.ContinueColumnEvalWillNotWork);
			}
		}

		/// <summary>
		/// Receives the new flow measured by user
		/// OnSetProperty is used to hold the value on the main GUI Ddevice even if Method  invalid
		/// </summary>
		private void OnSetMeasuredFlowProperty(SetPropertyEventArgs args)
		{
			// Only double set events are used; a null NewValue clears the stored flow.
			var setDoubleValue = args as SetDoublePropertyEventArgs;
			if (setDoubleValue != null)
			{
				m_UserDefinedActualFlow = setDoubleValue.NewValue;

				// Update the user defined value as well as method value as this only allows the user to change value
				// before starting column eval or during Wait for measured flow as this is the only phase where the Method
				// value is waiting for it.
				if (m_MeasuredEvalFlowProperty != null && m_MeasuredEvalFlowProperty.CmProperty != null)
				{
					// Writing the value back right away keeps the displayed entry equal to the
					// stored flow, even when the method is invalid.
					m_MeasuredEvalFlowProperty.CmProperty.Update(m_UserDefinedActualFlow);
				}
			}
		}
	}
}
