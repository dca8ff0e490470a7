using System;
using System.Collections.Generic;
using System.Text;
using Mivotor.Chromeleon.Symbols;
using Res = GalleVan.LC200Series.PELC200Pump.Properties.Resources;
using System.Globalization;
using System.Threading;
using CmHelpers;

namespace GalleVan.LC200Series.PELC200Pump
{
	/// <summary>
	/// Represents a GalleVan Pelcon200 HPLC pump.
	/// </summary>
	internal class PELC200PumpDevice
	{

        #region public methods

        /// <summary>
        /// Create a new pump device for the given driver and pump specification.
        /// </summary>
        /// <param name="driver">Driver of this device.</param>
        /// <param name="specification">Specification of the pump.</param>
        /// <param name="pumpType">Type of the pump (isocratic or gradient).</param>
        /// <param name="isMicroPump">True if the flow is given with three decimals.</param>
        public PELC200PumpDevice(PELC200PumpDriver driver, PELC200PumpSpecification specification, PumpType pumpType, bool isMicroPump)
        {
            m_MyDriver = driver;
            m_DemoMode = m_MyDriver.m_DemoMode;
            // The pump holds at most 20 gradient steps; IssueAddStepError reports this number.
            m_MaxGradientSteps = 20;
            m_PumpSpecification = specification;
            m_NumberOfEluents = m_PumpSpecification.NumberOfSolvents;
            m_PumpType = pumpType;
            // F3 sends 0.05 as "0.050", F2 as "0.05"; 1.2345 becomes "1.235" or "1.23".
            m_FormatFlow = isMicroPump ? "F3" : "F2";
            m_Wh = new CriticalSection(true, EventResetMode.AutoReset);
            m_UnitConverter = new UnitConversion();
        }

        /// <summary>
        /// Tell device to create new instances of its properties and objects.
        /// </summary>
        /// <param name="cmDDK">Pointer to DDK object.</param>
        /// <param name="name">Device name.</param>
        /// <returns>The created device.</returns>
        internal IDevice Create(Mivotor.Chromeleon.DDK.IDDK cmDDK, string name)
        {
            // add new device to chromeleon
            m_MyDevice = cmDDK.CreateDevice(name, Res.HID_PumpDevice);

            ITypeString typeString = cmDDK.CreateString(20);

            // create standard properties
            m_ModelNoProperty = m_MyDevice.CreateStandardProperty(
            StandardPropertyID.ModelNo, typeString);
            m_ModelNoProperty.Update("LC 200 Pump");
            m_ModelNoProperty.AuditLevel = AuditLevel.Protect;

            typeString = cmDDK.CreateString(30);
            m_FirmwareVersionProperty = m_MyDevice.CreateStandardProperty(
              StandardPropertyID.FirmwareVersion, typeString);
            m_FirmwareVersionProperty.Update("-");
            m_FirmwareVersionProperty.AuditLevel = AuditLevel.Protect;

            ITypeInt readyTypeString = cmDDK.CreateInt(0, 1);
            readyTypeString.AddNamedValue("NotReady", 0);
            readyTypeString.AddNamedValue("Ready", 1);

            m_ReadyProperty = m_MyDevice.CreateStandardProperty(StandardPropertyID.Ready, readyTypeString);
            m_ReadyProperty.Update(0);
            m_ReadyProperty.AuditLevel = AuditLevel.Protect;

            // create boolean property for int pump type
            m_IsoPumpProperty = m_MyDevice.CreateBooleanProperty("IsIsoPump", String.Empty, "no", "yes");
            m_IsoPumpProperty.Update(m_PumpType == PumpType.Isocratic ? 1 : 0); // indicates that this pump is an isocratic pump (read only)
            m_IsoPumpProperty.AuditLevel = AuditLevel.Debug;

            m_Eluents = new double[m_NumberOfEluents];

            // The defaults start at A = 100 % and all other eluents at 0, so the sum is 100.
            m_Eluents[0] = 100;  // defaults 

            // initialize flow property
            ITypeDouble typeDouble = cmDDK.CreateDouble(
                m_PumpSpecification.LowerFlowLimit,
                m_PumpSpecification.UpperFlowLimit,
                m_PumpSpecification.FlowPrecision);
            typeDouble.Unit = m_PumpSpecification.FlowUnit;

            // create flowhandler
            m_FlowHandler = m_MyDevice.CreateFlowHandler(typeDouble, m_NumberOfEluents, 1);
            m_FlowHandler.FlowNominalProperty.OnSetProperty += OnSetFlow;
            m_FlowHandler.FlowNominalProperty.HelpText = Res.HID_FlowNominal;


            m_FlowHandler.FlowNominalProperty.Update(0);

            for (int i = 0; i < m_NumberOfEluents; i++)
            {
                try
                {
                    // A specification with fewer solvent names than solvents throws here. The
                    // remaining eluents then get no name, no help text and no set handler.
                    m_FlowHandler.EquateProperties[i].Update(m_PumpSpecification.SolventNames[i]);
                    m_FlowHandler.ComponentProperties[i].Update(m_Eluents[i]);

                    m_FlowHandler.ComponentProperties[i].HelpText = Res.ResourceManager.GetString("HID_Eluent" + m_PumpSpecification.SolventNames[i]);

                    // the first property must be a read only property
                    if (i > 0)
                        m_FlowHandler.ComponentProperties[i].OnSetProperty
                            += OnSetPropertyGradient;
                }
                catch (IndexOutOfRangeException)
                {
                    // ignore
                }
            }
            // Isocratic pumps do not accept ramp syntax for flow or eluents.
            if (m_PumpType == PumpType.Isocratic)
            {
                m_FlowHandler.FlowNominalProperty.RampSyntax = false;
                m_FlowHandler.FlowValueProperty.RampSyntax = false;
                for (int n = 0; n < m_FlowHandler.ComponentProperties.Length; n++)
                {
                    if (null != m_FlowHandler.ComponentProperties[n])
                        m_FlowHandler.ComponentProperties[n].RampSyntax = false;
                }
            }
            // create pressure struct
            typeDouble = cmDDK.CreateDouble(
                m_PumpSpecification.LowerPressureLimit,
                m_PumpSpecification.UpperPressureLimit,
                m_PumpSpecification.PressurePrecision);
            typeDouble.Unit = m_PumpSpecification.PressureUnit;
            m_PressureStruct = m_MyDevice.CreateStruct("Pressure", Res.HID_PressureStruct);
            m_PressureValue = m_PressureStruct.CreateStandardProperty(StandardPropertyID.Pressure, typeDouble);
            m_PressureValue.HelpText = Res.HID_PressureValue;

            m_PressureLowerLimit = m_PressureStruct.CreateStandardProperty(
              StandardPropertyID.PressureLowerLimit, typeDouble);
            m_PressureLowerLimit.OnSetProperty += OnSetPressureLowerLimit;
            // m_PressureMinimum is still 0 here. UpdateProperties at the end of Create publishes
            // the values set from the specification.
            m_PressureLowerLimit.Update(m_PressureMinimum);
            m_PressureLowerLimit.HelpText = Res.HID_PressureLowerLimit;

            m_PressureUpperLimit = m_PressureStruct.CreateStandardProperty(
              StandardPropertyID.PressureUpperLimit, typeDouble);
            m_PressureUpperLimit.OnSetProperty += OnSetPressureUpperLimit;
            m_PressureUpperLimit.Update(m_PumpSpecification.UpperPressureLimit);
            m_PressureUpperLimit.HelpText = Res.HID_PressureUpperLimit;

            m_PressureStruct.DefaultGetProperty = m_PressureValue;

            m_PressureMinimum = m_PumpSpecification.LowerPressureLimit;
            m_PressureMaximum = m_PumpSpecification.UpperPressureLimit;

            m_ManualCommand = m_MyDevice.CreateProperty(
                "_ManualCommand", "", cmDDK.CreateString(80));  
            m_ManualCommand.Writeable = true;
            m_ManualCommand.AuditLevel = AuditLevel.Debug;
            m_ManualCommand.Update("");
            m_ManualCommand.OnSetProperty += OnSetManualCommand;

            // device sends signal before each sequence getting its parameters
            m_MyDevice.OnSequenceStart += OnSequenceStart;

            // if sequence is ended, this function is called
            m_MyDevice.OnSequenceEnd += OnSequenceEnd;

            // device gets preflight-data of sequence
            m_MyDevice.OnPreflightEnd += OnPreflightEnd;

            // device transfers preflight to run
            m_MyDevice.OnTransferPreflightToRun += OnTransferPreflightToRun;

            // device gets a message from the system
            // e.g.HOLD, INJECT, RUN, STOP
            m_MyDevice.OnBroadcast += OnBroadcast;

            m_Status = new PELC200Status(m_NumberOfEluents);
            // The demo factor is (maximum − minimum) / upper flow limit × 1.1, rounded to three
            // decimals. At this point both pressure members still hold the specification values
            // set just above, so later limit changes do not alter the factor.
            m_FlowToPressureFactorForDemoMode = Math.Round((m_PressureMaximum - m_PressureMinimum) / m_PumpSpecification.UpperFlowLimit * 1.1, 3);
            m_Status.SetConversionFactorForPressureInDemoMode = m_FlowToPressureFactorForDemoMode;

            // This republishes both pressure limits, the flow and the eluents from the members set
            // above.
            UpdateProperties();

            return m_MyDevice;
        }

