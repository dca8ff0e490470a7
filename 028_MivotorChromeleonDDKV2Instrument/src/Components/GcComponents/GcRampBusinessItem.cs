using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
	/// <summary>
	/// One row of the ramp table. Rows are chained through predecessor and successor, and each
	/// row's times start at its predecessor's end time.
	/// </summary>
	internal class GcRampBusinessItem
	{
		#region private members

		// Step references for Time, Target and (Steps/min)
		private IPropertyStep m_RampStep;
		private IPropertyStep m_HoldStep;
		// step references for hold
		private ITimeStep m_RampTimeStep;
		private ITimeStep m_HoldTimeStep;
		// The business object of the current instance
		private readonly GradientItemValues m_GradientItems;
		// The grid items representing this instance's gradient values as displayed in the grid
		private readonly IList<NumericDisplayItem> m_Row;
		// A reference to the next time-/gradient segment item object in the ramp list
		private GcRampBusinessItem m_Successor;
		// A reference to its predecessor in the ramp 
		private GcRampBusinessItem m_Predecessor;
		// A reference to the list containing this item ("parent")
		private readonly GcRampBusinessItemCollection m_List;
		// Reference to the calculator which is the calculation backend for this item
		private readonly RampCalculator m_Calculator;
		// A reference to the Retention time cell in the grid
		private readonly TextItemAdv m_RetentionTimeCell;

		// Indices into the time array for ramp and hold
		private const int RampTimeStampIndex = 0;
		private const int HoldTimeStampIndex = 1;

		// The sum of durations of this item's gradient segments
		private double m_TotalStepDuration;

		#endregion

		#region constructor

		/// <summary>
		/// Constructor for <see cref="T:GcRampBusinessItem"/>
		/// </summary>
		/// <param name="row">The grid items containing that row of gradient values per structure</param>
		/// <param name="itemValues">The gradient values of this row, or null to take them from the grid items</param>
		/// <param name="owner">The parent information object</param>
		/// <param name="predecessor">The predecessor item in the gradient value list</param>
		internal GcRampBusinessItem(IEnumerable row, GradientItemValues itemValues, GcRampBusinessItemCollection owner, GcRampBusinessItem predecessor)
		{
			if (row == null)
			{
				throw new ArgumentException("row");
			}
			m_Row = row.OfType<NumericDisplayItem>().ToList();
			if (m_Row.Count == 0)
			{
				throw new ArgumentException("Row does not contain supported elements of type NumericDisplayItem");
			}
			List<TextItemAdv> retentionTimeCellItems = row.OfType<TextItemAdv>().ToList();
			if (retentionTimeCellItems.Count > 0)
			{
				m_RetentionTimeCell = retentionTimeCellItems.ElementAt(RampTimeStampIndex);
			}
            m_List = owner;

            // Cells without a value are left unset in the new values object.
            if (itemValues == null)
            {
                // create a new values business item if none available
                m_GradientItems = new GradientItemValues();
                foreach (NumericDisplayItem numItem in m_Row)
                {
                    if (numItem.ValueAsDouble.HasValue)
                        m_GradientItems.SetValue(numItem.RampItem, numItem.ValueAsDouble.Value);
                }
            }
            else
            {
                m_GradientItems = itemValues;
            }

            foreach (NumericDisplayItem item in m_Row)
            {
                item.NumericDisplayItemValueChanged += NumericDisplayItemValueChanged;
            }

			m_Calculator = m_List.Calculator;
			m_Predecessor = predecessor;

			m_RampStep = m_GradientItems.RamStep;
			m_HoldStep = m_GradientItems.HoldStep;

			if (m_RampStep != null)
				m_RampTimeStep = m_RampStep.TimeStep;
			if (m_HoldStep != null)
				m_HoldTimeStep = m_HoldStep.TimeStep;

			// Runs even when Update is skipped, so the end time and retention cell are ready for
			// successors.
			ComputeTimeForSteps();

			// The method is changed only in Direct mode, or in view mode when script changes are
			// allowed.
			if(m_List.Method.Mode == EditMode.Direct || (m_List.Method.Mode == EditMode.ViewMethod && m_List.AllowScriptChanges))
				Update();
		}
		#endregion


		#region public methods

		private void NumericDisplayItemValueChanged(double? value, RampItem ri)
		{
			if (value.HasValue)
			{
				m_GradientItems.SetValue(ri, value.Value);
			}
			m_List.ScriptCanBeChanged();
			Update();
		}

		internal void Dispose()
		{
			DeleteSteps();

			foreach (NumericDisplayItem item in m_Row)
			{
				item.Dispose();
			}
		}
		/// <summary>
		///     Updates to the new successor
		/// </summary>
		/// <param name="successor"></param>
		internal void UpdateSuccessor(GcRampBusinessItem successor)
		{
			m_Successor = successor;
		}

		/// <summary>
		///     Updates to the new predecessor
		/// </summary>
		/// <param name="predecessor"></param>
		internal void UpdatePredecessor(GcRampBusinessItem predecessor)
		{
			m_Predecessor = predecessor;
		}

		/// <summary>
		///		Triggers all values to update and have the complete following update to the successor (thus ripple the update through the complete list)
		/// </summary>
		internal void UpdateSteps()
		{
			Update();
		}
		#endregion

		#region private methods

		/// <summary>
		///     Real update method - only updates values if editing is allowed
		/// </summary>
		private void Update()
		{
			DumpItem("Before Update: ");

			// Times and the retention cell are refreshed before the AllowScriptChanges check, so
			// the display updates even when no steps are written.
			double?[] computedTimes = ComputeTimeForSteps();

			if (!m_List.AllowScriptChanges)
				return;

			// Old steps are removed before the null check, so a row that has become invalid leaves
			// no steps behind.
			DeleteSteps();

			if (computedTimes == null)
			{
				if (m_Successor != null)
				{
					m_Successor.UpdateSteps();
				}
				return;
			}

			if (computedTimes[RampTimeStampIndex] != null)
			{
				CreateStep(computedTimes[RampTimeStampIndex].Value, true);
			}
			if (computedTimes[HoldTimeStampIndex] != null)
			{
				// the initial item block needs special treatment
				if (m_GradientItems.InitialStep)
				{
					CreateStepOverInject(computedTimes[HoldTimeStampIndex].Value);
				}
				else
				{
					CreateStep(computedTimes[HoldTimeStampIndex].Value, false);
				}
			}

			DumpItem("After Update: ");

			// update successor if it is available
			if (m_Successor != null)
			{
				// Each successor rebuilds its steps from this row's new end time. The update
				// recurses once per following row.
				m_Successor.UpdateSteps();
			}

		}
		/// <summary>
		///     Computes the step values for all Ramp-/Timeitems of this row
		/// </summary>
		private double?[] ComputeTimeForSteps()
		{
			double rampDuration = 0;
			double predTargetValue = 0;

			m_TotalStepDuration = 0;

			if (m_Predecessor != null)
			{
				predTargetValue = m_Predecessor.GetTargetValue();

				// If the predecessor already ends past the maximum, this row writes no steps.
				m_TotalStepDuration = m_Predecessor.GetEndTime(); //init with previous time (which is the total duration of this item)
				if (m_TotalStepDuration > m_List.MaxRampTime)
				{
					return null;
				}
				// The 5e-323 bound tests for zero. A row with the predecessor's target and no hold
				// produces no steps.
				if (Math.Abs(predTargetValue - m_GradientItems.TargetValue) < 5e-323 && Math.Abs(m_GradientItems.Holdtime) < 5e-323)
				{
					return null;
				}

				// early validation for negative gradients (returns only if active, as specified by protocol rules)
				if (m_Calculator.RampAttributes.CoolingRateMax.HasValue)
				{
					// normal mode
					if (m_GradientItems.RateWasSet && (m_GradientItems.TargetValue - predTargetValue) < 0 && m_GradientItems.Rate > m_Calculator.RampAttributes.CoolingRateMax.Value)
					{
						m_List.SetGridError(GcResources.ErrNegativeGradientNotSupported);
						return null;
					}

					m_List.ResetGridError();
				}
			}

			// Holds the ramp and hold durations in minutes, which are turned in place into
			// cumulative end times. Example: a predecessor ending at 5 with ramp 3 and hold 2
			// gives [8, 10]. The total becomes 10 and rampDuration 5.
			double?[] duration = m_Calculator.ComputeTimeStepFromRow(m_GradientItems, predTargetValue);

			// calculate step times
			if (duration != null)
			{
				// update duration for cumulated view (based on own previous duration + row's predecessor's)
				if (duration[RampTimeStampIndex].HasValue)
				{
					double endtime = duration[RampTimeStampIndex].Value;
					m_TotalStepDuration += endtime;
					rampDuration = endtime;

					duration[RampTimeStampIndex] = m_TotalStepDuration;

					if (m_RetentionTimeCell != null)
					{
						m_RetentionTimeCell.UpdateAndFormatCellValue(duration[RampTimeStampIndex]);
					}
				}
				if (duration[HoldTimeStampIndex].HasValue)
				{
					double endtime = duration[HoldTimeStampIndex].Value;
					m_TotalStepDuration += endtime;
					rampDuration += endtime;

					duration[HoldTimeStampIndex] = m_TotalStepDuration;

					// When a hold exists, the cell ends up showing the hold end time rather than
					// the ramp end time.
					if (m_RetentionTimeCell != null)
					{
						m_RetentionTimeCell.UpdateAndFormatCellValue(duration[HoldTimeStampIndex]);
					}
				}

				// An overlong total only flags the grid and steps are still written. An overlong
				// duration for this row marks its cells and writes nothing.
				if (m_Calculator.RoundTime(m_TotalStepDuration) > m_List.MaxRampTime)
				{
					m_List.SetGridError(GcResources.ErrMaxRampTimeToHigh);
				}
				else
				{
					m_List.ResetGridError();
				}

				if (m_Calculator.RoundTime(rampDuration) > m_List.MaxRampTime)
				{
					foreach (NumericDisplayItem item in m_Row)
					{
						item.ConstraintError.SetError(GcResources.ErrMaxRampTimeToHigh);
					}

					return null;
				}
				else
				{

					foreach (NumericDisplayItem item in m_Row)
					{
						// Only the error set here is cleared; other constraint errors stay.
						if (item.ConstraintError.ErrorMessage == GcResources.ErrMaxRampTimeToHigh)
						{
							item.ConstraintError.ResetError();
						}
					}
				}
			}
			return duration;
		}

		/// <summary>
		///     Deletes all currently set or calculated steps for ramp and hold item
		/// </summary>
		private void DeleteSteps()
		{
			// When editing is not allowed the step references are kept, so existing steps remain
			// in the method.
			if (m_List.Method == null || m_List.Method.IsDeviceViewSessionOpen == false || !m_List.AllowScriptChanges)
				return;

			if (m_RampStep != null)
			{
				GcHelper.RemoveStep(m_RampStep, m_List.Method);
				m_RampStep = null;
				m_RampTimeStep = null;
			}

			if (m_HoldStep != null)
			{
				GcHelper.RemoveStep(m_HoldStep, m_List.Method);
				m_HoldTimeStep = null;
				m_HoldStep = null;
			}

            m_GradientItems.ClearDuplicates();

		}

        internal bool IsBelongingToRow(IVirtualItem[] row)
        {
            List<NumericDisplayItem> item = row.OfType<NumericDisplayItem>().ToList();
            // False for a row with no NumericDisplayItem. Otherwise true only if all of them
            // belong to this item.
            return item.Count > 0 && item.All(elem => m_Row.Contains(elem));
        }

		/// <summary>
		///     Creates a step for ramp and / or hold as defined - if possible within the method context
		/// </summary>
		/// <param name="time">time stamp for step</param>
		/// <param name="ramp">true: Ramp Step, false: Hold step</param>
		private void CreateStep(double time, bool ramp)
		{
			if (!m_List.Method.IsDeviceViewSessionOpen)
				return;

			if (ramp) //ramp step
			{
				// GetOrCreateTimeStep lets rows that end at the same time share a time step. Both
				// ramp and hold steps carry the row's target value.
				m_RampTimeStep = m_List.Method.GetOrCreateTimeStep(MethodTime.FromMinutes(time));
				if (m_RampTimeStep != null)
				{
					m_RampStep = m_List.Method.CreateStep(m_List.Property, m_List.Component) as IPropertyStep;
					if (m_RampStep != null)
					{
						((m_RampStep.SymbolValue as INumericSymbolValue)).Value = m_GradientItems.TargetValue;
						m_RampTimeStep.SymbolSteps.Add(m_RampStep);
					}
				}
			}
			else //hold bit
			{
				m_HoldTimeStep = m_List.Method.GetOrCreateTimeStep(MethodTime.FromMinutes(time));
				if (m_HoldTimeStep != null)
				{
					m_HoldStep = m_List.Method.CreateStep(m_List.Property, m_List.Component) as IPropertyStep;
					if (m_HoldStep != null)
					{
						((m_HoldStep.SymbolValue as INumericSymbolValue)).Value = m_GradientItems.TargetValue;
						m_HoldTimeStep.SymbolSteps.Add(m_HoldStep);
					}
				}
			}
		}

		// creates step for over inject mode
		private void CreateStepOverInject(double time)
		{
			// Any exception leaves the steps partly created, and references may point to them.
			try
			{
				IStage initialStage = m_List.Method.Stages.GetStage(SeparationMethodStage.Initial, true);

				m_RampTimeStep = initialStage.TimeSteps.GetOrCreateTimeStep(MethodTime.Zero);
				if (m_RampTimeStep != null)
				{
					m_RampStep = m_List.Method.CreateStep(m_List.Property, m_List.Component) as IPropertyStep;
					if (m_RampStep != null)
					{
						((m_RampStep.SymbolValue as INumericSymbolValue)).Value = m_GradientItems.TargetValue;
						m_RampTimeStep.SymbolSteps.Add(m_RampStep);
					}
				}
				IStage holdStage = m_List.Method.Stages.GetStage(SeparationMethodStage.OverlapInjectGradient, true);
				m_HoldTimeStep = holdStage.TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(time));
				if (m_HoldTimeStep != null)
				{
					m_HoldStep = m_List.Method.CreateStep(m_List.Property, m_List.Component) as IPropertyStep;
					if (m_HoldStep != null)
					{
						((m_HoldStep.SymbolValue as INumericSymbolValue)).Value = m_GradientItems.TargetValue;
						m_HoldTimeStep.SymbolSteps.Add(m_HoldStep);
					}
				}
			}
			catch (Exception)
			{
				// do nothing - value is just not set correctly.
			}
			
		}
		#endregion


		#region internal methods

		internal double GetTargetValue()
		{
			return m_GradientItems.TargetValue;
		}

		/// <summary>
		/// Value from the latest ComputeTimeForSteps. Zero if that call returned before adding
		/// durations.
		/// </summary>
		internal double GetEndTime()
		{
			return m_TotalStepDuration;
		}

		#endregion

        private void DumpItem(string s)
        {
        }

	}
}
