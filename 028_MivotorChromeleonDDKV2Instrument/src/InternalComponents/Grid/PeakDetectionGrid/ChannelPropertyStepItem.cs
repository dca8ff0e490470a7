using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
	/// <summary>
	/// Grid cell item for a detector channel step at one time. It offers the unused entry plus the
	/// logic module's channels. Choosing the unused entry, or clearing the text, removes the step.
	/// </summary>
	internal class ChannelPropertyStepItem : IPropertyStepItem, IIconableItem, IVirtualItem, IConstraintErrorItem
	{
		private IPropertyStep m_PropertyStep;
		private double m_Time;
		private IProperty m_Property;
		private readonly GridDataManager m_DataManager;
		private readonly IFractionCollectionLogic m_Logic;
		/// <summary>
		/// Passed to FindLastSymbolStep in the constructor. While it holds steps, the cell shows a
		/// warning icon and lists them in the tooltip. RemoveOddSteps deletes them once a valid
		/// value is saved, or the step is moved or removed.
		/// </summary>
		private readonly IList<ISymbolStep> m_OddSteps = new List<ISymbolStep>();
        /// <summary>
        /// Limit on visible drop-down rows; longer lists scroll.
        /// </summary>
        private const int MaxDropDownItem = 20;

        /// <summary>
        /// Set grid's column style. This method should called by client to set column style to a grid.
        /// </summary>
        /// <param name="columnStyle">Column style</param>
        public static void SetColumnStyle(GridStyleInfo columnStyle)
        {
            columnStyle.CellValueType = typeof(string);
            // The drop-down button appears only while the cell is being edited.
            columnStyle.ShowButtons = GridShowButtons.ShowCurrentCellEditing;
            columnStyle.DropDownStyle = GridDropDownStyle.Exclusive;
        }

	    /// <summary>
		/// Initializes a new ChannelPropertyStepItem.
		/// </summary>
		public ChannelPropertyStepItem(GridDataManager dataManager, IFractionCollectionLogic logic, double time, IProperty property)
		{
			if (dataManager == null)
				throw new ArgumentNullException("dataManager");
			if(logic == null)
				throw new ArgumentNullException("logic");
			if (property == null)
				throw new ArgumentNullException("property");

            m_DataManager = dataManager;
		    m_Logic = logic;
			m_Time = time;
			m_Property = property;

			// Picks up the step already in the method at this time. If the found step is not a
			// property step, the cast yields null and the cell starts empty.
			m_PropertyStep = m_DataManager.FindLastSymbolStep(time, property, m_OddSteps) as IPropertyStep;
		}

        /// <summary>
        /// Construct a dummy item. Currently only used to obtain default style.
        /// </summary>
        public ChannelPropertyStepItem()
        {
        }

        /// <summary>
        /// Gets the data manager used for editing symbol steps.
        /// </summary>
        protected GridDataManager DataManager
        {
            get
            {
                return m_DataManager;
            }
        }

        /// <summary>
		/// Gets the logic module.
		/// </summary>
		public IFractionCollectionLogic Logic
		{
			get
			{
                return m_Logic;
			}
		}

        /// <summary>
        /// Gets the property step.
        /// </summary>
        /// <value>The property step.</value>
        public IPropertyStep PropertyStep
        {
            get
            {
                return m_PropertyStep;
            }
        }

        /// <summary>
        /// Gets the property step's value as a double if the step exists and the value is numeric.
        /// </summary>
        /// <value>The value as double if the step exists and the value is numeric. If no step exists, this property returns null.</value>
        public double? ValueAsDouble
        {
            get
            {
                if (m_PropertyStep == null) return null;
                var val = m_PropertyStep.SymbolValue as INumericSymbolValue;
                if (val == null) return null;
                return val.Value;
            }
        }


	    /// <summary>
	    /// Gets if a symbol step has been created for this property.
	    /// </summary>
	    protected bool IsSymbolStepCreated
	    {
	        get
	        {
	            return m_PropertyStep != null;
	        }
	    }

        /// <summary>
        /// The channel name that should be shown when no channel is selected.
        /// </summary>
        public static string ChannelNameUnused
        {
            get
            {
                // Lazily cached; read again from resources while the cached value is null or
                // empty.
                if(string.IsNullOrEmpty(s_ChannelNameUnused))
                {
                    s_ChannelNameUnused = Resources.ChannelUnused;
                }
                return s_ChannelNameUnused;
            }
        }


	    protected void TryApplyDefaultValue()
		{
			// Only numeric properties that currently hold a value get a default step.
			if (!(m_Property is INumericProperty)) return;
			INumericProperty property = m_Property as INumericProperty;
			if (!property.Value.HasValue) return;
			IPropertyStep symbolStep = DataManager.CreateSymbolStep(m_Property) as IPropertyStep;
			try
			{
                symbolStep.SymbolValue.BindingValue = property.Value.Value.ToString(NumberFormatInfo.CurrentInfo);
				// m_PropertyStep is set only after the attach succeeds. On any of the caught
				// exceptions the item is left with no step, even if it held one before.
				DataManager.AttachSymbolStep(m_Time, symbolStep);
				m_PropertyStep = symbolStep;
			}
			catch (FormatException)
			{
				m_PropertyStep = null;
			}
			catch (ArgumentNullException)
			{
				m_PropertyStep = null;
			}
			catch (ArgumentOutOfRangeException)
			{
				m_PropertyStep = null;
			}
		}

		/// <summary>
		/// Queries the cell.
		/// </summary>
		public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
            string channelString = m_PropertyStep != null ? m_PropertyStep.SymbolValue.BindingValue : string.Empty;
		    // No step, or an empty binding value, displays the unused channel name.
		    cellStyle.Text = string.IsNullOrEmpty(channelString) ? ChannelNameUnused : channelString; //display name for unused channel

            //channel should be able to be edited.
            if (m_Property != null)
			{
				// Always contains at least the unused entry, so the combo box branch is taken.
				string[] channelStrings = GetAvailableChannels().ToArray();
                if (channelStrings.Length > 0)
				{
					//only support ComboBox for channel property
					cellStyle.CellType = GridCellTypeName.ComboBox;
				    cellStyle.ChoiceList = new StringCollection();
				    cellStyle.ChoiceList.AddRange(channelStrings);

					//limit the DropDownRows
					GridCurrentCell currentCell = grid.CurrentCell;
                    // ReSharper disable PossibleNullReferenceException
					if (currentCell != null)
					{
                        GridComboBoxCellRenderer cellRenderer = currentCell.Renderer as GridComboBoxCellRenderer;
                        if (cellRenderer != null)
                        {
                            GridComboBoxListBoxPart listBoxPart = cellRenderer.ListBoxPart as GridComboBoxListBoxPart;
                            if (listBoxPart != null)
                            {
                                // Example: 35 channels show 20 rows, 5 channels show 5.
                                listBoxPart.DropDownRows = channelStrings.Length > MaxDropDownItem ? MaxDropDownItem : channelStrings.Length;
                            }
                        }
                    }
				    // ReSharper restore PossibleNullReferenceException
				}
				else
				{
					cellStyle.ChoiceList = null;
					cellStyle.CellType = GridCellTypeName.TextBox;
				}

			    // A constraint error message replaces the help text and duplicate-step list in the
			    // tooltip.
			    if (ConstraintError != null && ConstraintError.HasError)
			        cellStyle.CellTipText = ConstraintError.ErrorMessage;
			    else
			        cellStyle.CellTipText = GetToolTipText();
			}

			else
			{
			    cellStyle.ReadOnly = true;
			}
		}

        private List<string> GetAvailableChannels()
        {
            var channelStrings = new List<string>();

            // The unused entry comes first; SaveCell treats it like empty text and removes the
            // step.
            channelStrings.Add(Resources.ChannelUnused);

            if (Logic != null)
                channelStrings.AddRange(Logic.GetAvailableChannels());

            return channelStrings;
        }
		/// <summary>
		/// Saves the cell.
		/// </summary>
		/// <returns>A string containing the error message, or null if successful</returns>
		public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
		{
			if (grid == null)
				throw new ArgumentNullException("grid");
			if (cellStyle == null)
				throw new ArgumentNullException("cellStyle");

			//if m_Property is null we have nothing to do here
			if (m_Property == null)
				return string.Empty;

			//initialize error message
			string message = string.Empty;

			//if style text is empty, remove existing step
			if (string.IsNullOrEmpty(cellStyle.Text) || string.Equals(cellStyle.Text, ChannelNameUnused, StringComparison.InvariantCulture))
			{
				// Empty text or the unused name (case-sensitive, invariant culture) deletes the
				// step and any duplicates.
				Remove();
			}

			else
			{
                IPropertyStep step = m_PropertyStep;
                // A fresh step is attached only after its text validates, so invalid input never
                // adds a step to the method.
                if (step == null)
                    step = grid.DataManager.CreateSymbolStep(m_Property) as IPropertyStep;

                if (step != null)
                {
                    ParseResult parseResult = step.SymbolValue.ValidateValue(cellStyle.Text);
                    if (parseResult.Success) //new valid value, change existing step
                    {
                        // Duplicates are deleted only once a valid value is accepted; invalid
                        // input keeps them and returns the parse error.
                        RemoveOddSteps();
                        step.SymbolValue.BindingValue = cellStyle.Text;
                        // An existing step is already attached; only a fresh one needs attaching
                        // at m_Time.
                        if (m_PropertyStep == null)
                            grid.DataManager.AttachSymbolStep(m_Time, step);
                        m_PropertyStep = step;
                    }

                    else
                    {
                        message = parseResult.ErrorMessage;
                    }
                }
            }

            // string.Empty on success or removal, otherwise the parse error message.
            return message;
		}

        /// <summary>
        /// Updates the property step with a new property and a new time.
        /// </summary>
        public void Update(GridDataManager manager, double time, IProperty property)
        {
            // Stored before the early return, so a later save or default value uses the new
            // property and time even when no step exists yet.
            m_Property = property;
            m_Time = time;

            //no property step present, no updating needed.
            if (m_PropertyStep == null)
                return;

            //the property is removed.
            else if (property == null)
            {
                RemoveOddSteps();
                m_PropertyStep.Remove();
                m_PropertyStep = null;
                return;
            }

            //the property step is exited but property type is changed
            else if (m_PropertyStep.Symbol != property)
            {
                RemoveOddSteps();

                //create a duplicate step with new propery.
                IPropertyStep newStep = manager.CreateSymbolStep(property) as IPropertyStep;
                //self-copy the step to set InlineSetting and InlineBuffer.
                newStep.SymbolValue.BindingValue = m_PropertyStep.SymbolValue.BindingValue;

                //remove the step with old property.
                m_PropertyStep.Remove();
                // The new step is attached at the new time by the check at the end when it has no
                // time step yet.
                m_PropertyStep = newStep;
            }

            //when the steps with same property are at different time.
            else if (m_PropertyStep.TimeStep.Time.Minutes != time)
            {
                RemoveOddSteps();
                // Detached but kept, so the check at the end can attach it at the new time.
                m_PropertyStep.Remove();
            }

            //attach step to proper time if the step exists.
            if (m_PropertyStep != null && m_PropertyStep.TimeStep == null)
                manager.AttachSymbolStep(time, m_PropertyStep);
        }

	    /// <summary>
        /// Updates the existing property step with moved time.
	    /// </summary>
	    public void Update(GridDataManager manager, double time)
	    {
	        if (manager == null)
                throw new ArgumentNullException("manager");

	        m_Time = time;

	        //no property step present, no updating needed.
	        if (m_PropertyStep == null)
	            return;

            //when the steps with same property are at different time.
	        if (m_PropertyStep.TimeStep.Time.Minutes != time)
	        {
	            RemoveOddSteps();
	            m_PropertyStep.Remove();
	            // Detached from the old time step before being attached at the new one, keeping
	            // its value.
	            manager.AttachSymbolStep(time, m_PropertyStep);
	        }
	    }

        /// <summary>
        /// Removes the property step from the method.
        /// </summary>
		public void Remove()
		{
			if (m_PropertyStep != null)
				m_PropertyStep.Remove();
            RemoveOddSteps();
		    // Cleared so the cell reads as empty and a later save creates a fresh step.
		    m_PropertyStep = null;
		}

        /// <summary>
        /// Gets the icon to display in the Warning column or null.
        /// </summary>
        public Icon Icon
        {
            get
            {
                // Priority: duplicate steps, then constraint errors, then constraint warnings.
                if(m_OddSteps.Count > 0)
                {
                    return GridBase.GetWarningIcon();
                }
                if(ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Error)
                {
                    return GridBase.GetErrorIcon();
                }
                if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Warning)
                {
                    return GridBase.GetWarningIcon();
                }
                //return null for no warning present
                return null;
            }
        }

        /// <summary>
        /// Gets the text description of the current property step.
        /// </summary>
        private string GetToolTipText()
        {
            string tooltipText = string.Empty;
            if (m_OddSteps.Count > 0)
            {
                var stepContent = new StringBuilder();
                foreach (ISymbolStep step in m_OddSteps)
                {
                    stepContent.Append("\n");
                    stepContent.Append(step.ToString());
                    stepContent.Append("\n");
                }

                if (m_PropertyStep != null)
                    stepContent.Append(m_PropertyStep.ToString());
                // Each duplicate is wrapped in newlines and followed by the current step inside
                // the warning text. A blank line separates this from the help text.
                tooltipText = string.Format(Resources.MultiplePropertiesWarning, stepContent);
                tooltipText += "\n\n";
            }

            if (m_Property != null)
            {
                tooltipText += m_Property.GetHelpTextWithRange();
            }

            return tooltipText;
        }

        private void RemoveOddSteps()
        {
            if(m_OddSteps.Count > 0)
            {
                GridDataManager.RemoveSymbolSteps(m_OddSteps);
                // Cleared after removal so the warning icon and duplicate tooltip go away.
                m_OddSteps.Clear();
            }
        }

        public IConstraintError ConstraintError
        {
            get
            {
                // Null when no step exists; callers check for null first.
                if (m_PropertyStep != null)
                    return m_PropertyStep.SymbolValue.ConstraintError;
                return null;
            }
        }

        /// <summary>
        /// The channel name that should be shown when no channel is selected.
        /// </summary>
        private static string s_ChannelNameUnused;
	}
}