        /// <summary>
        /// Announce the connection setup and thus the control over this pump.
        /// Launch a worker thread.
        /// </summary>
        /// <returns>True if the connection was set up.</returns>
        internal bool OnConnect()
        {
            string result;
            m_FirmwareVersionProperty.Update(result = SetControlAndGetId());

            // On a failed ID query the pump's next-method registers are cleared. If that also
            // fails, the connection is refused and no worker thread is started.
            if (result == "-")
                if (!ClearNextMethod())
                    return false;

            // connection setup is done
            m_Connected = true;

            // create and start worker thread
            m_WorkerThread = new Thread(WorkerThreadBody); // run 'WorkerThreadBody' in a different thread
            m_WorkerThread.Name = "PELC200 worker thread";
            ThreadBreak = false;
            m_WorkerThread.Start();
            // InitDevice makes the worker take over the pump's current flow and mix once the pump
            // reports a shut-down state.
            m_Status.InitDevice = true;

            // The pressure limits are sent after the worker has started; the result of the send is
            // not checked.
            SetPressureLimitsFromConfig();

            return true;
        }

        /// <summary>
        /// Terminate the worker thread and release the control over this pump.
        /// </summary>
        internal void OnDisconnect()
        {
            m_Connected = false;

            // The flag is set before Join, so the loop ends after its current 200 ms sleep.
            ThreadBreak = true; // signal to worker thread to stop
            try
            {
                // If OnConnect never started the thread, Join throws and the exception is
                // swallowed. Control is still released in finally.
                m_WorkerThread.Join(); // wait until worker thread is really stopped
            }
            catch (Exception) { }
            finally
            {
                if (!ReleaseControl())
                    m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_ReleasePump); // failed to release pump
            }
        }

        #endregion

        #region onEventhandler

