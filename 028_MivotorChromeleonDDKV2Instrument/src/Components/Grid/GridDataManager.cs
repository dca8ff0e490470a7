/*
 * Wraps an editor component and its method for the grid. It resolves the method's retention-time
 * property once, then uses that property to parse and format times in minutes and to build numeric
 * time values. It also finds, creates, attaches and removes symbol steps on the method's time
 * steps, matching times by exact value in minutes.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using System;
	using System.Collections.Generic;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
	using Mivotor.Chromeleon.DDK.V2.Symbols;
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

	public class GridDataManager
	{
		public const double InitialTime = double.NegativeInfinity;

		private readonly IEditMethod m_EditMethod;
		private readonly IEditorComponent m_Component;
		/// <summary>
		/// Looked up by name in the method's symbol table. If that child is not an
		/// INumericProperty, the cast yields null and reading DataType on the next line throws.
		/// </summary>
		private readonly INumericProperty m_RetentionTimeProperty;
		private readonly ITypeNumeric m_RetentionTimeType;

		/// <summary>
		/// Delegates to the two-argument constructor, passing the component's own edit method.
		/// </summary>
		public GridDataManager(IEditorComponent component) : this(component, component.EditMethod)
		{
			if (component == null)
			{
				throw new ArgumentNullException("component");
			}

			m_Component = component;
			m_EditMethod = component.EditMethod;
			m_RetentionTimeProperty = m_EditMethod.SymbolTable.Child("System.Retention") as INumericProperty;
			m_RetentionTimeType = m_RetentionTimeProperty.DataType;
		}

		public GridDataManager(IEditorComponent component, IEditMethod method)
		{
			if (component == null)
			{
				throw new ArgumentNullException("component");
			}

			if (method == null)
			{
				throw new ArgumentNullException("method");
			}

			m_Component = component;
			m_EditMethod = method;
			m_RetentionTimeProperty = m_EditMethod.SymbolTable.Child("System.Retention") as INumericProperty;
			m_RetentionTimeType = m_RetentionTimeProperty.DataType;
		}

		public IEditMethod EditMethod
		{
			get { return m_EditMethod; }
		}

		public bool IsWizardMode
		{
			get { return m_EditMethod.Mode == EditMode.Wizard; }
		}

		public INumericProperty RetentionTimeProperty
		{
			get { return m_RetentionTimeProperty; }
		}

		public ITypeNumeric RetentionTimeType
		{
			get { return m_RetentionTimeType; }
		}

		public INumericSymbolValue CreateNumericTypeForTime(double time)
		{
			// Builds a fresh value from the retention property and sets it to the given minutes.
			var retVal = m_RetentionTimeProperty.CreateSymbolValue(false) as INumericSymbolValue;
			retVal.Value = time;
			return retVal;
		}

		/// <summary>
		/// On failure the returned result reports it and time is set to MethodTime.Zero, so callers
		/// must check Success rather than the time.
		/// </summary>
		public ParseResult ParseTimeValue(string timeInMinutes, out MethodTime time)
		{
			double? value;
			var result = m_RetentionTimeType.TryParse(timeInMinutes, out value, FormatInfo.DefaultFormat, false);
			if (result.Success)
			{
				time = MethodTime.FromMinutes(value.Value);
			}
			else
			{
				time = MethodTime.Zero;
			}
			return result;
		}

		public string FormatTimeInMinutes(MethodTime time)
		{
			// The initial time is shown as a resource text instead of a number.
			if (time.IsInitial)
			{
				return Resources.InitialTime;
			}

			return m_RetentionTimeType.ToString(time.Minutes, FormatInfo.DefaultFormat);
		}

		/// <summary>
		/// Calls Remove on each step; the collection passed in is not modified here.
		/// </summary>
		public static void RemoveSymbolSteps(ICollection<ISymbolStep> stepsToRemove)
		{
			if (stepsToRemove == null)
			{
				throw new ArgumentNullException("stepsToRemove");
			}

			foreach (var step in stepsToRemove)
			{
				step.Remove();
			}
		}

		/// <summary>
		/// Scans every stage and time step for steps of this symbol at exactly this minute value,
		/// compared with ==. The last match found is returned and every earlier match is added to
		/// other. Example: matches A, B and C in that order return C and add A and B.
		/// </summary>
		public ISymbolStep FindLastSymbolStep(double time, ISymbol symbol, IList<ISymbolStep> other)
		{
			if (symbol == null)
			{
				throw new ArgumentNullException("symbol");
			}

			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			ISymbolStep result = null;
			foreach (IStage stage in m_EditMethod.Stages)
			{
				foreach (ITimeStep timeStep in stage.TimeSteps)
				{
					if (timeStep.Time.Minutes == time)
					{
						foreach (var symbolStep in timeStep.SymbolSteps)
						{
							if (symbol == symbolStep.Symbol)
							{
								if (result != null)
								{
									other.Add(result);
								}
								result = symbolStep;
							}
						}
					}
				}
			}
			return result;
		}

		public ISymbolStep CreateSymbolStep(ISymbol symbol)
		{
			return m_Component.CreateStep(symbol);
		}

		public void AttachSymbolStep(double time, ISymbolStep step)
		{
			if (step == null)
			{
				throw new ArgumentNullException("step");
			}

			// Finds or creates the time step at this minute value and adds the step to it.
			m_EditMethod.GetOrCreateTimeStep(MethodTime.FromMinutes(time)).SymbolSteps.Add(step);
		}
	}
}
