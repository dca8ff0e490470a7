using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Common.Utilities;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	/// <summary>
	/// Basically a time grid with button columns.
	/// </summary>
	public class ChannelTimeGrid: TimeGridBase
	{
		private IList<IChannelEditor> m_ChannelEditors;
		private IList<IChannelDescription> m_Channels;
		private bool[] m_ChannelActivationState;
		private IList<ChannelGridColumnInfoCore> m_PropertyInfos;

		private const int m_TimeColumn = 1;
		private const int ChannelColumn = 2;
		private const int PropertyOffset = 3;

		/// <summary>
		/// Constructor
		/// </summary>
		public ChannelTimeGrid()
		{
			RemoveStepsOnChannelDeactivation = true;
		}

		/// <summary>
		/// Initialize with full channels and the properties
		/// </summary>
		/// <param name="channels"></param>
		/// <param name="properties"></param>
		public void Init(IEditorComponent parentComponent, IEnumerable<IChannelDescription> channels, IEnumerable<string> properties)
		{
			// Copied to an array so indexes stay stable and line up with the activation and editor
			// arrays.
			m_PropertyInfos = properties.Select(pr => new ChannelGridColumnInfoCore(pr)).ToArray();
			m_Channels = channels.ToArray();
			this.Init(parentComponent);
		}

		public void Init(IEditorComponent parentComponent, IEnumerable<IChannelDescription> channels, IEnumerable<ChannelGridColumnInfoCore> columnInfos)
		{
			m_Channels = channels.ToArray();
			m_PropertyInfos = columnInfos.ToArray();
			this.Init(parentComponent);
		}

		/// <summary>
		/// Initialize
		/// </summary>
		private void Init(IEditorComponent parentComponent)
		{
			//Initialize the member arrays
			m_ChannelActivationState = new bool[m_Channels.Count];
			// These arrays run parallel to m_Channels: index c in each refers to the same channel.
			// That is why both public Init overloads set m_Channels before calling here.
			m_ChannelEditors = new IChannelEditor[m_Channels.Count];

			//Cache all the available channel editors
			for (int c = 0; c < m_Channels.Count; c++)
			{
				// A channel that does not implement IChannelDescriptionExtensions never gets an
				// editor, so turning it off never removes its steps here.
				var extensions = m_Channels[c] as IChannelDescriptionExtensions;
				if (extensions != null)
				{
					var editor = extensions.GetChannelEditor();
					// The editor does not exist yet. OnChannelEditorCreated fills slot c and
					// subscribes once it is created.
					if (editor == null)
					{
						//Register a callback to know when it is created
						extensions.OnChannelEditorCreated += OnChannelEditorCreated;
					}
					else
					{
						m_ChannelEditors[c] = editor;
						
						//Register for channel active state changes
						RegisterChannelEditor(m_ChannelEditors[c]);
					}
				}
			}

			//Initialize the base class
			Init(parentComponent, null);
		}

		#region General

		/// <summary>
		/// Determines whether the grid has anything meaningful to show,
		/// that is if it at least has one activated channel.
		/// </summary>
		/// <returns></returns>
		public bool HasActivatedChannels()
		{
			//Do we have any activated channels?
			return GetActivatedChannels().FirstOrDefault() != null;
		}

		/// <summary>
		/// Gets the values of a row.
		/// </summary>
		/// <param name="rowIndex">Row index.</param>
		/// <returns>Row values.</returns>
		public ChannelTimeGridRowValuesCore? GetValues(int rowIndex)
		{
			//Get the row
			if (rowIndex < 1 || rowIndex >= GridTable.Count) return null;
			// Row 0 is the header row, so only indexes 1 to Count-1 hold steps.
			var row = GridTable[rowIndex];
			var timeItem = row[m_TimeColumn] as ITimeItem;
			var channelItem = row[ChannelColumn] as ChannelSelectionItem;
			if (channelItem != null && timeItem != null)
			{
				// Unlike GetRowValues, this result is not checked with IsValid.
				return new ChannelTimeGridRowValuesCore(timeItem, channelItem.Channel, GetPropertyValuesOfRow(row));
			}
			return null;
		}

		/// <summary>
		/// Gets sorted setp values for all rows in the grid.
		/// </summary>
		/// <returns>List of step values for all valid grid rows.</returns>
		public IList<ChannelTimeGridRowValuesCore> GetRowValues()
		{
			var retVal = new List<ChannelTimeGridRowValuesCore>();

			for (int r = 1; r < GridTable.Count; r++)
			{
				var row = GridTable[r];
				var timeItem = row[m_TimeColumn] as ITimeItem;
				var channelItem = row[ChannelColumn] as ChannelSelectionItem;
				if (channelItem != null && timeItem != null)
				{
					var value = new ChannelTimeGridRowValuesCore(timeItem, channelItem.Channel, GetPropertyValuesOfRow(row));
					if (value.IsValid)
					{
						retVal.Add(value);
					}
				}
			}

			// Compare throws InvalidOperationException for an invalid value, so only values that
			// passed IsValid above may reach this sort. Because the sort is stable, rows with the
			// same time keep their grid order.
			retVal.StableSort(ChannelTimeGridRowValuesCore.Compare);
			return retVal;
		}

		/// <summary>
		/// Remove steps for channel specified
		/// </summary>
		/// <param name="channelName">The name (TE, TC, etc) of the channel to remove steps for</param>
		/// <returns>Nubmer of time steps that were removed</returns>
		public int RemoveScriptStepsForDeactivatedChannel(string channelName)
		{
			// Empty input, no editor component or no channels all mean nothing to remove, so the
			// result is 0.
			if (String.IsNullOrEmpty(channelName) || EditorComponent == null ||
				m_Channels == null || m_Channels.Count < 1)
			{
				return 0;
			}
			// The name match uses string.Equals, so it is ordinal and case-sensitive. The first
			// matching channel wins.
			var channelToRemoveStepsFor = m_Channels.FirstOrDefault(elem => elem != null && elem.Name.Equals(channelName));
			var sessionEdit = EditorComponent.EditMethod;
			// Steps are removed only while a device view session is open. Otherwise the method
			// reports 0 and leaves the script untouched.
			if (channelToRemoveStepsFor == null || sessionEdit == null || !sessionEdit.IsDeviceViewSessionOpen)
				return 0;

			//The session has been opened, get all script steps for this channel and remove them
			var stepsToRemove = new List<ISymbolStep>();
			var timeSteps = sessionEdit.Stages.GetStage(SeparationMethodStage.CustomScript, false)?.TimeSteps;
			if (timeSteps == null || timeSteps.Count == 0)
			{
				//Channel has no script steps, return
				return 0;
			}

			foreach (var symbolStep in timeSteps)
			{
				if (null == symbolStep)
					continue;
				foreach (ISymbolStep step in symbolStep.SymbolSteps)
				{
					for (int i = 0; i < m_PropertyInfos.Count; i++)
					{
						// Steps are matched by symbol identity: a step is removed when its symbol
						// is this channel's child for one of the grid's property names.
						if (channelToRemoveStepsFor.Symbol.Child(m_PropertyInfos[i].PropertyName) == step.Symbol)
						{
							stepsToRemove.Add(step);
						}
					}
				}
			}
			// Steps are counted and removed only after the scan ends, so nothing is removed from a
			// collection while it is still being enumerated.
			var numberOfSteps = stepsToRemove.Count;
			foreach (var step in stepsToRemove)
			{
				step.Remove();
			}

			return numberOfSteps;
		}

		/// <summary>
		/// If true, the component will remove apropriate steps from the CustomScript stage whenever
		/// a channel is deactivated.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RemoveStepsOnChannelDeactivation { get; set; }

		#endregion

		#region Creating the Grid
		/// <summary>
		/// Creates the grids table and all grid rows.
		/// </summary>
		protected override void CreateGridTable()
		{
			//Create header row
			IVirtualItem[] headerRow = new HeaderItem[this.ColumnCount];
			// Column layout: 0 index, 1 time, 2 channel, then one column per property. For
			// example, with two properties ColumnCount is 5 and the properties sit in columns 3
			// and 4.
			headerRow[0] = new HeaderItem(Resources.IndexColumnCaption);
			headerRow[m_TimeColumn] = new HeaderItem(GetTimeColumnHeaderDisplayName());
			headerRow[ChannelColumn] = new HeaderItem(Resources.ChannelColumnCaption);

			TimeItem.SetColumnStyle(ColStyles[m_TimeColumn]);
			// The channel choices come from the cached activation state as it stands when the
			// table is built.
			ChannelSelectionItem.SetColumnStyle(ColStyles[ChannelColumn], GetActivatedChannels());

			for (var i = 0; i < m_PropertyInfos.Count; i++)
			{
				string caption = ChannelGridColumnInfoCore.GetColumnHeaderDisplayName(m_PropertyInfos[i], m_Channels);
				int colIndex = PropertyToColumnIndex(i);
				headerRow[colIndex] = new HeaderItem(caption);
				PropertyStepItem.SetColumnStyle(ColStyles[colIndex]);
			}

			GridTable.Add(headerRow);


			//Fill the grid
			foreach (var stage in DataManager.EditMethod.Stages.GetAllTimeSteps())
			{
				//Don't create a regular row for the initial step
				if (stage.Time.IsInitial)
					continue;

				foreach (var step in stage.SymbolSteps)
				{
					// Only steps whose symbol hangs directly under a channel symbol become rows.
					var channelSymbol = step.Symbol.Parent as IChannel;
					if (channelSymbol != null)
					{
						//Check one of our displayed symbols
						if (m_PropertyInfos.Any(info => info.PropertyName == step.Symbol.Name))
						{
							// A step is mapped to a channel by comparing symbol instances.
							var channel = m_Channels.FirstOrDefault(desc => desc.Symbol == channelSymbol);
							if (channel != null)
							{
								//Only add a row if it doesn't exist already
								if (FindRow(stage.Time.Minutes, channel) == -1)
								{
									var newRow = AddNewRow();
									FillRow(newRow, stage.Time.Minutes, channel);
								}
							}
						}
					}
				}
			}

			//Fixes the issue of only showing one item in the dropdown because the list only loads teh current visible items
			CurrentCellShowingDropDown += OnCurrentCellShowingDropDown;
		}

		/// <summary>
		/// Converts index of a property to corresponding index of its grid column.
		/// </summary>
		/// <param name="propertyIndex">Index of a property.</param>
		/// <returns>Index of a grid column.</returns>
		private int PropertyToColumnIndex(int propertyIndex)
		{
			// For example, property 0 maps to column 3 and property 2 to column 5.
			return propertyIndex + PropertyOffset;
		}

		/// <summary>
		/// Provides the name of time column in the header to be displayed to the user.
		/// </summary>
		/// <returns>Time column caption.</returns>
		private string GetTimeColumnHeaderDisplayName()
		{
			// Precondition: the symbol table holds "System.Retention" as a numeric property with a
			// numeric value type. Otherwise the dereferences below throw.
			var retentionProperty = EditorComponent.EditMethod.SymbolTable.Child("System.Retention") as INumericProperty;
			var retentionValueType = retentionProperty.ValueType as ITypeNumeric;
			string unit = retentionValueType.DefaultUnit;

			// The header has two lines: the caption, then the unit in brackets. Row 0 is resized
			// on page enter to fit it.
			return string.Format("{0}\n[{1}]", Resources.TimeColumnCaption, unit);
		}

		/// <summary>
		/// Gets the number of columns in this grid.
		/// </summary>
		protected override int ColumnCount
		{
			get
			{
				return PropertyOffset + m_PropertyInfos.Count;
			}
		}

		#endregion


		#region Session lifetime

		/// <summary>
		/// Updates the channel activation state.
		/// </summary>
		protected override void OnPageEnter()
		{
			// The cache is refreshed first, so anything in the base call that reads
			// GetActivatedChannels sees the current state.
			UpdateChannelActivationState();

			base.OnPageEnter();

			//Resize column width to fit
			ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.NoShrinkSize | GridResizeToFitOptions.IncludeHeaders);
			//Resize column height to fit
			RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.NoShrinkSize);
		}

		public override bool DataValid
		{
			get
			{
				// The grid is never valid without at least one activated channel, even if the base
				// checks pass.
				return base.DataValid && HasActivatedChannels();
			}
		}

		/// <summary>
		/// Creates pages for IEditorComponents
		/// </summary>
		protected override void OnCreateSubComponents()
		{
			base.OnCreateSubComponents();
			UpdateChannelActivationState();
		}

		/// <summary>
		/// Provides the appropriate first editable cell for this grid.
		/// </summary>
		/// <returns>First editable cell if any, otherwise an empty range.</returns>
		protected override GridRangeInfo GetFirstEditableCell()
		{
			// Row 0 is the header, so the first editable cell is row 1 in the time column.
			if (RowCount < 1)
			{
				//No rows at all
				return GridRangeInfo.Empty;
			}
			else
			{
				//Start editing is the first cell of the first row
				return GridRangeInfo.Cell(1, TimeColumn);
			}
		}
		#endregion


		#region Other stuff
		/// <summary>
		/// Fills a row with the specified values.
		/// </summary>
		/// <param name="row">Row to fill.</param>
		/// <param name="time">Time to set.</param>
		/// <param name="channel">Channel to set.</param>
		private void FillRow(IVirtualItem[] row, double time, IChannelDescription channel)
		{
			// Existing steps are loaded for this time. A property the channel lacks becomes an
			// EmptyItem, so channels with different property sets can share columns.
			row[TimeColumn] = new TimeItem(DataManager, time);
			row[ChannelColumn] = new ChannelSelectionItem(channel);

			for (int i = 0; i < m_PropertyInfos.Count; i++)
			{
				var property = channel.Symbol.Children[m_PropertyInfos[i].PropertyName] as IProperty;

				if (property != null)
				{
					//We have this property
					row[PropertyToColumnIndex(i)] = new PropertyStepItem(DataManager, time, property);
				}
				else
				{
					row[PropertyToColumnIndex(i)] = new EmptyItem();
				}
			}
		}

		/// <summary>
		/// Fills a new row with default values.
		/// </summary>
		/// <param name="row">The new row instance to fill.</param>
		/// <param name="rowIndex">Index of this row.</param>
		protected override void FillNewRow(IVirtualItem[] row, int rowIndex)
		{
			//Fill in the first activated channel if we have any
			var firstActivatedChannel = GetActivatedChannels().FirstOrDefault();
			// With no activated channel, the new row is left unfilled.
			if (firstActivatedChannel != null)
			{
				row[TimeColumn] = new TimeItem(DataManager);
				row[ChannelColumn] = new ChannelSelectionItem(firstActivatedChannel);
				for (int i = 0; i < m_PropertyInfos.Count; i++)
				{
					if (!(firstActivatedChannel.Symbol.Children[m_PropertyInfos[i].PropertyName] is IProperty))
					{
						//Property not available
						row[PropertyToColumnIndex(i)] = new EmptyItem();
					}
					else
					{
						//Create property which doesn't have steps yet - steps will be added when commited
						row[PropertyToColumnIndex(i)] = new PropertyStepItem();
					}
				}
			}
		}

		/// <summary>
		/// Gets the column that hosts the time items.
		/// </summary>
		protected override int TimeColumn
		{
			get
			{
				return m_TimeColumn;
			}
		}

		/// <summary>
		/// Gets the message to indicate that two rows were set to the same time, which is not permitted.
		/// </summary>
		protected override string DuplicatedRowsErrorMessage
		{
			get 
			{
				return Resources.DuplicatedRowsErrorInChannelsTimeGrid;
			}
		}

		/// <summary>
		/// Returns the corresponding step symbol for the provided location.
		/// </summary>
		/// <param name="rowIndex">Row index of the item that represents the step symbol.</param>
		/// <param name="colIndex">Column index of the item that represents the step symbol.</param>
		/// <returns>Returns the corresponding step symbol for the provided location.</returns>
		protected override ISymbol GetStepSymbol(int rowIndex, int colIndex)
		{
			var channel = GetRowChannel(rowIndex);
			if (channel != null)
			{
				// For example, column 4 maps to property 1. The index, time and channel columns
				// give a negative index and return null.
				var index = colIndex - PropertyOffset;
				if (index >= 0 && index < m_PropertyInfos.Count)
				{
					var path = m_PropertyInfos[index].PropertyName;
					return channel.Symbol.Children[path];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Checks for changes for the row and updates it accordingly.
		/// </summary>
		/// <param name="row">Row to update.</param>
		/// <param name="rowIndex">Row index in the grid.</param>
		protected override void UpdateRow(IVirtualItem[] row, int rowIndex)
		{
			var timeItem = GetRowTimeItem(rowIndex);
			for (int colIndex = 0; colIndex < row.Length; colIndex++)
			{
				var item = row[colIndex];

				if (item is IPropertyStepItem)
				{
					//Property step exist already, so we need to check if it was removed, or changed
					var property = GetStepSymbol(rowIndex, colIndex) as IProperty;

					(item as IPropertyStepItem).Update(DataManager, timeItem.Time, property);

					// Update has already run with the null property before the cell is blanked.
					if (property == null)
					{
						//Property has been removed, so we need to add an empty item
						row[colIndex] = new EmptyItem();
						continue;
					}
				}
				else if (item is EmptyItem)
				{
					//Empty cell, but the property may have (re-)appeared
					var property = GetStepSymbol(rowIndex, colIndex) as IProperty;
					if (property != null)
					{
						//Property has become available, roll back by replacing the empty item with a meaningful one
						var propertyStepItem = new PropertyStepItem();
						// The item is placed in the row before Update, mirroring the existing-item
						// path above.
						row[colIndex] = propertyStepItem;
						propertyStepItem.Update(DataManager, timeItem.Time, property);
					}
				}
			}
		}

		private void OnCurrentCellShowingDropDown(object sender, GridCurrentCellShowingDropDownEventArgs e)
		{
			if (CurrentCell.RowIndex > 0 && CurrentCell.ColIndex == ChannelColumn)
			{
				var renderer = CurrentCell.Renderer as GridComboBoxCellRenderer;
				if (renderer != null)
				{
					var part = renderer.ListBoxPart as GridComboBoxListBoxPart;
					if (part != null)
					{
						part.DropDownRows = GetActivatedChannels().Count();
					}
				}
			}
		}

		/// <summary>
		/// Updates the state of the channel activation.
		/// </summary>
		private void UpdateChannelActivationState()
		{
			var queries = EditorComponent.EditMethod.Queries;

			//Cache the channel activation state
			for (int i = 0; i < m_Channels.Count; i++)
			{
				// GetActivatedChannels reads only this cache, so it stays stale until the next
				// refresh on page enter or sub-component creation.
				m_ChannelActivationState[i] = queries.IsChannelActivated(m_Channels[i]);
			}
		}

		/// <summary>
		/// Provides an enumerator of all channels which are currently activated.
		/// </summary>
		/// <returns>A collection of activated channels.</returns>
		private IEnumerable<IChannelDescription> GetActivatedChannels()
		{
			for (int i = 0; i < m_Channels.Count; i++)
			{
				// This is a lazy iterator: every enumeration reads the cache again, and Count()
				// walks it once more.
				if (m_ChannelActivationState[i])
				{
					yield return m_Channels[i];
				}
			}
		}

		/// <summary>
		/// Finds the row index of the row that contains the channel and time provided.
		/// </summary>
		/// <param name="time">Time to search for.</param>
		/// <param name="channel">Channel to search.</param>
		/// <returns>Row index or -1 if not found.</returns>
		private int FindRow(double time, IChannelDescription channel)
		{
			for (int i = 0; i < GridTable.Count; i++)
			{
				var rowChannel = GetRowChannel(i);
				var rowTime = GetRowTimeItem(i);

				// Both checks are exact: the channel instance must match and the times in minutes
				// must be equal as doubles.
				if (rowChannel != null && rowTime != null && rowChannel == channel && rowTime.Time == time)
				{
					//Found
					return i;
				}
			}

			//Not found
			return -1;
		}

		/// <summary>
		/// Returns the channel assigned to the channel cell of a row.
		/// </summary>
		/// <param name="rowIndex">Row index.</param>
		/// <returns>Returns the channel assigned to the channel cell of a row.</returns>
		private IChannelDescription GetRowChannel(int rowIndex)
		{
			IChannelDescription retVal = null;
			var channelItem = GetVirtualItem(rowIndex, ChannelColumn) as ChannelSelectionItem;
			if (channelItem != null)
			{
				retVal = channelItem.Channel;
			}
			return retVal;
		}

		private void OnChannelEditorCreated(object sender, EventArgs e)
		{
			var channel = sender as IChannelDescription;
			// A sender that is not one of this grid's channels gets index -1 and is ignored.
			int index = m_Channels.IndexOf(channel);
			if (index >= 0)
			{
				var extensions = channel as IChannelDescriptionExtensions;
				m_ChannelEditors[index] = extensions.GetChannelEditor();

				//Register for channel active state changes
				RegisterChannelEditor(m_ChannelEditors[index]);
			}
		}

		private void RegisterChannelEditor(IChannelEditor channelEditor)
		{
			if (channelEditor != null)
			{
				//Register for channel active state changes
				channelEditor.Component.IsActiveChanged += OnChannelActiveChanged;
			}
		}

		/// <summary>
		/// Called when any channel editor active state changes.
		/// </summary>
		/// <param name="sender">Sender should be IChannelEditor component.</param>
		/// <param name="e">Empty.</param>
		private void OnChannelActiveChanged(object sender, ActiveChangedEventArgs e)
		{
			// Steps are removed only when the event asks for a script update and the
			// RemoveStepsOnChannelDeactivation switch is on.
			if (!e.UpdateScript || !RemoveStepsOnChannelDeactivation)
				return;
			
			//First get the channel editor
			var channelEditor = m_ChannelEditors.FirstOrDefault(ed => ed != null && ed.Component == sender);
			if (channelEditor != null && !channelEditor.Activated)
			{
				//We have a channel deactivation
				RemoveScriptStepsForDeactivatedChannel(channelEditor.ChannelDescription.Name);
			}
		}

		private ICollection<ISymbolValue> GetPropertyValuesOfRow(IVirtualItem[] gridRow)
		{
			// There is one slot per property, in column order. A slot stays null where the cell is
			// not a PropertyStepItem with a step, as with an EmptyItem or a row shorter than the
			// column count.
			var values = new ISymbolValue[m_PropertyInfos.Count];
			for (int colIndex = 0; colIndex < m_PropertyInfos.Count; colIndex++)
			{
				var realColumnIndex = colIndex + PropertyOffset;
				if (realColumnIndex < gridRow.Length)
				{
					PropertyStepItem stepItem = gridRow[realColumnIndex] as PropertyStepItem;
					if ((stepItem != null) && (stepItem.PropertyStep != null))
						values[colIndex] = stepItem.PropertyStep.SymbolValue;
				}
			}
			return values;
		}
		#endregion
	}

	/// <summary>
	/// Provides all step values for a channel grid row.
	/// </summary>
	public struct ChannelTimeGridRowValuesCore
	{
		/// <summary>
		/// Gets or sets the time item.
		/// </summary>
		private ITimeItem TimeItem { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelTimeGridRowValuesCore"/> struct.
		/// </summary>
		/// <param name="timeItem">Time item instance.</param>
		/// <param name="channel">Channel instance.</param>
		/// <param name="values">Collection of individual property values. Might contain nulls, one per property.</param>
		internal ChannelTimeGridRowValuesCore(ITimeItem timeItem, IChannelDescription channel, ICollection<ISymbolValue> values)
			: this()
		{
			TimeItem = timeItem;
			Values = values;
			Channel = channel;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid.ChannelTimeGridRowValuesCore"/> is valid.
		/// </summary>
		/// <value>
		/// <c>true</c> if valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid
		{
			get
			{
				// && binds before ||, so this reads as (Channel set and no TimeItem) or no Values
				// or an invalid Time. Otherwise the row counts only if at least one property value
				// is non-null.
				if (Channel != null && TimeItem == null ||
					Values == null ||
					Time.Valid == false) return false;

				return Values.Any(value => value != null);
			}
		}

		/// <summary>
		/// Gets the channel.
		/// </summary>
		/// <value>
		/// The channel.
		/// </value>
		public IChannelDescription Channel { get; private set; }

		/// <summary>
		/// Gets or sets the step values.
		/// </summary>
		/// <value>
		/// The step values.
		/// </value>
		public ICollection<ISymbolValue> Values { get; private set; }

		/// <summary>
		/// Gets the time at which the columns changes.
		/// </summary>
		public MethodTime Time
		{
			get
			{
				if (TimeItem == null)
				{
					// Without a time item, the default MethodTime is returned.
					return new MethodTime();
				}
				else if (TimeItem.InitialTime == false)
				{
					return MethodTime.FromMinutes(TimeItem.Time);
				}
				else
				{
					return MethodTime.Initial;
				}
			}
		}

		#region Sorting

		/// <summary>
		/// Compares row values by their time.
		/// </summary>
		/// <param name="first">First value.</param>
		/// <param name="second">Second value.</param>
		/// <returns>Result of comparing the time items of the two values.</returns>
		internal static int Compare(ChannelTimeGridRowValuesCore first, ChannelTimeGridRowValuesCore second)
		{
			//At this moment - prerequsite should be that both are valid
			if (first.IsValid && second.IsValid)
			{
				//Get the values, we just did a valid check
				var firstTime = first.TimeItem as TimeItem;
				var secondTime = second.TimeItem as TimeItem;
				// Precondition: both time items are concrete TimeItem instances. Any other
				// ITimeItem casts to null here.
				return firstTime.Compare(secondTime);
			}

			//Not comparable
			throw new InvalidOperationException("Items must be valid");
		}

		#endregion

	}
}
