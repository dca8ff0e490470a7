using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
	/// <summary>
	///  This is designed as a 'helper' class for the GcRampBusinessItem class.
	/// </summary>
	internal class GcRampBusinessItemCollection
	{
		#region Fields(private)

		private readonly List<GcRampBusinessItem> m_ListOfBusinessItems;
		private readonly IEditMethod m_Method;
		private readonly IEditorComponent m_EditorComponent;
		private readonly int m_PropertyOffset; // index property in the grid
		private readonly int m_NumberOfItemsInRow;
		private IProperty m_Property;
		private readonly RampCalculator m_Calculator;
		private bool m_AllowScriptChanges;
		private double m_MaxRampTime;
		private readonly GcRampGrid m_Grid;

		#endregion Fields

		#region Constructors()

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="component">Component:Mandatory, Must not be null</param>
		/// <param name="propertyOffsetInGrid">index of the property in the grid</param>
		/// <param name="numberOfItemsInRow">number of items(columns) in one row</param>
		/// <param name="calc">calculator object for timestep-calculations</param>
		/// <param name="grid">Ramp grid object that displays all steps</param>
		internal GcRampBusinessItemCollection(IEditorComponent component, int propertyOffsetInGrid, int numberOfItemsInRow, RampCalculator calc, GcRampGrid grid)
		{
			m_ListOfBusinessItems = new List<GcRampBusinessItem>();
			// Throws ArgumentException rather than ArgumentNullException when component is null.
			if (component == null)
			{
				throw new System.ArgumentException("component");
			}

			m_EditorComponent = component;
			m_Method = component.EditMethod;
			m_PropertyOffset = propertyOffsetInGrid;
			m_NumberOfItemsInRow = numberOfItemsInRow;
			m_Calculator = calc;
			m_AllowScriptChanges = false;
			m_Grid = grid;
		}

		#endregion Constructors

		#region Properties()

		internal IProperty Property
		{
			get
			{
				return m_Property;
			}
		}

		internal IEditorComponent Component
		{
			get
			{
				return m_EditorComponent;
			}
		}

		internal IEditMethod Method
		{
			get
			{
				return m_Method;
			}
		}

		internal int PropertyOffset
		{
			get
			{
				return m_PropertyOffset;
			}
		}

		internal int NumberOfItemsInRow
		{
			get
			{
				return m_NumberOfItemsInRow;
			}
		}

		internal int Count
		{
			get
			{
				if (m_ListOfBusinessItems == null)
				{
					return 0;
				}
				else
				{
					return m_ListOfBusinessItems.Count;
				}
			}
		}

		internal RampCalculator Calculator
		{
			get
			{
				return m_Calculator;
			}
		}

		internal double MaxRampTime
		{
			get
			{
				return m_MaxRampTime;
			}
		}

		internal bool AllowScriptChanges
		{
			get
			{
				return m_AllowScriptChanges;
			}
		}

		#endregion Properties

		#region Methods(internal)

		/// <summary>
		/// Preparation for processing data
		/// </summary>
		/// <param name="property">Gradient property to be edited</param>
		/// <param name="maxRampTime">maximum ramp time for ramp relation (set method time)</param>
		internal void Init(IProperty property, double maxRampTime)
		{
			// Unlike Clear, this drops the items without disposing them and leaves the grid error
			// as it is.
			m_Property = property;
			m_MaxRampTime = maxRampTime;
			m_ListOfBusinessItems.Clear();
			m_AllowScriptChanges = false;
		}

		internal void Clear()
		{
			if (m_ListOfBusinessItems != null)
			{
				foreach (GcRampBusinessItem item in m_ListOfBusinessItems)
				{
					item.Dispose();
				}

				m_ListOfBusinessItems.Clear();
			}

			m_AllowScriptChanges = false;
			ResetGridError();
		}

		/// <summary>
		/// Removes an entry from the collection
		/// </summary>
		/// <param name="row">Row(-collection) that should be deleted</param>
		internal void DeleteBusinessItem(IVirtualItem[] row)
		{
			if (m_ListOfBusinessItems == null || m_ListOfBusinessItems.Count == 0)
			{
				return;
			}

			GcRampBusinessItem removableObject = null;
			// Only the first item that matches the row is removed.
			foreach (GcRampBusinessItem item in m_ListOfBusinessItems)
			{
				if (item.IsBelongingToRow(row))
				{
					removableObject = item;
					break;
				}
			}

			if (null != removableObject)
			{
				try
				{
					// update row predecessor and successor reference
					int idx = m_ListOfBusinessItems.IndexOf(removableObject);
					// Neighbours are relinked before removal. With a single item there is no
					// neighbour, and the exception this raises is swallowed so the item is still
					// removed and disposed.
					if (idx == 0)
					{
						// first entry -> remove
						m_ListOfBusinessItems[idx + 1].UpdatePredecessor(null);
					}
					else if (idx == m_ListOfBusinessItems.Count - 1)
					{
						// last entry -> remove
						m_ListOfBusinessItems[idx - 1].UpdateSuccessor(null);
					}
					else
					{
						// somewhere in the middle
						// countereppart's successor now points to the predecessor
						m_ListOfBusinessItems[idx + 1].UpdatePredecessor(m_ListOfBusinessItems[idx - 1]);
						// predecessor's successor now points to the counterpart
						m_ListOfBusinessItems[idx - 1].UpdateSuccessor(m_ListOfBusinessItems[idx + 1]);
					}
				}
				catch (Exception)
				{
				}

				// remove the object from list
				if (m_ListOfBusinessItems != null)
				{
					m_ListOfBusinessItems.Remove(removableObject);
				}

				removableObject.Dispose();
			}
		}

		/// <summary>
		/// Appends a new entry to the collection
		/// </summary>
		/// <param name="row">object array that represents a row in the grid</param>
		/// <param name="itemValues">All intrinsic data of the values in the grid</param>
		internal void AddElement(IVirtualItem[] row, GradientItemValues itemValues)
		{
			if (row != null && m_ListOfBusinessItems != null)
			{
				GcRampBusinessItem predecessor = null;
				if (m_ListOfBusinessItems.Count > 0)
				{
					predecessor = m_ListOfBusinessItems[m_ListOfBusinessItems.Count - 1];
				}

				// The predecessor is the current last item. It is passed in before the new item is
				// added, and the successor links are then set in both directions.
				GcRampBusinessItem tmp = new GcRampBusinessItem(row, itemValues, this, predecessor);

				// set the the counterpart's successor to null and the predecessor's successor to the counterpart
				m_ListOfBusinessItems.Add(tmp);
				tmp.UpdateSuccessor(null); // set successor of the new item in the list to null
				if (predecessor != null)
				{
					predecessor.UpdateSuccessor(tmp); // the successor is the more recent item
				}
			}
		}

		/// <summary>
		/// Inserts the first item with math.nan time
		/// </summary>
		/// <param name="row">object array that represents a row in the grid</param>
		/// <param name="targetValue">start of the ramp</param>
		internal void InsertFirstElement(IVirtualItem[] row, double targetValue)
		{
			if (row != null && m_ListOfBusinessItems != null)
			{
				// first initial element is always nan time
				GradientItemValues itemValues = new GradientItemValues(true) { TargetValue = targetValue };
				// The first row never has a predecessor, and no existing item is relinked to it.
				GcRampBusinessItem tmp = new GcRampBusinessItem(row, itemValues, this, null);

				// only add element to the collection, no further actions needed
				m_ListOfBusinessItems.Add(tmp);
				tmp.UpdateSuccessor(null); // set successor of the new item in the list to null
			}
		}

		internal void ScriptCanBeChanged()
		{
			// Only the first call after Init or Clear refreshes the steps of all items. Later
			// calls do nothing until one of those resets the flag.
			if (!AllowScriptChanges && m_ListOfBusinessItems != null)
			{
				m_AllowScriptChanges = true;
				foreach (GcRampBusinessItem item in m_ListOfBusinessItems)
				{
					item.UpdateSteps();
				}
			}
		}

		/// <summary>
		/// Inserts an entry at position idx
		/// </summary>
		/// <param name="idx">position, where the element shloud be inserted</param>
		/// <param name="row">object array that represents a row in the grid</param>
		/// <param name="itemValues">All intrinsic data of the values in the grid</param>
		internal void InsertElement(int idx, IVirtualItem[] row, GradientItemValues itemValues)
		{
			if (row == null || m_ListOfBusinessItems == null)
			{
				return;
			}

			// An index at or past the end appends.
			if (m_ListOfBusinessItems.Count <= idx)
			{
				AddElement(row, itemValues);
				return;
			}

			// An index of zero or less inserts nothing when items already exist.
			if (idx > 0)
			{
				GcRampBusinessItem predecessor = m_ListOfBusinessItems[idx - 1];
				GcRampBusinessItem successor = m_ListOfBusinessItems[idx];

				GcRampBusinessItem newItem = new GcRampBusinessItem(row, itemValues, this, predecessor);

				m_ListOfBusinessItems.Insert(idx, newItem);
				if (predecessor != null)
				{
					predecessor.UpdateSuccessor(newItem);
				}

				newItem.UpdateSuccessor(successor);
				if (successor != null)
				{
					successor.UpdatePredecessor(newItem);
				}
			}
		}

		internal void SetGridError(string s)
		{
			if (m_Grid != null)
			{
				m_Grid.SetError(s);
			}
		}

		internal void ResetGridError()
		{
			if (m_Grid != null)
			{
				m_Grid.ResetError();
			}
		}

		/// <summary>
		/// Returns the last measured retention time in minutes
		/// </summary>
		/// <returns>Last measured retention time</returns>
		internal double GetMaxRetentionTime()
		{
			if (m_ListOfBusinessItems == null)
			{
				return 0.0;
			}
			int count = m_ListOfBusinessItems.Count;
			if (0 >= count)
			{
				return 0.0;
			}

			count--;
			try
			{
				// Takes the end time of the last item. Returns 0 when there are no items or when
				// reading it throws.
				return m_ListOfBusinessItems[count].GetEndTime();
			}
			catch (Exception)
			{
				return 0.0;
			}
		}

		#endregion Methods
	}

	/// <summary>
	/// Access-Data for the numeric columns
	/// </summary>
	internal class NumericItemDescription
	{
		#region Fields(private)

		private readonly double m_Min;
		private readonly double m_Max;
		private readonly int m_Digits;
		private readonly string m_Unit;
		private readonly string m_HelpText;
		private readonly double m_DefaultValue;
		private readonly RampItem m_RampItem;

		#endregion Fields

		#region Constructors()

		/// <summary>
		/// Unit is assigned after the chained constructor has set it to empty.
		/// </summary>
		internal NumericItemDescription(double min, double max, int digits, string unit, string help, double defaultValue, RampItem ri)
				: this(min, max, digits, help, defaultValue, ri)
		{
			m_Unit = unit;
		}

		internal NumericItemDescription(double min, double max, int digits, string help, double defaultValue, RampItem ri)
		{
			m_Min = min;
			m_Max = max;
			m_Digits = digits;
			m_Unit = string.Empty;
			m_HelpText = help;
			m_DefaultValue = defaultValue;
			m_RampItem = ri;
		}

		/// <summary>
		/// This overload leaves Min and Max at 0.
		/// </summary>
		internal NumericItemDescription(int digits, string unit, string help, double defaultValue, RampItem ri)
		{
			m_Digits = digits;
			m_Unit = unit;
			m_HelpText = help;
			m_DefaultValue = defaultValue;
			m_RampItem = ri;
		}

		#endregion Constructors

		#region Properties()

		internal string Unit
		{
			get
			{
				return m_Unit;
			}
		}

		internal int Digits
		{
			get
			{
				return m_Digits;
			}
		}

		internal double Min
		{
			get
			{
				return m_Min;
			}
		}

		internal double Max
		{
			get
			{
				return m_Max;
			}
		}

		internal string HelpText
		{
			get
			{
				return m_HelpText;
			}
		}

		internal double DefaultValue
		{
			get
			{
				return m_DefaultValue;
			}
		}

		internal RampItem RampItem
		{
			get
			{
				return m_RampItem;
			}
		}

		#endregion Properties
	}

	/// <summary>
	/// This class calculates all timesteps; It is only created, when the script was changed.
	/// A new object is generated every time. So all objects remain consistent
	/// </summary>
	internal class RampCalculator
	{
		#region Enum

		protected enum TimeStepRelation
		{
			/// <summary>
			/// Normal Ramp
			/// </summary>
			Ramp,

			/// <summary>
			/// The values does not change, but the timestamp in the script differs
			/// e.g.: we are at t=0.5 min to set 20% or B and at t=2.9min to 20% to B
			/// This leads to a hold time in the grid
			/// </summary>
			Hold,

			/// <summary>
			/// The TimeStamp does not change, but the stage. It leads to a duplicate
			/// Example: t=0.5min, 20% B, TableStage.Analysis;  t=0.5 min ,20%, TableStage.PostRun.
			/// These are 2 timesteps with the same timing but different stages.
			/// This leads to a duplicate of the last entry in the grid
			/// </summary>
			Duplicate
		}

		#endregion

		#region RampDescription class

		protected class RampDescription
		{
			#region Fields

			internal double StartTime;
			internal double EndTime;
			internal double StartValue;
			internal double EndValue;
			internal TimeStepRelation Relation;
			internal IStage StartStage;
			internal IStage EndStage;
			internal double Duration()
			{
				return EndTime - StartTime;
			}

			internal double Difference()
			{
				return Math.Abs(EndValue - StartValue);
			}

			internal double Gradient()
			{
				double gradient = 0;
				try
				{
					// Values that differ by less than double.Epsilon count as equal, so the rate
					// is 0 even when the duration is 0.
					if (Difference() < double.Epsilon)
					{
						return 0.0;
					}

					// Example: going from 20 to 80 over 4 minutes gives 15 per minute. Difference
					// is absolute, so a falling ramp also gets a positive rate.
					gradient = Difference() / Duration();
				}
				catch (DivideByZeroException)
				{
					return double.PositiveInfinity;
				}

				// Double division never throws, so a zero duration already yields +Infinity. A NaN
				// duration is mapped to +Infinity here.
				if (double.IsNaN(gradient))
				{
					return double.PositiveInfinity;
				}

				return gradient;
			}

			#endregion
		}

		#endregion

		#region Fields

		/// <summary>
		/// This is near the smallest positive double, so a difference below it means the two values
		/// are practically identical.
		/// </summary>
		private const double MinDifference = 5e-323;
		private readonly GcRampAttributes m_RampAttributes;

		#endregion Fields
		#region Constructors

		internal RampCalculator(FetchRampAttributesFromSymbolTable helper)
		{
			// With a null helper, RampAttributes stays null, yet the classification and conversion
			// methods read it.
			if (helper != null)
			{
				m_RampAttributes = helper.GetGcRampAttributes();
			}
		}

		#endregion Constructors

		#region Methods(internal)

		internal List<GradientItemValues> InterpretTimeSteps(IList<IPropertyStep> list, out bool showGrid)
		{
			if (list == null)
			{
				throw new System.ArgumentException("list parameter is empty");
			}

			List<GradientItemValues> retList = new List<GradientItemValues>();
			// Fewer than two steps give no rows and a hidden grid.
			if (list.Count < 1)
			{
				showGrid = false;
				return retList;
			}

			// if the list contains only one entry, then only the initial row should be shown
			// 1 and n results in the same entry
			if (list.Count == 1)
			{
				showGrid = false;
				return retList;
			}

			showGrid = false;

			IList<RampDescription> rampList = DoPreAnalyses(list);
			if (rampList == null)
			{
				return retList;
			}

			if (rampList.Count == 0)
			{
				// there is only 1 time at 0 -> which means all values are always set to one value
				GradientItemValues item = new GradientItemValues(true) { Rate = 0.0, Holdtime = 0.0, RamStep = list[0] };
				ISymbolValue symbolValue = list[0].SymbolValue;
				if (null != symbolValue)
				{
					INumericSymbolValue numericSymbolValue = symbolValue as INumericSymbolValue;
					if (null != numericSymbolValue && numericSymbolValue.Value.HasValue)
					{
						item.TargetValue = numericSymbolValue.Value.Value;
					}
					else
					{
						item.TargetValue = 0.0;
					}

					retList.Add(item);
				}

				return retList;
			}

			// The grid is shown only when at least one interval is a Ramp. Holds and duplicates
			// alone fit into the initial row.
			if (rampList.Count == 1)
			{
				// this is the only entry -> initial row -> no need to show the grid
				showGrid = (rampList[0].Relation == TimeStepRelation.Ramp);
			}
			else
			{
				// check whether there is a ramp somewhere in the list; if not the grid isn't of nay help
				foreach (RampDescription ri in rampList)
				{
					if (ri.Relation == TimeStepRelation.Ramp)
					{
						showGrid = true;
						break;
					}
				}
			}

			for (int idx = 0; idx < list.Count; ++idx)
			{
				// The stage name is matched against the enum member name as text.
				// HandleGradientOverInject advances idx past the steps it consumes, and the loop's
				// ++idx then moves to the next step.
				if (list[idx].TimeStep.Stage.Name == SeparationMethodStage.GradientOverInject.ToString())
				{
					// recognized a gradient-over-inject
					retList.AddRange(HandleGradientOverInject(ref idx, ref list, ref rampList));
				}
				else
				{
					// for the first entry the hold time has to be read
					GradientItemValues item;
					// The first step always becomes the initial row with rate 0.
					if (idx == 0)
					{
						item = new GradientItemValues(true) { Rate = 0.0 };
						if (null != list[idx].SymbolValue)
						{
							INumericSymbolValue numericSymbolValue = list[idx].SymbolValue as INumericSymbolValue;
							if (null != numericSymbolValue)
							{
								if (numericSymbolValue.Value.HasValue)
								{
									item.TargetValue = numericSymbolValue.Value.Value;
								}
							}
						}

						// A first step later than 0 min turns its time into the initial hold. For
						// example, a first step at 0.5 min gives a 0.5 min hold.
						if (Math.Abs(list[idx].TimeStep.Time.Minutes - 0.0) > MinDifference)
						{
							item.Holdtime = list[idx].TimeStep.Time.Minutes;
						}

						item.HoldStep = list[idx];
						retList.Add(item);
					}
					else if (rampList[idx - 1].Relation == TimeStepRelation.Ramp)
					{
						// rampList[idx - 1] describes the interval that ends at list[idx]. A Ramp
						// interval becomes its own row with the rounded rate and the interval's
						// end value.
						item = new GradientItemValues
						{
							Rate = CheckAndRoundRate(rampList[idx - 1].Gradient()),
							TargetValue = rampList[idx - 1].EndValue,
							RamStep = list[idx]
						};
						retList.Add(item);
					}
					else if (rampList[idx - 1].Relation == TimeStepRelation.Hold)
					{
						// A Hold interval adds its duration to the previous row. For example,
						// equal values at 2.0 and 5.0 min add 3.0 min, and the later step becomes
						// that row's hold step.
						retList[retList.Count - 1].Holdtime += rampList[idx - 1].Duration();
						retList[retList.Count - 1].HoldStep = list[idx];
					}
					else if (rampList[idx - 1].Relation == TimeStepRelation.Duplicate)
					{
						// A Duplicate adds no row; the step is attached to the previous row
						// instead.
						retList[retList.Count - 1].AddDuplicate(list[idx]);
					}
				}
			}

			return retList;
		}

		/// <summary>
		/// Forget everything about the preanalysis if a gradient-over-inject is recognized.
		/// </summary>
		/// <param name="list">List of all timesteps for this property</param>
		/// <param name="idx">Index where the gradientover inject starts</param>
		/// <param name="preRunResult">Processed prerun</param>
		/// <returns>The corresponding items for the grid</returns>
		private List<GradientItemValues> HandleGradientOverInject(ref int idx, ref IList<IPropertyStep> list, ref IList<RampDescription> preRunResult)
		{
			List<GradientItemValues> retList = new List<GradientItemValues>(2);

			if (preRunResult != null && preRunResult.Count > 0 && list != null && idx >= 0 && idx < list.Count)
			{
				// The branch is chosen by the first interval of the whole list, not by the
				// interval at idx.
				if (preRunResult[0] != null && preRunResult[0].Relation == TimeStepRelation.Hold)
				{
					// initial step
					GradientItemValues item = new GradientItemValues(true) { Rate = 0.0, TargetValue = preRunResult[0].StartValue, Holdtime = preRunResult[0].Duration(), RamStep = list[idx] };
					// For a Hold, one initial row holds the start value for the first interval.
					// idx moves to the next step, which becomes the hold step.
					++idx;

					// a hold should exist
					if (idx < list.Count)
					{
						item.HoldStep = list[idx];
					}

					retList.Add(item);
				}
				else if (preRunResult[0] != null && preRunResult[0].Relation == TimeStepRelation.Ramp && idx < list.Count)
				{
					// there are 4 timesteps in this gradient-over-inject x,x,x,100
					// the first 3 entries will have the same value, the last one is a ramp
					// and should be handled accordingly
					GradientItemValues item = new GradientItemValues(true) { Rate = 0.0, TargetValue = preRunResult[0].StartValue, Holdtime = 0.0, RamStep = list[idx] };
					if (idx + 1 < list.Count)
					{
						item.HoldStep = list[idx + 1];
					}

					retList.Add(item);
					item = new GradientItemValues
					{
						Rate = CheckAndRoundRate(preRunResult[0].Gradient()),
						TargetValue = preRunResult[0].EndValue,
						Holdtime = 0.0
					};
					retList.Add(item);
					++idx; // increase index once, because the rest will be done in the loop of the calling method
				}
				else if (preRunResult[0] != null && preRunResult[0].Relation == TimeStepRelation.Duplicate)
				{
					// there are 4 timesteps in this gradient-over-inject x,x,x,x
					// the first 3 entries will have the same value and duration
					// the last one is a duplicate
					// and should be handled accordingly
					GradientItemValues item = new GradientItemValues(true) { Rate = 0.0, TargetValue = preRunResult[0].StartValue, Holdtime = preRunResult[0].Duration(), RamStep = list[idx] };
					// For a Duplicate, the leading Duplicate intervals are counted and each
					// following step is attached to the initial row. idx then skips past them.
					int i = 0;
					for (; i < preRunResult.Count; ++i)
					{
						if (preRunResult[i] == null || preRunResult[i].Relation != TimeStepRelation.Duplicate || list.Count <= (i + 1))
						{
							break;
						}

						item.AddDuplicate(list[i + 1]);
					}

					idx += i;
					if (idx < list.Count)
					{
						item.HoldStep = list[idx];
					}

					retList.Add(item);
				}
			}
			else
			{
				// this is just a fallback: should never reached
				GradientItemValues item = new GradientItemValues(true) { Rate = 0.0, TargetValue = 0.0 };
				if (list != null && null != list[0].SymbolValue)
				{
					INumericSymbolValue numericSymbolValue = list[0].SymbolValue as INumericSymbolValue;
					if (null != numericSymbolValue)
					{
						if (numericSymbolValue.Value.HasValue)
						{
							item.TargetValue = numericSymbolValue.Value.Value;
						}
					}
				}

				retList.Add(item);
			}

			return retList;
		}

		private IList<RampDescription> DoPreAnalyses(IList<IPropertyStep> list)
		{
			List<RampDescription> result = new List<RampDescription>();
			if (list == null || list.Count == 0)
			{
				return result;
			}

			// list cannot be null and must contain entries
			for (int idx = 0; idx < list.Count - 1; ++idx)
			{
				// n steps give n - 1 descriptions, one per neighbouring pair, so entry i describes
				// the change from list[i] to list[i + 1].
				RampDescription ri = new RampDescription();
				// An infinite start time is read as 0, while the end time is taken as it is.
				if (double.IsInfinity(list[idx].TimeStep.Time.Minutes))
				{
					ri.StartTime = 0.0;
				}
				else
				{
					ri.StartTime = list[idx].TimeStep.Time.Minutes;
				}

				ri.StartStage = list[idx].TimeStep.Stage;
				ri.EndTime = list[idx + 1].TimeStep.Time.Minutes;
				ri.EndStage = list[idx + 1].TimeStep.Stage;

				// Missing or non-numeric values stay 0. The end value is read only when the start
				// step has a symbol value.
				if (null != list[idx].SymbolValue)
				{
					INumericSymbolValue numericSymbolValue = list[idx].SymbolValue as INumericSymbolValue;
					if (null != numericSymbolValue)
					{
						if (numericSymbolValue.Value.HasValue)
						{
							ri.StartValue = numericSymbolValue.Value.Value;
						}
					}

					if (null != list[idx + 1].SymbolValue)
					{
						numericSymbolValue = list[idx + 1].SymbolValue as INumericSymbolValue;
						if (null != numericSymbolValue)
						{
							if (numericSymbolValue.Value.HasValue)
							{
								ri.EndValue = numericSymbolValue.Value.Value;
							}
						}
					}
				}

				ri.Relation = InterpretSteps(ri);
				result.Add(ri);
			}

			return result;
		}

		/// <summary>
		/// returns the relation of the two timesteps
		/// </summary>
		/// <param name="c">Ramp Object, that represents the two timesteps, that must be compared</param>
		/// <returns>TimeStepRelation</returns>
		private TimeStepRelation InterpretSteps(RampDescription c)
		{
			if (c == null)
			{
				return TimeStepRelation.Hold;
			}
			double dur = c.Duration();
			double diff = c.Difference();
			// No value change within IsoTimeStep gives Hold when both steps share one stage
			// object, and Duplicate when the stages differ. No change over a longer interval gives
			// Hold. Any value change, even over zero time, gives Ramp.
			if (dur <= m_RampAttributes.IsoTimeStep && diff < MinDifference)
			{
				// Stages are compared by reference, since == cannot be overloaded for an interface
				// type.
				if (c.StartStage != c.EndStage)
				{
					return TimeStepRelation.Duplicate;
				}

				return TimeStepRelation.Hold;
			}

			if (diff < MinDifference && dur > m_RampAttributes.IsoTimeStep)
			{
				return TimeStepRelation.Hold;
			}

			return TimeStepRelation.Ramp;
		}

		internal double?[] ComputeTimeStepFromRow(GradientItemValues tableEntry, double? targetValuePredecessor)
		{
			if (tableEntry == null)
			{
				return null;
			}

			// Element 0 is the ramp time and element 1 the hold time; null means that step is
			// absent.
			double?[] timeSteps = new double?[2];

			double value = tableEntry.TargetValue;
			// The initial row never has a ramp time and always gets a hold time, which is 0.0 when
			// it is within IsoTimeEpsilon.
			if (tableEntry.InitialStep)
			{
				timeSteps[0] = null;
				if (tableEntry.Holdtime > m_RampAttributes.IsoTimeEpsilon)
				{
					timeSteps[1] = tableEntry.Holdtime;
				}
				else
				{
					timeSteps[1] = 0.0;
				}

				return timeSteps;
			}

			if (targetValuePredecessor.HasValue)
			{
				value = Math.Abs(tableEntry.TargetValue - targetValuePredecessor.Value);
			}

			// A rate below RampRateStep, or no change in value, leaves the ramp time null.
			if (tableEntry.Rate < m_RampAttributes.RampRateStep)
			{
				timeSteps[0] = null;
			}
			else if (value > 0.0)
			{
				// The ramp time is change divided by rate. For example, going from 20 to 80 at 10
				// per minute takes 6.0 min. Without a predecessor, the target value itself counts
				// as the change.
				timeSteps[0] = value / tableEntry.Rate;
			}

			// Unlike the initial row, a hold at or below IsoTimeEpsilon stays null rather than
			// 0.0.
			if (tableEntry.Holdtime > m_RampAttributes.IsoTimeEpsilon)
			{
				timeSteps[1] = tableEntry.Holdtime;
			}

			return timeSteps;
		}

		/// <summary>
		/// Does round-off the rate based on the set attributes
		/// </summary>
		/// <param name="rate">gradient-rate</param>
		/// <returns>round-off value of the gradient-rate</returns>
		private double CheckAndRoundRate(double rate)
		{
			// Rates below RampRateStep, including negative ones from a reversed time order, show
			// as 0. Other rates are rounded to RampRateDigits; with 2 digits, 4.567 becomes 4.57.
			if (rate < m_RampAttributes.RampRateStep)
			{
				return 0.0;
			}

			return Math.Round(rate, m_RampAttributes.RampRateDigits);
		}

		/// <summary>
		/// Does round-off the time
		/// </summary>
		/// <param name="time">time to be rounded off</param>
		/// <returns>round-off value of the time based on attributes settings</returns>
		internal double RoundTime(double time)
		{
			return Math.Round(time, m_RampAttributes.IsoTimeDigits);
		}

		#endregion Methods

		#region properties(internal)

		internal GcRampAttributes RampAttributes
		{
			get
			{
				return m_RampAttributes;
			}
		}

		#endregion properties
	}
}
