using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    /// <summary>
    /// Grid cell item for a general property step at one time. It shows a numeric value with units
    /// or the step's text, or offers the property's choice list. When a fake value is given, it
    /// shows a read-only grey preview instead.
    /// </summary>
    internal class PropertyStepItemAdv : IPropertyStepItem, IIconableItem, IVirtualItem, IConstraintErrorItem
    {
        private IPropertyStep m_PropertyStep;
        private double m_Time;
        private IProperty m_Property;
        private readonly GridDataManager m_DataManager;
        private const int MaxDropDownItem = 20;
        private readonly IList<ISymbolStep> m_OddSteps = new List<ISymbolStep>();
        /// <summary>
        /// When set, the cell is a read-only preview: no existing step is looked up, nothing is
        /// saved and no default value is applied.
        /// </summary>
        private double? m_NumericFakeValue;
        /// <summary>
        /// When false, numeric values are shown and parsed as plain binding text without units.
        /// </summary>
        private readonly bool m_ShowUnit;

        /// <summary>
        /// Set grid's column style. This method should called by client to set column style to a grid.
        /// </summary>
        /// <param name="columnStyle">Column style</param>
        public static void SetColumnStyle(GridStyleInfo columnStyle)
        {
            columnStyle.CellValueType = typeof(string);
            // The drop-down button is always shown, not only while editing.
            columnStyle.ShowButtons = GridShowButtons.Show;
            columnStyle.DropDownStyle = GridDropDownStyle.Exclusive;
        }

        /// <summary>
        /// Initializes a new PropertyStepItemAdv.
        /// </summary>
        public PropertyStepItemAdv(GridDataManager dataManager, double time, IProperty property, 
            bool showUnit = true, double? numericFakeValue = null)
        {
            if (dataManager == null)
                throw new ArgumentNullException("dataManager");
            if (property == null)
                throw new ArgumentNullException("property");

            m_DataManager = dataManager;
            m_Time = time;
            m_Property = property;

            if (!numericFakeValue.HasValue)
            {
                // Skipped for a preview item, so m_PropertyStep stays null and m_OddSteps stays
                // empty.
                m_PropertyStep = m_DataManager.FindLastSymbolStep(time, property, m_OddSteps) as IPropertyStep;
            }

            m_ShowUnit = showUnit;
            m_NumericFakeValue = numericFakeValue;
        }

        /// <summary>
        /// Construct a dummy item. Currently only used to obtain default style.
        /// </summary>
        public PropertyStepItemAdv()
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
        /// Update numeric fake value. Numeric fake value only works if there is no physic steps. fake value will show in gray back color
        /// independent of its source. No edit available to fake value.
        /// </summary>
        /// <param name="fakeValue">Fake value</param>
        public bool UpdateNumericFakeValue(double? fakeValue)
        {
            // A real step takes precedence: the fake value is left unchanged and false is
            // returned. Passing null ends the preview so the cell becomes editable.
            if (m_PropertyStep != null)
                return false;

            m_NumericFakeValue = fakeValue;
            return true;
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


        protected void TryApplyDefaultValue()
        {
            // A preview item never creates a step.
            if (m_NumericFakeValue.HasValue)
                return;

            if (!(m_Property is INumericProperty)) return;
            INumericProperty property = m_Property as INumericProperty;
            if (!property.Value.HasValue) return;
            IPropertyStep symbolStep = DataManager.CreateSymbolStep(m_Property) as IPropertyStep;
            try
            {
                symbolStep.SymbolValue.BindingValue = property.Value.Value.ToString(NumberFormatInfo.CurrentInfo);
                DataManager.AttachSymbolStep(m_Time, symbolStep);
                // Set only after the attach succeeds; on a caught exception the item keeps no
                // step, even if it held one before.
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

        private NumericFormatInfo NumericFormatInfoWithUnit
        {
            get
            {
                // One shared instance for all items. It is used to display in QueryCell and to
                // validate and parse in SaveCell, so text shown with units is accepted back
                // unchanged.
                if (s_NumericFormatInfoWithUnit == null)
                {
                    s_NumericFormatInfoWithUnit = new NumericFormatInfo();
                    s_NumericFormatInfoWithUnit.UseUnits = true;
                }
                return s_NumericFormatInfoWithUnit;
            }
        }

        /// <summary>
        /// Queries the cell.
        /// </summary>
        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            // A real step wins over a fake value; with neither, the text is empty.
            if (m_PropertyStep == null && !m_NumericFakeValue.HasValue)
            {
                cellStyle.Text = string.Empty;
            }
            else if (m_PropertyStep != null)
            {
                var value = m_PropertyStep.SymbolValue as INumericSymbolValue;
                if (value != null && m_ShowUnit)
                {
                    var symbol = m_PropertyStep.Symbol as IProperty;
                    var type = symbol.ValueType as ITypeNumeric;
                    // Numeric values are formatted through the property's numeric type so the unit
                    // appears; other values show their binding text.
                    cellStyle.Text = type.ToString(value.Value, NumericFormatInfoWithUnit);
                }
                else
                {
                    cellStyle.Text = m_PropertyStep.SymbolValue.BindingValue;
                }
            }
            else if (m_Property != null && m_NumericFakeValue.HasValue)
            {
                var type = m_Property.ValueType as ITypeNumeric;
                if (type != null && m_ShowUnit)
                {
                    // Formatted the same way as a real numeric value, so a preview differs only by
                    // its grey background.
                    cellStyle.Text = type.ToString(m_NumericFakeValue, NumericFormatInfoWithUnit);
                }
                else
                {
                    cellStyle.Text = type.ToString(m_NumericFakeValue, FormatInfo.DefaultFormat);
                }
            }

            // Choices and tooltips are set only for editable cells; a preview item falls to the
            // read-only branch below.
            if (m_Property != null && m_NumericFakeValue == null)
            {
                string[] choicesStrings = m_Property.GetChoiceList();

                // An empty choice list gives a free-text cell.
                if (choicesStrings.Length > 0)
                {
                    cellStyle.CellType = GridCellTypeName.ComboBox;

                    cellStyle.ChoiceList = new StringCollection();
                    cellStyle.ChoiceList.AddRange(choicesStrings);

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
                                // Example: 35 choices show 20 rows, 5 choices show 5.
                                listBoxPart.DropDownRows = choicesStrings.Length > MaxDropDownItem ? MaxDropDownItem : choicesStrings.Length;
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

                if (ConstraintError != null && ConstraintError.HasError)
                    cellStyle.CellTipText = ConstraintError.ErrorMessage;
                else
                    cellStyle.CellTipText = GetToolTipText();
            }

            else
            {
                cellStyle.ReadOnly = true;
                if (m_NumericFakeValue.HasValue)
                {
                    cellStyle.CellTipText = GetToolTipText();
                    // The grey background marks a preview value that cannot be edited.
                    cellStyle.BackColor = SystemColors.ControlLight;
                }
            }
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

            // Preview cells never write back to the method.
            if(m_NumericFakeValue.HasValue)
                return string.Empty;

            //if m_Property is null we have nothing to do here
            if (m_Property == null)
                return string.Empty;

            //initialize error message
            string message = string.Empty;

            //if style text is empty, remove existing step
            if (string.IsNullOrEmpty(cellStyle.Text))
            {
                // Empty text deletes the step and any duplicates.
                Remove();
            }

            else
            {
                IPropertyStep step = m_PropertyStep;
                // A fresh step is attached only after its text validates, so invalid input never
                // adds a step.
                if (step == null)
                    step = grid.DataManager.CreateSymbolStep(m_Property) as IPropertyStep;

                if(step != null)
                {
                    if (step.SymbolValue is INumericSymbolValue && m_ShowUnit)
                    {
                        var symbol = step.Symbol as IProperty;
                        var type = symbol.ValueType as ITypeNumeric;
                        // Validated and parsed with the same unit-aware format used for display,
                        // so the shown text round-trips.
                        var result = type.Validate(cellStyle.Text, NumericFormatInfoWithUnit, true);
                        if (result.Success) //new valid value, change existing step
                        {
                            // Duplicates are deleted only after a valid value; invalid input keeps
                            // them and returns the error.
                            RemoveOddSteps();
                            var value = step.SymbolValue as INumericSymbolValue;
                            value.Value = type.Parse(cellStyle.Text, NumericFormatInfoWithUnit, true);
                            // An existing step is already attached; only a fresh one is attached
                            // at m_Time.
                            if (m_PropertyStep == null)
                                grid.DataManager.AttachSymbolStep(m_Time, step);
                            m_PropertyStep = step;
                        }
                        else
                        {
                            message = result.ErrorMessage;
                        }
                    }
                    else
                    {
                        // Non-numeric values, and every value when units are hidden, go through
                        // the binding text.
                        ParseResult parseResult = step.SymbolValue.ValidateValue(cellStyle.Text);
                        if (parseResult.Success) //new valid value, change existing step
                        {
                            RemoveOddSteps();
                            step.SymbolValue.BindingValue = cellStyle.Text;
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
            }

            // string.Empty on success, removal or a preview cell; otherwise the validation error
            // message.
            return message;
        }

        /// <summary>
        /// Updates the property step with a new property and a new time.
        /// </summary>
        public void Update(GridDataManager manager, double time, IProperty property)
        {
            // Stored before the early return, so later saves use the new property and time even
            // without a step.
            m_Property = property;
            m_Time = time;

            //no property step present, no updating needed.
            if (m_PropertyStep == null)
                return;

            //the property is removed.
            if (property == null)
            {
                RemoveOddSteps();
                m_PropertyStep.Remove();
                m_PropertyStep = null;
                return; // this item will be removed.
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
                // Attached at the new time by the check at the end when it has no time step yet.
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
                // Detached from the old time step and attached at the new one, keeping its value.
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
                if (m_OddSteps.Count > 0)
                {
                    return GridBase.GetWarningIcon();
                }
                if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Error)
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
                tooltipText = string.Format(Properties.Resources.MultiplePropertiesWarning, stepContent);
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
            if (m_OddSteps.Count > 0)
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
                // Null when no step exists, which includes every preview item.
                if(m_PropertyStep != null)
                    return m_PropertyStep.SymbolValue.ConstraintError;
                return null;
            }
        }

        private static NumericFormatInfo s_NumericFormatInfoWithUnit;
    }

}