        /// <summary>
        /// Set new value of pressure lower limit and update.
        /// </summary>
        /// <param name="args">Typed instance of property change argument.</param>
        private void OnSetPressureLowerLimit(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs setDoublePropertyEventArgs = args as SetDoublePropertyEventArgs;
            if (setDoublePropertyEventArgs == null)
                return;
            if (!setDoublePropertyEventArgs.NewValue.HasValue)
                return;

            // The new lower limit is checked against the current upper limit, so the order of
            // setting matters. With limits 0..100, moving to 150..300 needs the upper limit set to
            // 300 first, because a lower limit of 150 is rejected while the maximum is 100.
            if (setDoublePropertyEventArgs.NewValue.Value < m_PumpSpecification.LowerPressureLimit  // value not too low
              || setDoublePropertyEventArgs.NewValue.Value >= m_PressureMaximum) // lower limit smaller than upper limit
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_PressureLowerLimit);
                return;
            }

            // take new value 
            if (!m_Wh.EnterCriticalSection(2500))
                return;

            m_PressureMinimum = setDoublePropertyEventArgs.NewValue.Value;

            // update all pressure-related properties
            UpdateProperties();

            m_Wh.ExitCriticalSection();
        }

        /// <summary>
        /// Set new value of pressure upper limit and update.
        /// </summary>
        /// <param name="args">Typed instance of property change argument.</param>
        private void OnSetPressureUpperLimit(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs setDoublePropertyEventArgs = args as SetDoublePropertyEventArgs;
            if (setDoublePropertyEventArgs == null)
                return;
            if (!setDoublePropertyEventArgs.NewValue.HasValue)
                return;

            // The new upper limit must be above the current lower limit and at most the
            // specification maximum. An equal value is rejected as well.
            if (setDoublePropertyEventArgs.NewValue.Value > m_PumpSpecification.UpperPressureLimit // value not too high
              || setDoublePropertyEventArgs.NewValue.Value <= m_PressureMinimum) // upper limit bigger than lower limit
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_PressureUpperLimit);
                return;
            }

            // take new value 
            if (!m_Wh.EnterCriticalSection(2500))
                return;
            m_PressureMaximum = setDoublePropertyEventArgs.NewValue.Value;

            // update all pressure-related properties
            UpdateProperties();
            m_Wh.ExitCriticalSection();
        }

        /// <summary>
        /// This function is called if user sets a new flow value manually.
        /// </summary>
        /// <param name="args">Typed instance of property change argument.</param>
        private void OnSetFlow(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs setDoublePropertyEventArgs = args as SetDoublePropertyEventArgs;
            if (setDoublePropertyEventArgs == null)
                return;

            if (!setDoublePropertyEventArgs.NewValue.HasValue)
                return;

            m_Flow = setDoublePropertyEventArgs.NewValue.Value;
            UpdateProperties();

            m_FlowHandler.FlowNominalProperty.Update(setDoublePropertyEventArgs.NewValue);

            // The pump is started only if it is stopped (status 0); otherwise only the nominal
            // flow changes.
            if (m_Status.Status == 0) // Only if pump stopped
                if (!StartPump())
                    m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_StartPump);
        }
        /// <summary>
        /// This function is called if user sets a new gradient value.
        /// </summary>
        /// <param name="args">Typed instance of property change argument.</param>
        private void OnSetPropertyGradient(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs setDoublePropertyEventArgs = args as SetDoublePropertyEventArgs;
            if (setDoublePropertyEventArgs == null)
                return;

            if (!setDoublePropertyEventArgs.NewValue.HasValue)
                return;

            double newValue = setDoublePropertyEventArgs.NewValue.Value;

            // determine which eluent
            lock (m_Eluents)
            for (int i = 1; i < m_FlowHandler.ComponentProperties.Length; i++)
            {
                if (setDoublePropertyEventArgs.Property == m_FlowHandler.ComponentProperties[i])
                {
                    m_Eluents[i] = newValue;
                    AdaptEluentsTo100(i);
                    UpdateProperties();

                    return;
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Update all pressure-related properties and static members.
        /// </summary>
        public void UpdateProperties()
        {
            m_PressureLowerLimit.Update(m_PressureMinimum);
            m_PressureUpperLimit.Update(m_PressureMaximum);
            m_FlowHandler.FlowNominalProperty.Update(m_Flow);

            m_PressureValue.Update(m_Status.Pressure);
            // update eluents

            for (int i = 0; i < m_FlowHandler.ComponentProperties.Length; i++)
            {
                m_FlowHandler.ComponentProperties[i].Update(m_Eluents[i]);
            }

        }
        /// <summary>
        /// read out the values out of the status object
        /// </summary>
        public void UpdatePropertiesFromStatus()
        {
            m_PressureValue.Update(m_Status.Pressure);
            m_FlowHandler.FlowValueProperty.Update(m_Status.Flow);
            m_FlowHandler.FlowNominalProperty.Update(m_Status.Flow);
            double[] eluents = m_Status.Eluents;
            if (null != eluents)
            {
                for (int i = 0; i < m_FlowHandler.ComponentProperties.Length; i++)
                {
                    // This assumes the status array has at least one entry per component property.
                    m_Eluents[i] = eluents[i];
                    m_FlowHandler.ComponentProperties[i].Update(eluents[i]);
                }
            }
        }
        /// <summary>
        /// If eluents are changed by user, the rest eluent should be recalculated
        /// to assure 100% fraction of eluents.
        /// </summary>
        /// <param name="index">Index of eluent which was changed by the user. Eluents with lower
        /// indexes are prefered for recalculation.</param>
        private void AdaptEluentsTo100(int index)
        {
            if (m_Eluents == null)
                return;

            double sum = 0;
            foreach (double el in m_Eluents)
                sum += el;

            double diff = 100 - sum;

            // first try to set eluent A to the desired value
            if (m_Eluents[0] + diff > 100)
            {
                diff -= 100 - m_Eluents[0];
                 m_Eluents[0] = 100;
            }
            else if (m_Eluents[0] + diff < 0)
            {
                diff += m_Eluents[0];
                 m_Eluents[0] = 0;
            }
            else
            {
                 m_Eluents[0] += diff;
                return;
            }

            // now eluents B-D
            // eluent index must not be changed (it was just set by user!)
            if (index > 0 && index < m_Eluents.Length)
            {
                char ch = 'B';
                // If A has to be clamped at 0 or 100, the remainder goes to the other eluents in
                // order, skipping the one the user just set. Example: [0, 50, 50] with B set to 80
                // gives diff −30. A stays 0 and C drops to 20. The letter in the message starts at
                // 'B' and moves with i.
                for (int i = 1; i < m_Eluents.Length; i++, ch++)
                    if (i != index)
                    {
                        string message = string.Format(CultureInfo.CurrentCulture, 
                            Res.ERR_EluentXChanged, ch);
                        if (m_Eluents[i] + diff > 100)
                        {
                            diff -= 100 - m_Eluents[i];
                             m_Eluents[i] = 100;
                            m_MyDevice.AuditMessage(AuditLevel.Information, message);
                        }
                        else if (m_Eluents[i] + diff < 0)
                        {
                            diff += m_Eluents[i];
                             m_Eluents[i] = 0;
                            m_MyDevice.AuditMessage(AuditLevel.Information, message);
                        }
                        else
                        {
                             m_Eluents[i] += diff;
                            m_MyDevice.AuditMessage(AuditLevel.Information, message);
                            break;
                        }
                    }
            }
        }
        /// <summary>
        /// Manually send a command string to the pump.
        /// </summary>
        /// <param name="args">Typed instance of property change argument.</param>
        private void OnSetManualCommand(SetPropertyEventArgs args)
        {
            SetStringPropertyEventArgs stringPropertyEventArgs = args as SetStringPropertyEventArgs;
            m_MyDevice.AuditMessage(AuditLevel.Debug, "OnSetManualCommand called...");
            if (stringPropertyEventArgs != null)
            {
                string command = stringPropertyEventArgs.NewValue;
                m_MyDriver.Comm.SendCmd(command);
            }
        }

        private void OnSequenceStart(SequencePreflightEventArgs args)
        {
            if (m_Wh.EnterCriticalSection(5000))
            {
                m_ReadyProperty.Update(0);
                m_Wh.ExitCriticalSection();
            }
            m_Status.IsDownloadOngoing = true;
            m_Status.IsSequenceRunning = true;
        }

        private void OnSequenceEnd(SequencePreflightEventArgs args)
        {
            m_Status.IsSequenceRunning = false;
            m_Status.IsSequenceFinished = true;        
            // The last sample or emergency method is resent as a single step with the current
            // limits, so the pump keeps its last flow and mix after the sequence.
            PELC200Method lastMethod = CreateMethodFromFinalStep(m_lastSampleOrEmergencyMethod);
            if (lastMethod != null)
                SendMethodToPump(lastMethod, false); // isManual is false should be ensured but could be neccessary to check it
        }
        private void OnBroadcast(BroadcastEventArgs args)
        {
            if (!m_Connected)
                return;

            switch (args.Broadcast)
            {
                case Broadcast.HOLD:
                    {
                        // C# binds the else to the inner if, so the debug message is logged only
                        // when HoldStep succeeds.
                        if (m_Status.IsRun())
                            if (!HoldStep())
                                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_HoldStep);
                            else
                                m_MyDevice.AuditMessage(AuditLevel.Debug, "*** stop gradient by Broadcast.Hold");
                        // A hold always cancels a pending gradient start, even if the pump was not
                        // running.
                        m_Status.IsGradientRunPending = false;
                    }
                    break;
                case Broadcast.CONTINUE:
                    {
                        if (m_Status.IsHold())
                        {
                            if (!ContinueStep())
                                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_ContinueStep);
                        }
                        else
                        {
                            //workaround to go back to Idle conditions at first (when no sample was injected)
                            if (m_Status.Status == 0)
                                if (!StartPump())
                                    m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_StartPump);

                        }
                        // During a sequence, the gradient is started by preflight or RUN, so
                        // Continue only queues it outside a sequence.
                        if (!m_Status.IsSequenceRunning)
                            // either timer-function runs or we wait for sequence
                            // controlled by OnSequenceStart or preflight
                            // we can't run gradient in both cases now
                            m_Status.IsGradientRunPending = true;
                        m_MyDevice.AuditMessage(AuditLevel.Debug,
                            "*** run gradient by Broadcast.Continue");
                    }
                    break;
                case Broadcast.STOP:
                    {
                        if (!StopPump())
                            m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_StopPump);
                        m_Status.IsSequenceRunning = false; //set the state sequence is not running to the correct value
                        // The stop method is built with flow 0 and the current eluent mix and
                        // downloaded to the pump. Its result is not checked.
                        m_Flow = 0;
                        PELC200Method flowStop = CreateStopFlowMethod();
                        DownloadMethod(flowStop);
                        if (m_DemoMode)
                        {
                            // simulate changes in Pelcon200CM Service demo program
                            m_Status.Flow = 0;
                            m_Status.Pressure = 0;
                            m_FlowHandler.FlowValueProperty.Update(m_Flow);
                        }
                    }
                    break;
                case Broadcast.INJECTRESPONSE:
                case Broadcast.SAMPLEARRIVEDRESPONSE:
                    {
                        m_Status.IsSequenceRunning = false;
                        Dictionary<TimeTableItem, double> currentValues = m_Status.GetCurrentValues();
                        // The equilibration method holds the pump at its current flow and mix
                        // until the gradient run.
                        PELC200Method equilibrationMethod = CreateMethodFromCurrentValues(currentValues);
                        // The counter is set before the download so the worker does not overwrite
                        // the properties with values from before it.
                        m_Status.WaitForDownloadCounter = 6; // to give pump some time for downloading new methods
                        GotoStep0();
                        DownloadMethod(equilibrationMethod);
                    }
                    break;
                case Broadcast.RUN:
                    {
                        m_Status.IsGradientRunPending = true;
                        m_MyDevice.AuditMessage(AuditLevel.Debug,
                            "*** run gradient by Broadcast"); // only for debugging purposes
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// creates a STOP-Pump method. FLow rate is set to 0.
        /// </summary>
        /// <returns>The stop flow method.</returns>
        private PELC200Method CreateStopFlowMethod()
        {
            // no pressure limits are set with this method it will be read 
            // from previous method or the pump properties
            PELC200Method flowStop = new PELC200Method(m_MaxGradientSteps, m_NumberOfEluents);
            PELC200PumpStep step = new PELC200PumpStep(); // one step with no time definied
            // Flow is set to Step0TimeInMin, which is 0, so the pump stops while keeping the
            // current mix.
            step.AddStep(new PELC200MethodStep(Step0TimeInMin, TimeTableItem.Flow));
            for (int i = 0; i < m_Eluents.Length; i++)
                step.AddStep(new PELC200MethodStep(m_Eluents[i], (TimeTableItem)(i)));
            flowStop.AddStep(step);
            flowStop.AddFinalStep();
            return flowStop;
        }

        /// <summary>
        /// creates a pump method from the current eluent ratio and the flow rate.
        /// This PelconPump method gets a duration of 0 so it starts immediately.
        /// </summary>
        /// <returns>The created method.</returns>
        private PELC200Method CreateMethodFromCurrentValues(Dictionary<TimeTableItem, double> currentValues)
        {
            // no pressure limits are set with this method it will be read 
            // from previous method or the pump properties
            PELC200Method method = new PELC200Method(m_MaxGradientSteps, m_NumberOfEluents);
            PELC200PumpStep step = new PELC200PumpStep(); // one step with no time defined
            if (currentValues != null)
            {
                foreach (KeyValuePair<TimeTableItem, double> keyValuePair in currentValues)
                {
                    step.AddStep(new PELC200MethodStep(keyValuePair.Value, keyValuePair.Key));
                }
            }
            method.AddStep(step); // add the step to the list
            method.AddFinalStep();

            return method;
        }

        /// <summary>
        /// method which is beeing used if a sequence is finished and the the whole
        /// sequence should not do any harm to a following sequence.
        /// For this PAL needs the pump to run at the lastflow and the 
        /// lasteluent settings but with 0 minutes to the END.
        /// This will garantee a resonable behavior of the pump if pressure limit
        /// failures are issued after the sequence..
        /// </summary>
        private PELC200Method CreateMethodFromFinalStep(PELC200Method method)
        {
            PELC200Method equilibrationMethod = null;
            // create a method from the final step based on the last method
            PELC200PumpStep lastStepFromLastMethod = (method == null || method.StepList.Count == 0) ? null : method.StepList[method.StepList.Count - 1];
            if (lastStepFromLastMethod != null)// we need to  create a new equilibration method..
            {
                PELC200PumpStep lastStepFromLastMethodAsEquilibration = lastStepFromLastMethod.CreateStepFromCurrentStep();
                equilibrationMethod = new PELC200Method(m_MaxGradientSteps, m_NumberOfEluents);
                // The current driver limits replace whatever limits the last method carried.
                equilibrationMethod.SetInitialPressureLimits(m_PressureMinimum, m_PressureMaximum);
                equilibrationMethod.AddStep(lastStepFromLastMethodAsEquilibration);
                equilibrationMethod.AddFinalStep();
            }
            return equilibrationMethod;
        }
        private void CheckMethod(PELC200Method pumpMethod)
        {
            if (m_PumpType == PumpType.Isocratic)
            {
                // An isocratic method may have at most two steps. With more, a warning is issued
                // and the remaining checks are skipped.
                if (pumpMethod.HasMethodSteps && pumpMethod.StepList.Count > 2)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_OnlyOneStepAllowed);
                    return;
                }
            }
            pumpMethod.CheckDurationOfSteps(m_MyDevice);

            // const duration must be done between 0 crossed steps
            if (!pumpMethod.IsGradientConstantUntilZeroCrossed())
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_SettingsNotConstUntilZeroCrossed);
                return;
            }
            if (!pumpMethod.IsNumberOfStepsValid())
            {
                IssueAddStepError();
            }
        }
        /// <summary>
        /// The validation rule for the pump limits is run.
        /// </summary>
        /// <param name="pumpMethod">The pump method object from the Pelcon200 Component.</param>
        private void ArePumpLimitsValid(PELC200Method pumpMethod)
        {
            if ((m_MyDevice == null) || (pumpMethod == null))
            {
                return;
            }

            // These checks only warn; the method is still built and sent by the transfer handler.
            if (pumpMethod.LowerPressureLimit < m_PumpSpecification.LowerPressureLimit ||
                pumpMethod.LowerPressureLimit > pumpMethod.UpperPressureLimit)
            {
                // PressureLowerLimit: low value must be smaller than high value. Value too high in case the entry mode is  "once" 
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_PressureLowerLimit);
            }
            if (pumpMethod.UpperPressureLimit > m_PumpSpecification.UpperPressureLimit ||
                pumpMethod.UpperPressureLimit < pumpMethod.LowerPressureLimit)
            {
                // PressureUpperLimit: upper value must be greater then lowe rvalue. Value too low in case the entry mode is "once" 
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_PressureUpperLimit);
            }
        }


        /// <summary>Checks RunContexts in preflight mode. This function is called anytime a sequence is
        /// started or anytime a sample is injected manually. This funtion in opposite to 
        /// OnTransferPreflightToRun doesn't change any parameters (but may give warnings).
        /// </summary>
        /// <param name="args">Typed instance of preflight change argument.</param>
        private void OnPreflightEnd(PreflightEventArgs args)
        {
            if (!m_Connected)
                return;

            bool usedForManualInject = args.RunContext.IsManual;

            // read time table from run context
            bool hasError;

            PELC200Method flowMethod = CreateNewPumpMethod(args.RunContext, out hasError);
            if (flowMethod == null)
                return;

            // For manual injections the pressure limits are not checked here; the results are
            // warnings only.
            if (!usedForManualInject)
            {
                if (!flowMethod.ArePumpLimitsDefinied)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Information, Res.ERR_PressureLimitsNotSet);
                }
                else
                {
                    ArePumpLimitsValid(flowMethod);
                }
            }

            // Steps are checked only if building the method raised no error.
            if (!hasError && flowMethod.HasMethodSteps)
            {
                CheckMethod(flowMethod);
            }
         
        }
        
        /// <summary>
        /// Device transfers the preflight data.
        /// This function can be the result of a sequence-start or a manual sample injection. 
        /// It will overwrite the manual runcontext-status.
        /// </summary>
        /// <param name="args">Typed instance of preflight change argument.</param>
        private void OnTransferPreflightToRun(PreflightEventArgs args)
        {
            if (!m_Connected)
                return;
            
            bool usedForManualInject = args.RunContext.IsManual;

            // read time table from run context
            bool hasError;


            PELC200Method flowMethod = CreateNewPumpMethod(args.RunContext, out hasError);
            if (flowMethod == null)
                return;

            if (!hasError) // no error but maybe just stop flow method
            {
                // A method is passed on only if it has steps or pressure limits.
                // RemoveDuplicateStepAroundInject runs before the send.
                if (flowMethod.HasMethodSteps || flowMethod.ArePumpLimitsDefinied)
                {
                    flowMethod.RemoveDuplicateStepAroundInject();
                    SendMethodToPump(flowMethod, usedForManualInject);
                }
            }
            // backup the last sequence method to be used at the sequence end.
            if (args.RunContext.IsSample || args.RunContext.IsEmergency)
            {
                // This is stored even when building the method reported an error, and it is read
                // again in OnSequenceEnd.
                m_lastSampleOrEmergencyMethod = flowMethod; 
            }
            // if we don't hear a sequence start, sequence end method cannot be properly 
            // created and sent to the pump. Less critical since at the end it sets the same
            // method anyway...(besides, there was the potential to stop the pump if pressure limits
            // froze around other values than e.g.-1...4150...
        }

        private void SendMethodToPump(PELC200Method pumpMethod, bool isManual)
        {
            if (pumpMethod.HasMethodSteps)
            {
                m_Status.IsGradientRunPending = false;
                // While this flag is set, the worker thread keeps Ready at 0, even if the pump
                // reports ready.
                m_Status.IsDownloadOngoing = true;
                if (m_Wh.EnterCriticalSection(5000))
                {
                    m_ReadyProperty.Update(0);
                    m_Wh.ExitCriticalSection();
                }

                // Gradient steps cannot be set while a method is running, so the pump is sent to
                // step 0 before the download.
                if (!GotoStep0())
                {
                    m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_StopPump);
                }
                if (!DownloadMethod(pumpMethod))
                {
                    m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_DownloadMethod);
                }
                else
                {
                    // if we are doing a manual injection we cueue the gradient run
                    if (isManual)
                    {
                        // For a manual injection the worker starts the gradient in a later cycle,
                        // once the pump reports ready.
                        m_Status.IsGradientRunPending = true;
                    }
                }
                // A shut-down pump is restarted here only for sequence runs, never for manual
                // ones.
                if (m_Status.IsShutdown() && !isManual)
                {
                    // For LC 200 the pump is not restarted together with an injection. In contrary the gradient stops.
                    // This happens sometimes when the pumps high pressure limit of Pelicon200CM monitor was reached.
                    // The risk was not exactly known to restart the pump every time on a sample preflight event. 
                    // In combination with the modeless dialog of Pelcon200CM Monitor we still realize a potential deadlock since both
                    // threads wait on the following start because the initial UI thread is waiting for the value of OnSetFlow to have
                    // finish the deadlocked property transfer.
                    if (!StartPump())
                    {
                        m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_StartPump);
                    }
                }
                // The flag is cleared even when the download failed.
                m_Status.IsDownloadOngoing = false;
            }
        }

        /// <summary>
        /// Create a string oft he step in the correct format.In addtion the duration is adjusted.
        /// difference between first thep and not.
        /// </summary>
        private bool SetMethodPump(PELC200PumpStep step, bool isFirstStep)
        {
            string cmd;
            cmd = "A,"
              + (isFirstStep ? step.ToStringFirstStep(ConvertToMiliLiter(1), m_FormatFlow) : step.ToString(ConvertToMiliLiter(1), m_FormatFlow));
            return m_MyDriver.Comm.SendCmd(cmd) == "0";
        }

        /// <summary>
        /// Query the pump for its pressure limits and update the member variables.
        /// </summary>
        private bool GetMethodPressureLimits()
        {
            if (m_DemoMode)
                return true;
            string[] subStrings = m_MyDriver.Comm.SendCmd("b").Split(','); // query pressure limits
            // The reply must have two fields with a first field of 0. The second field holds two
            // fixed-width values: the first 5 characters are the lower limit and the next 4 the
            // upper limit, both in psi. A shorter field throws from Substring.
            if ((subStrings.Length != 2) || (Convert.ToInt32(subStrings[0]) != 0))
                return false;

            // return value 'substrings[1]' contains concatenated strings 'lower' and 'upper'
            m_PressureMinimum = ConvertToUserPressureUnit(Convert.ToDouble(subStrings[1].Substring(0, 5),
              CultureInfo.InvariantCulture));
            m_PressureMaximum = ConvertToUserPressureUnit(Convert.ToDouble(subStrings[1].Substring(5, 4),
                CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Send a new pressure limits string to the pump based on the settings of the job queue.
        /// </summary>
        /// <returns>True if the pump accepted the command.</returns>
        private bool SetMethodPressureLimits(PELC200Method method)
        {
            // ConvertToPsi(1) is the factor from the user pressure unit to psi, for example about
            // 14.5 for bar.
            double psiPressureMin = ConvertToPsi(1);
            string cmd = String.Format(CultureInfo.InvariantCulture,
                "B,{0}", method.ToString(psiPressureMin));
            return m_MyDriver.Comm.SendCmd(cmd) == "0";
        }

        /// <summary>
        /// Query the pump for its current conditions and update the member variables.
        /// </summary>
        private bool GetStatus(PELC200Method pumpMethod)
        {
            if (m_DemoMode)
                return GetDemoStatus(pumpMethod);
            string[] substrings = m_MyDriver.Comm.SendCmd("e").Split(DelimiterChars); // query conditions
            // A valid status reply has exactly 11 comma-separated fields, the first being 0. Any
            // other reply, or a field that is not a number, counts as a communication failure in
            // the worker loop.
            try
            {
                if ((substrings.Length != 11) || (Convert.ToInt32(substrings[0]) != 0))
                    return false;

                // update the conditions and its members
                m_Status.UpdateStatus(substrings, this);
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
            return true;
        }

        /// <summary>
        /// Put the pump into Method Ready state.
        /// </summary>
        private bool GotoStep0()
        {
            // in the demo mode we have to set the status by our own
            if (m_DemoMode && (m_Status.Status != 0))
            {
                // In demo mode, any nonzero status becomes 2, the same value the caller checks as
                // shut down.
                m_Status.Status = 2; // shut down
            }
            return m_MyDriver.Comm.SendCmd("H") == "0"; // "Goto Step0" 
        }

        /// <summary>
        /// Start controlling the pump and get its ID.
        /// </summary>
        private string SetControlAndGetId()
        {
            if (m_DemoMode)
                return "Demo Mode";
            string[] substrings = m_MyDriver.Comm.SendCmd("I").Split(',');
            // A valid reply has five comma-separated fields starting with "a"; the fifth is shown
            // as the firmware version. "-" marks a failed query, and OnConnect checks for that.
            if ((substrings.Length != 5) || (substrings[0] != "a"))
                return "-";
            return substrings[4];
        }

        /// <summary>
        /// Start the gradient run as programmed.
        /// </summary>
        /// <returns>True if the pump accepted the command.</returns>
        private bool RunGradient()
        {
            if (m_DemoMode)
            {
                m_Status.Status = 4;
                m_Status.Ready = false;
                m_MyDevice.AuditMessage(AuditLevel.Debug, "RunGradient was executed");  // only for debugging purposes
            }
            return m_MyDriver.Comm.SendCmd("j") == "0";
        }

        private bool ContinueStep()
        {
            if (m_DemoMode)
            {
                if (m_Status.IsHold())
                {
                    // The simulation models Continue by subtracting 19 from the status. HoldStep
                    // adds the same 19, so the two offsets must stay equal.
                    m_Status.DecrementStatus(19);
                    return true;
                }
                return false;
            }
            return m_MyDriver.Comm.SendCmd("J") == "0"; // resume gradient run with next step
        }

        /// <summary>
        /// Hold the current gradient step until the next go-signal is send.
        /// </summary>
        /// <returns>True if the step is held.</returns>
        private bool HoldStep()
        {
            if (m_DemoMode)
            {
                if (m_Status.IsRun()) // Continue had been received
                {
                    // The simulation models Hold by adding 19 to a running status; ContinueStep
                    // removes it again.
                    m_Status.IncrementStatus(19);
                    return true;
                }
                return false;
            }
            return m_MyDriver.Comm.SendCmd("k") == "0"; // hold current step
        }

        private bool AdvanceToNextStep()
        {
            return m_MyDriver.Comm.SendCmd("K") == "0"; // advance to next step
        }

        private bool ExchangeNextAndControllingMethod()
        {
            return m_MyDriver.Comm.SendCmd("l") == "0"; // exchanges next with controlling method
        }

        private bool ChangeStepInActiveMethod(PELC200PumpStep step, int stepNum)
        {
            string cmd = "M,S," + stepNum.ToString() + "," + step.ToString(ConvertToMiliLiter(1), m_FormatFlow);
            return m_MyDriver.Comm.SendCmd(cmd) == "0";
        }

        private bool ChangePressureLimitsInActiveMethod(PELC200Method method)
        {
            double psiPressureMin = ConvertToPsi(1);
            string cmd = String.Format(CultureInfo.InvariantCulture,
                "O,{0}", method.ToString(psiPressureMin));
            return m_MyDriver.Comm.SendCmd(cmd) == "0";
        }

        /// <summary>
        /// Reset and initialize the method registers of the pump.
        /// Method steps are lost after this operation.
        /// </summary>
        /// <returns>True if the pump accepted the command.</returns>
        private bool ClearNextMethod()
        {
            return m_MyDriver.Comm.SendCmd("P") == "0"; // clear next method
        }

        /// <summary>
        /// Sever the control over the pump.
        /// </summary>
        /// <returns>True if the pump accepted the command.</returns>
        private bool ReleaseControl()
        {
            return m_MyDriver.Comm.SendCmd("r") == "0"; // stop controlling
        }

        private bool StopPump()
        {
            if (m_DemoMode)
            {
                m_Status.Status = 0;
                m_Status.Flow = 0; // mimic pump behaviour
                m_FlowHandler.FlowValueProperty.Update(m_Flow);
            }
            return m_MyDriver.Comm.SendCmd("s") == "0"; // stop        
        }

        private bool StartPump()
        {
            if (m_DemoMode)
            {
                m_Status.Status = 2;
                m_Status.Flow = m_Flow;
                m_FlowHandler.FlowValueProperty.Update(m_Flow);
            }
            return m_MyDriver.Comm.SendCmd("S") == "0"; // start  
        }

        /// <summary>
        /// Tell pump that its method is created completely.
        /// </summary>
        private bool SetMethodComplete()
        {
            return m_MyDriver.Comm.SendCmd("t") == "0"; // set method complete
        }
        
        /// <summary>
        /// Download a new method into the pump steps.
        /// </summary>
        /// <param name="method">Method to download.</param>
        private bool DownloadMethod(PELC200Method method)
        {
            List<PELC200PumpStep> stepList = method.StepList;
            if (stepList.Count > 0) // are there any steps to be set?
            {
                // The download order is: clear next method, "A" per step, "B" pressure limits, "t"
                // complete, "l" exchange. Any refused command ends the download with false, and
                // the demo copy of the method is then left unchanged.
                if (!ClearNextMethod())
                {
                    return false;
                }

                bool isFirstStep = true;

                // create "Set Gradient Method" ("A") command for each step
                foreach (PELC200PumpStep step in stepList)
                {
                    if (!SetMethodPump(step, isFirstStep)) // pelcon 200 doesn't allow setting a gradient step if running method
                    {   
                        return false;
                    }

                    // The first step is sent twice: once in first-step form for register 0, and
                    // again as a normal step. The only exception is a constant step shorter than
                    // MinSteptimeInMin, which occupies register 0 only.
                    if (isFirstStep)
                    {
                        if (!step.IsConstant
                            || step.IsConstant && step.PumpStepTime >= PELC200Method.MinSteptimeInMin) // handle special case register 0 with time 0
                        {
                            isFirstStep = false;
                            if (!SetMethodPump(step, isFirstStep)) // pelcon 200 doesn't allow setting a gradient step if running method
                            {   
                                return false;
                            }
                        }
                    }
                    isFirstStep = false;
                }
            }
            // Pressure limits are sent even when the method has no steps.
            if (!SetMethodPressureLimits(method))
            {
                return false;
            }

            // tell pump to jump from preact to active method allowing setting a gradient run in pump 
            if (!SetMethodComplete()) 
            {
                return false;
            }
            if (!ExchangeNextAndControllingMethod())
            {
                return false;
            }

            m_MyDevice.AuditMessage(AuditLevel.Debug, "**** DownloadMethod OK ****");

            if (m_Wh.EnterCriticalSection(5000))
            {
                // The worker thread reads this under the same lock; it drives the demo simulation
                // only.
                m_PumpMethodJustForDemoMode = method;
                m_Wh.ExitCriticalSection();
            }
            return true;
        }


        // Note that method is null if a "A" command was executed not immediately before
        private bool GetDemoStatus(PELC200Method pumpMethod)
        {
            m_Status.UpdateEluents(m_Eluents);
            // In demo mode the pressure is simply flow times this factor. Example: pressure limits
            // 0 to 400 and an upper flow limit of 10 give a factor of 44. A flow of 5 then reads
            // as 220, and any flow above about 9.09 reads above the 400 maximum.
            m_Status.Pressure = m_Status.Flow * m_FlowToPressureFactorForDemoMode;

            if (pumpMethod == null || pumpMethod.StepList == null || pumpMethod.StepList.Count <= 0)
                return true; // there is no new method to be stored in our demo pump 

            if (m_Status.IsShutdown())
            {
                m_Status.Pressure = m_Status.Flow = 0;
            }
            else if (m_Status.IsEquil())
            {
                // During equilibration the demo pump follows the first step of the method and
                // restarts the step timing.
                m_Status.UpdateInDemoMode(pumpMethod.StepList[0], 3, true);
                m_StepCounter = 0; // clear step counter
                return true;
            }
            bool isSequenceRunning = m_Status.IsSequenceRunning;
            bool isSequenceFinished = m_Status.IsSequenceFinished;
            if (isSequenceRunning) // Run AND RunGradientPending have triggered this method. After the first run before injection we set the status = SequenceStarted
            {
                if (m_Status.IsRun()) // not Equil and not SeqRunning and also not IDLE
                {
                    // In the simulation, status 4 runs step 0, status 5 runs step 1, and so on.
                    // Once the index passes the last step, the status is left as it is.
                    int n = m_Status.Status - 4;
                    if (n >= pumpMethod.StepList.Count)
                    {
                        return true;
                    }
                    else
                    {
                        if (pumpMethod.StepList[n].Curve == 0)
                        {
                            m_Status.UpdateInDemoMode(pumpMethod.StepList[n]);
                        }
                        else
                        {
                            // A curved step is moved forward by one 0.2 s slice per cycle; a step
                            // with Curve 0 is set straight to its values.
                            m_Status.UpdateInDemoMode(pumpMethod.StepList[n], 1.0 / 5 / 60.0);
                        }
                        m_StepCounter += 1;
                        // Each call advances the simulated time by 1 / 5 / 60 min (1/300 min, or
                        // 0.2 s), which matches the 200 ms poll interval. A step with a Duration
                        // of 1 min therefore ends after 300 worker cycles.
                        if ((m_StepCounter * 1.0 / 5 / 60.0) >= pumpMethod.StepList[n].Duration)
                        {
                            m_Status.UpdateInDemoMode(pumpMethod.StepList[n]); // set value for last point in time..in a 
                            m_Status.Status += 1; // then go to next step
                            m_StepCounter = 0;
                        }
                    }
                }
            }
            else if (isSequenceFinished)
            {
                int n = pumpMethod.StepList.Count - 1; // get last method step imitating sequence end method
                if (n < 0)
                {
                    return true;
                }
                else
                {
                    if (m_Status.Status != 0)
                    {
                        PELC200MethodStep stepFlow = pumpMethod.StepList[n][TimeTableItem.Flow];
                        if (stepFlow != null)
                        {
                            m_Status.Flow = stepFlow.TargetValue;
                        }
                        // The status is set to 4 + n − 1, where n is the index of the last step.
                        // For a three-step method (n = 2) that gives 5.
                        m_Status.Status = 4 + n - 1;
                    }
                    else
                    {
                        m_Status.Flow = 0;
                    }
                    m_Status.UpdateInDemoMode(pumpMethod.StepList[n]);
                    if (m_Wh.EnterCriticalSection(5000))
                    {
                        // This is cleared under the lock so that the end-of-sequence branch runs
                        // only once per sequence end.
                        m_Status.IsSequenceFinished = false; // imitating end of sequence in demo mode
                        m_Wh.ExitCriticalSection();
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Periodically get the pump conditions, log changes in a property.
        /// </summary>
        private void WorkerThreadBody()
        {
            int holdStatus = 0;

            PELC200Method oldPumpMethod = null;

            double localMinimum = 0;
            double localMaximum = 0;

            int commErrCounter = 0;
            while (!ThreadBreak)
            {
                // The method copied under the lock is passed on only for the demo simulation; the
                // real pump is queried with "e".
                lock (m_Eluents)
                if (GetStatus(oldPumpMethod))
                {
                    commErrCounter = 0;

                    #region Diagnostics
                    int status = m_Status.Status;
                    if (status != holdStatus)
                    {
                        // log status
                        m_MyDevice.AuditMessage(AuditLevel.Debug, "--[ " + status + " ]");
                        holdStatus = status;
                    }
                    #endregion

                    // If the lock is not taken within 500 ms, this cycle uses the limits and
                    // method copied in an earlier cycle.
                    if (m_Wh.EnterCriticalSection(500))
                    {
                        // copy the critical values
                        localMinimum = m_PressureMinimum;
                        localMaximum = m_PressureMaximum;
                        oldPumpMethod = m_PumpMethodJustForDemoMode;

                        m_Wh.ExitCriticalSection();
                    }
                    // Right after connect, the driver keeps sending the pump to step 0 until it is
                    // shut down with an eluent sum of 100. Only then are its flow and mix taken
                    // over into the properties.
                    if (m_Status.InitDevice)
                    {
                        if (m_Status.IsShutdown())
                        {
                            if (m_Status.GetSumOfEluents < 100)
                            {
                                GotoStep0();
                            }
                            else
                            {
                                UpdatePropertiesFromStatus();
                                m_FlowHandler.FlowNominalProperty.Update(m_Status.Flow);
                                m_Status.InitDevice = false;
                            }
                        }
                    }
                    bool isReady = m_Status.Ready;
                    if (isReady && !m_Status.IsDownloadOngoing)
                    {
                        m_ReadyProperty.Update(1);
                    }
                    else
                    {
                        m_ReadyProperty.Update(0);
                    }
                    if (m_Status.WaitForDownloadCounter > 0)
                    {
                        m_Status.WaitForDownloadCounter-=1;
                    }
                    else
                    {
                        UpdatePropertiesFromStatus(); // do not update within the first 6 cycles after download gradient method..
                    }
                    
                    // we will run the gradient of the schedule triggered either via preflight or broadcast only in the next cycle
                    if (isReady && m_Status.IsGradientRunPending)
                    {
                        if (!RunGradient())
                            m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_RunGradient);
                        else
                            m_Status.IsSequenceRunning = true;
                        m_Status.IsGradientRunPending = false;
                        
                    }
                    if (m_Status.IsRun())
                        m_Status.IsGradientRunPending = false;

                    double pressure = m_Status.Pressure;
                    // Only checked while a sequence runs. Status 61, or a pressure outside the
                    // limits copied above, ends the sequence state; in demo mode the flow also
                    // drops to 0.
                    if (m_Status.IsSequenceRunning && (status == 61
                        || (pressure < localMinimum) || (pressure > localMaximum)))
                    {
                        if (m_DemoMode)
                        {
                            m_Status.Flow = 0;
                            m_Flow = 0;
                        }
                        m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_PressureOutOfRange);
                        m_MyDevice.AuditMessage(AuditLevel.Debug, "~~~ Pressure: " + pressure);

                        m_Status.IsSequenceRunning = false;
                    }

                }
                else
                {
                    commErrCounter++;
                    // The connection is dropped on the sixth status query failing in a row, about
                    // 1.2 s of failures at the 200 ms interval.
                    if (commErrCounter > 5)
                    {
                        commErrCounter = 0;
                        // This is set from inside the loop so the thread leaves after this cycle.
                        // ErrorDisconnect is then called on the driver.
                        ThreadBreak = true;
                        m_Connected = false;
                        m_MyDevice.AuditMessage(AuditLevel.Error, Res.ERR_ErrorDisconnect);
                        m_MyDriver.ErrorDisconnect();
                    }
                }

                Thread.Sleep(StatusUpdateInterval); // check status every 200ms
            }
        }
        /// <summary>Create a new instance of time table from run context.</summary>
        /// <param name="rc">Typed instance of run context.</param>
        /// <returns>Instance of time table.</returns>
        private TimeTable CreateTimeTable(IRunContext rc)
        {
            TimeTable timeTable = new TimeTable();

            // Get current pump conditions and store them in lookup table as starting values.
            timeTable.AddInitialValues(m_Status.GetCurrentValues());

            // Without program steps, the time table holds only the current pump values.
            if ((rc == null) || (rc.ProgramSteps == null))
                return timeTable; // no values available in run context, thus send current conditions again

            // Go through all program items of run context.
            foreach (object obj in rc.ProgramSteps)
            {
                // read property assignment steps 
                IPropertyAssignmentStep assignmentStep = obj as IPropertyAssignmentStep;
                if (assignmentStep != null && IsPumpProperty(assignmentStep.Property))
                {
                    int? index = GetEluentPropertyIndex(assignmentStep.Property);
                    if (assignmentStep.Property == m_FlowHandler.FlowNominalProperty
                        || index != null)
                    {
                        if (index == null)
                        {
                            timeTable.AddPropertyStepToLut(assignmentStep, TimeTableItem.Flow);
                        }
                        else
                        {
                            timeTable.AddPropertyStepToLut(assignmentStep, ConvertComponentIndex((int)index));
                        }

                    }
                }

                // read all ramps: convert ramps to time table items
                IRampStep rampStep = obj as IRampStep;
                if ((rampStep != null) && (rampStep.StartValue != null) && IsPumpProperty(rampStep.StartValue.Property))
                {
                    IDoublePropertyValue startValue = rampStep.StartValue as IDoublePropertyValue;
                    if (startValue != null)
                    {
                        if (startValue.Property == m_FlowHandler.FlowNominalProperty)
                        {
                            timeTable.AddFlowRampToLut(rampStep);
                        }
                        else
                        {
                            int? index = GetComponentIndex(startValue.Property);
                            if (index != null)
                            {
                                // add items of different eluents individually to ensure reordering of items when searching in look-up table
                                timeTable.AddRampItemToLut(rampStep, ConvertComponentIndex((int)index));
                            }
                        }
                    }
                }
            }
            return timeTable;
        }

        /// <summary>
        /// Create equilibration step at the beginning of preact method.
        /// </summary>
        /// <param name="currentValues">Current pump values.</param>
        /// <returns>The equilibration step.</returns>
        private PELC200PumpStep CreateEquilibrationStep(Dictionary<TimeTableItem, double> currentValues)
        {
            // PELCON doesn't like if method starts with a 0 min step, so insert an equilibration step
            // with same settings as current step has
            PELC200PumpStep equilibrationStep = new PELC200PumpStep(); 
            if (currentValues != null && currentValues.Count > 0)
            {
                foreach (KeyValuePair<TimeTableItem, double> keyValuePair in currentValues)
                {
                    equilibrationStep.AddStep(new PELC200MethodStep(keyValuePair.Value, keyValuePair.Key));
                }
            }

            return equilibrationStep;

        }

        /// <summary>
        /// convert all gradient runs to a pumpmethod. If there is an error while checking the runcontext,
        /// the parameter hasError must be set to true
        /// </summary>
        /// <param name="rc">Run context.</param>
        /// <param name="hasError">True if an error occurred.</param>
        /// <returns>The created pump method.</returns>
        private PELC200Method CreateNewPumpMethod(IRunContext rc, out bool hasError)
        {
            hasError = false;
            PELC200Method method = new PELC200Method(m_MaxGradientSteps, m_NumberOfEluents);
            // use old limits in case they are not specified
            method.SetInitialPressureLimits(m_PressureMinimum, m_PressureMaximum);

            method.UpdatePressureLimitsFromRc(rc, m_PressureLowerLimit, m_PressureUpperLimit); // extract pressure limits of run context

            TimeTable table = CreateTimeTable(rc);
            method.TimeTable = table;

            double maxRuntime = PELC200Method.MaxRuntimeInMin;

            // Unlike CreateTimeTable, this loop does not check ProgramSteps for null.
            foreach (IProgramStep programStep in rc.ProgramSteps)
            {
                PELC200MethodStep progStep = null;
                
                // read property assignment steps 
                IPropertyAssignmentStep assignmentStep = programStep as IPropertyAssignmentStep;
                if ((assignmentStep != null) && IsPumpProperty(assignmentStep.Property))
                {
                     progStep = HandlePropertyAssignmentStep(assignmentStep);
                }

                // read all ramps: convert ramp to SMBuS steps
                IRampStep rampStep = programStep as IRampStep;
                if ((rampStep != null) && (rampStep.StartValue != null) && IsPumpProperty(rampStep.StartValue.Property))
                {
                    progStep = ProcessRampStep(rampStep);
                }

                // read StartFlow / StopFlow
                IBroadcastStep broadcastStep = programStep as IBroadcastStep;
                if (broadcastStep != null)
                {
                    if (broadcastStep.Broadcast == Broadcast.INJECT || broadcastStep.Broadcast == Broadcast.SAMPLEARRIVED)
                    {
                        // Analyst/Masslynx doesn't send this event
                        // in manual mode but directly a preflight event, 
                        // thus we don't need to take care of this
                        // for manual mode
                        method.AddInjectBroadCastStep(new PELC200PumpStep(true));
                    }
                }
                if (progStep != null) // Attention: No 'else' stands here for the next outer 'if'!
                {
                    // A step with a retention time past MaxRuntimeInMin is dropped with a warning;
                    // earlier steps are kept.
                    if (programStep.Retention.Minutes > maxRuntime) // past the pump will ignore information for next duration
                    {
                        m_MyDevice.AuditMessage(AuditLevel.Warning,
                          String.Format(CultureInfo.CurrentCulture, Res.ERR_TimeTooBig,
                          maxRuntime, programStep.Retention.Minutes));
                    }
                    else
                    {
                        method.AddMyMethodStepFromPgm(progStep);
                    }
                
                }
            }
            // if the pump is running in sequence and a new sequence is started, the status of the
            // pump changes to isequilibration. Therefore in the equilibration the
            // method would look like: <currentpos><methodstep><equilibratonstep
            // but the final pump-method should look like <currentpos><equilibration><methodstep>
            // therefore if a sequence is started an equilibration step should be added independant of the pump-status
            if (method.NeedToCreateEquilibrationStep())
            {
                Dictionary<TimeTableItem, double> currentValues = m_Status.GetCurrentValues();
                PELC200PumpStep equilibrationStep = CreateEquilibrationStep(currentValues);
                method.AddEquilibrationStep(equilibrationStep);
            }

            method.UpdatesCompleted();
            
            return method;
        }
        /// <summary>
        /// Check if given property is a valid pump symbol.
        /// </summary>
        /// <param name="property">Property to check.</param>
        /// <returns>True if it is pump flow symbol or pump eluent symbol, otherwise false.</returns>
        private bool IsPumpProperty(IProperty property)
        {
            if (property == null)
            {
                return false;
            }

            return (property == m_FlowHandler.FlowNominalProperty || IsComponentProperty(property));
            
        }
        /// <summary>
        /// checks wether the property is a componentproperty or not
        /// </summary>
        /// <param name="property">Property to check.</param>
        /// <returns>True if it is a component property.</returns>
        private bool IsComponentProperty(IProperty property)
        {
            return (GetComponentIndex(property) != null);
        }
        /// <summary>
        /// Gets the index of the component within all component properties.
        /// If the property is not a valid or no component property null is returned
        /// </summary>
        /// <param name="property">Property to look up.</param>
        /// <returns>Index of the component or null.</returns>
        private int? GetComponentIndex(IProperty property)
        {
            if ( property == null || m_FlowHandler == null || m_FlowHandler.ComponentProperties == null)
            {
                return null;
            }
            if (m_FlowHandler.ComponentProperties != null)
            {
                for (int n = 0; n < m_FlowHandler.ComponentProperties.Length; n++)
                {
                    if (m_FlowHandler.ComponentProperties[n] == property)
                    {
                        return n;
                    }
                }
            }
            return null;
        }

        private void IssueAddStepError()
        {
            m_MyDevice.AuditMessage(AuditLevel.Warning,
                           String.Format(CultureInfo.CurrentCulture, Res.ERR_AddStep, m_MaxGradientSteps));
        }

        private PELC200MethodStep HandlePropertyAssignmentStep(IPropertyAssignmentStep propertyAssignment)
        {
            if (propertyAssignment == null)
            {
                return null;
            }
           //////////////////////////////////////////////////////////////////////
            // Pump Isocratic flow handling
            int? index = GetEluentPropertyIndex(propertyAssignment.Property);
            if ((propertyAssignment.Property == m_FlowHandler.FlowNominalProperty
                || index != null))
            {
                IDoublePropertyValue startValue = propertyAssignment.Value as IDoublePropertyValue;
                if (startValue != null)
                {
                    // A missing value only causes a warning; the step is then skipped because null
                    // is returned.
                    if (startValue.Value == null)
                    {
                        string owner = startValue.Property.Owner.Name;
                        m_MyDevice.AuditMessage(AuditLevel.Warning, owner + ": " + Res.ERR_NoValueInPreflight);
                    }
                }
                // 0 is allowed for RunContext->Value
                if (startValue != null)
                {
                    if (startValue.Value != null)
                    {
                        if (m_PumpType == PumpType.Isocratic)
                        {
                            // For an isocratic pump, an assignment after time 0 is kept but raises
                            // a warning.
                            if (propertyAssignment.Retention.Minutes > 0)
                            {
                                m_MyDevice.AuditMessage(AuditLevel.Warning,
                                                        Res.ErrPropertyAtTimeNotZero);
                            }
                            //pump flow start
                            if (index == null)
                            {
                                return new PELC200MethodStep(propertyAssignment, TimeTableItem.Flow);
                            }

                            return new PELC200MethodStep(propertyAssignment, ConvertComponentIndex((int)index));
                        }
                        else
                        {
                            if (index == null)
                            {
                                return new PELC200MethodStep(propertyAssignment, TimeTableItem.Flow);
                            }

                            return new PELC200MethodStep(propertyAssignment, ConvertComponentIndex((int)index));
                        }
                    }
                }
            }
            return null;
        }

        private void SetPressureLimitsFromConfig()
        {
            PELC200Method method = new PELC200Method(m_MaxGradientSteps, m_NumberOfEluents);
            method.SetInitialPressureLimits(m_PressureMinimum, m_PressureMaximum);
            SetMethodPressureLimits(method);
        }
        /// <summary>
        /// Method which converts the value of PressureUom into "PSI" which is used in the Pelcon200 PelcomCm
        /// </summary>
        /// <param name="toConvert">Value in user pressure unit.</param>
        /// <returns>Value in PSI.</returns>
        internal double ConvertToPsi(double toConvert)
        {
            return m_UnitConverter.PhysUnitConvert(
                m_UnitConverter.PhysUnitFindLatin(m_PumpSpecification.PressureUnit), 
                UnitConversion.PhysUnitEnum.PSI, toConvert);
        }
        /// <summary>
        /// Convert directly to PressureUnit from pump status value PSI
        /// </summary>
        /// <param name="toConvert">Value in PSI.</param>
        /// <returns>Value in user pressure unit.</returns>
        internal double ConvertToUserPressureUnit(double toConvert)
        {
            return m_UnitConverter.PhysUnitConvert(
                UnitConversion.PhysUnitEnum.PSI, 
                m_UnitConverter.PhysUnitFindLatin(m_PumpSpecification.PressureUnit),
                toConvert);
        }
        /// <summary>
        /// Method which converts the value of signifier FlowUom into "ml/min" which is used in the Pelcon200 PelcomCm
        /// </summary>
        /// <param name="toConvert">Value in user flow unit.</param>
        /// <returns>Value in ml/min.</returns>
        internal double ConvertToMiliLiter(double toConvert)
        {
            return m_UnitConverter.PhysUnitConvert((m_UnitConverter.PhysUnitFindLatin(m_PumpSpecification.FlowUnit)),
                UnitConversion.PhysUnitEnum.ml_min, toConvert);
        }
        /// <summary>
        /// convert from Pelcon200 units to user defined units
        /// </summary>
        /// <param name="toConvert">Value in ml/min.</param>
        /// <returns>Value in user flow unit.</returns>
        internal double ConvertToUserFlowUnit(double toConvert)
        {
            return m_UnitConverter.PhysUnitConvert(
                UnitConversion.PhysUnitEnum.ml_min, 
                m_UnitConverter.PhysUnitFindLatin(m_PumpSpecification.FlowUnit),
                toConvert);
        }
        /// <summary>
        /// Create a new method step from a ramp step.
        /// If an error occurred, an error is issued and null is returned. 
        /// </summary>
        /// <param name="rampStep">Ramp step of the run context.</param>
        /// <returns>The created method step, otherwise null</returns>
        private PELC200MethodStep ProcessRampStep(IRampStep rampStep)
        {
            IDoublePropertyValue startValue = rampStep.StartValue as IDoublePropertyValue;
            if (startValue == null)
            {
                return null;   
            }
            if (startValue.Property == m_FlowHandler.FlowNominalProperty)
            {
                // For an isocratic pump the ramp still yields a step; only the warning is issued.
                if (m_PumpType == PumpType.Isocratic)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_GradientStepsNotSupported);
                }
                if (startValue.Value != null)
                {
                    return new PELC200MethodStep(rampStep, TimeTableItem.Flow);
                }
                m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_NoValueInPreflight);
            }
            else
            {
                int? optIndex = GetComponentIndex(startValue.Property);
                if (optIndex != null)
                {
                    if (m_PumpType == PumpType.Isocratic)
                    {
                        m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_GradientStepsNotSupported);
                    }
                    int index = (int)optIndex;
                    // A ramp on eluent A (index 0) returns null without a message; A is always
                    // derived from the other eluents.
                    if (index > 0)
                    {
                        if (startValue.Value != null)
                        {
                            return new PELC200MethodStep(rampStep, ConvertComponentIndex(index));
                        }
                        m_MyDevice.AuditMessage(AuditLevel.Warning, Res.ERR_NoValueInPreflight);
                    }
                }
            }

            return null;
        }
        private int? GetEluentPropertyIndex(IProperty property)
        {
            if ((property != null) && (m_FlowHandler != null) && (m_FlowHandler.ComponentProperties != null))
            {
                for (int i = 0; i < m_FlowHandler.ComponentProperties.Length; i++)
                {
                    if (m_FlowHandler.ComponentProperties[i] == property)
                    {
                        return i;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// converts the index of eluents to the time table index
        /// </summary>
        /// <param name="index">Index of the eluent.</param>
        /// <returns>The time table item.</returns>
        private TimeTableItem ConvertComponentIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return TimeTableItem.PercA;
                case 1:
                    return TimeTableItem.PercB;
                case 2:
                    return TimeTableItem.PercC;
                case 3:
                    return TimeTableItem.PercD;
                // Indexes above 3 have no eluent item and map to Unknown.
                default:
                    return TimeTableItem.Unknown;
            }
        }

        private void DumpPropertyAssignmentStep(IPropertyAssignmentStep assignmentStep)
        {
            if (assignmentStep != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Rt: {0}[min],  ", assignmentStep.Retention.Minutes);
                IDoublePropertyValue propertyValue = assignmentStep.Value as IDoublePropertyValue;
                if (propertyValue != null)
                {
                    if (propertyValue.Value != null)
                    {
                        string owner = propertyValue.Property.Owner.Name;
                        sb.AppendFormat("{0} value: {1}", owner, propertyValue.Value);
                    }
                }
            }
        }
        private void DumpRampStep(IRampStep ramStep)
        {
            if (ramStep != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Rt: {0}[min],  duration: {1}[min]   ", ramStep.Retention.Minutes, ramStep.Duration.Minutes);
                IDoublePropertyValue startValue = ramStep.StartValue as IDoublePropertyValue;
                IDoublePropertyValue endValue = ramStep.EndValue as IDoublePropertyValue;
                if (startValue != null)
                {
                    if (startValue.Value != null)
                    {
                        string owner = startValue.Property.Owner.Name;
                        sb.AppendFormat("{0} start value: {1}   ", owner, startValue.Value);
                    }
                }
                if (endValue != null)
                {
                    if (endValue.Value != null)
                    {
                        string owner = endValue.Property.Owner.Name;
                        sb.AppendFormat("{0} end value: {1}", owner, endValue.Value);
                    }
                }

            }

        }
        #endregion

        #region variables
        /// <summary>
        /// Thread will sleep for this count of milliseconds.
        /// This value calls a refresh for pump status periodically. 
        /// </summary>
        private const int StatusUpdateInterval = 200; // in milliseconds 
        
        private PELC200Status m_Status;

        private readonly int m_MaxGradientSteps; // due to the Pelcon200 manual only 20 steps are allowed.
        /// <summary>
        /// Time for first step. If this value is changed to a value greater than 0 e.g.to 20 millisec,
        /// then the pelcon200 doesn't work anymore.
        /// </summary>
        internal static readonly double Step0TimeInMin = 0;
        /// <summary>
        /// Device of Pelcon200 pump operating in Chromeleon.
        /// </summary>
        private IDevice m_MyDevice;
        /// <summary>
        /// Driver of this device.
        /// </summary>
        private readonly PELC200PumpDriver m_MyDriver;
        /// <summary>
        /// Flag indicating if under demo mode is on or off.
        /// </summary>
        private readonly bool m_DemoMode;
        /// <summary>
        /// Flag indicating if driver is connected to pump.
        /// </summary>
        private bool m_Connected = false;
        /// <summary>
        /// Critical section instance used by this whole file to ensure thread-safe data access.
        /// </summary>
        private readonly CriticalSection m_Wh;
        /// <summary>
        /// Model number of pump is the standard property No 1.
        /// </summary>
        private IStringProperty m_ModelNoProperty;
        /// <summary>
        /// Firmware version of pump is the standard property No 3.
        /// </summary>
        private IStringProperty m_FirmwareVersionProperty;
        /// <summary>
        /// Ready-Property is the standard property No. 4.
        /// </summary>
        private IIntProperty m_ReadyProperty;
        /// <summary>
        /// Property indicating whether an iso or a gradient pump is used.
        /// </summary>
        private IIntProperty m_IsoPumpProperty;
        /// <summary>
        /// Flow handler symbol of pump.
        /// </summary>
        private IFlowHandler m_FlowHandler;
        /// <summary>
        /// Struct variable holding the pressure symbols of pump.
        /// </summary>
        private IStruct m_PressureStruct;
        /// <summary>
        /// Pressure symbol of pump.
        /// </summary>
        private IDoubleProperty m_PressureValue;
        /// <summary>
        /// Lower pressure limit symbol of pump.
        /// </summary>
        private IDoubleProperty m_PressureLowerLimit;
        /// <summary>
        /// Upper pressure limit symbol of pump.
        /// </summary>
        private IDoubleProperty m_PressureUpperLimit;
        /// <summary>
        /// String variable to gain insight into manual commands.
        /// </summary>
        private IStringProperty m_ManualCommand;
        /// <summary>
        /// Flow value as a double variable.
        /// </summary>
        private double m_Flow = 0.1;
        /// <summary>
        /// Eluent values as a double array.
        /// </summary>
        private double[] m_Eluents = null;
        /// <summary>
        /// Lower pressure limit as a double variable.
        /// </summary>
        private double m_PressureMinimum;
        /// <summary>
        /// Upper pressure limit as a double variable.
        /// </summary>
        private double m_PressureMaximum;
        /// <summary>
        /// Background thread which periodically asks the pump for its
        /// conditions.
        /// </summary>
        private Thread m_WorkerThread;

        /// <summary>
        /// Number of Eluents actually used by this device. It should always be a minimum
        /// of 1 since it is the Pump property not the channels.2 is important for LC200.
        /// </summary>
        private readonly int m_NumberOfEluents;
        /// <summary>
        /// This method is not really downloaded to the pump, instead this method is used
        /// to set up the demo pump after the initial start.
        /// </summary>
        private PELC200Method m_PumpMethodJustForDemoMode = null;
        /// <summary>
        /// This is the specification according to which the Pelcon200 pump is set up in
        /// the factory setting(f.i. flow range)
        /// </summary>
        private readonly PELC200PumpSpecification m_PumpSpecification;
        /// <summary>
        /// This variable is used for converting the user units for pressure and flow into Pelcon200
        /// units and back.
        /// </summary>
        private readonly UnitConversion m_UnitConverter;

        private double m_FlowToPressureFactorForDemoMode;

        private readonly PumpType m_PumpType;

        /// <summary>
        /// Format of the flow values sent to the pump; set at object creation depending on micro pump or not.
        /// </summary>
        private readonly string m_FormatFlow;

        /// <summary>
        /// this variable is set from the property which holds the backup of the last run of sequence
        /// </summary>
        private PELC200Method m_lastSampleOrEmergencyMethod;

        /// <summary>
        /// Set by OnDisconnect and by the worker itself after repeated communication errors. The
        /// worker clears it when it starts.
        /// </summary>
        internal bool ThreadBreak { get; set; }// signal to worker thread to stop

        #region SVariables
        /// <summary>
        /// delimiter chars  needed to split strings
        /// </summary>
        private readonly static char[] DelimiterChars = new char[] { ',' };
        /// <summary>
        /// Used in demo mode as a counter to control the progress of the time processing.
        /// This variable is manipulated only from 'Thread.WorkerThreadBody().
        /// </summary>
        private int m_StepCounter;
        #endregion
        #endregion
    }
}
