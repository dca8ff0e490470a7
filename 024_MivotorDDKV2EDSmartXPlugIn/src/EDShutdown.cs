/*
 * Adds the electrochemical detector's settings to both the SmartX shutdown and standby editors,
 * building a matching pair of property nodes and tasks for each setting. The constructor registers
 * the device with both settings trees and then creates the nodes. Mode nodes are created only when
 * the base method yields a last initial mode value. Cell nodes are always created, starting at
 * 0.0. DC voltage nodes are created only when that mode is DcAmp. Change handlers on the mode and
 * cell nodes recompute whether the voltage node is enabled, and every node is placed under its
 * device node with a task in the During stage.
 */
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents;

namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
    /// <summary>
    /// Class to create a SmartX shutdown component for the electrochemical detector.
    /// </summary>
    internal class EDShutdown : ShutdownStandbyComponentBase
    {
        #region private members

        /// <summary>
        /// Compared with the mode node's binding value to decide whether the voltage node is
        /// enabled.
        /// </summary>
        private static readonly string m_PropertyDCAmp = "DCAmp";
        private const DeviceCategory m_Category = DeviceCategory.ED;
        /// <summary>
        /// Initial value of both cell nodes. The handlers enable voltage only when the cell value
        /// is exactly 1.0, so a new node starts with voltage disabled.
        /// </summary>
        private const double m_DefaultCellOff = 0.0;

        private readonly ISymbol m_DeviceSymbol;                      // symbol of ED

        private readonly ISmartShutdown m_ShutdownComponent;        // shutdown component
        private readonly ISmartStandby m_StandbyComponent;          // standby component

        private readonly ISmartXDeviceNode m_ShutdownDeviceNode;    // ED device node
        private readonly ISmartXDeviceNode m_StandbyDeviceNode;     // ED standby device node

        /// <summary>
        /// Mode and voltage nodes stay null when their creation conditions are not met. Cell nodes
        /// are always assigned.
        /// </summary>
        private ISmartXPropertyNode m_ModeNode;       // ED mode shutdown setting
        private ISmartXPropertyNode m_CellNode;       // ED cell shutdown setting
        private ISmartXPropertyNode m_VoltageNode;    // ED voltage shutdown setting

        private ISmartXPropertyNode m_ModeStandby;       // ED mode standby setting
        private ISmartXPropertyNode m_CellStandby;       // ED cell standby setting
        private ISmartXPropertyNode m_VoltageStandby;    // ED voltage standby setting

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new EDShutdown instance.
        /// </summary>
        public EDShutdown(ISmartXPlugIn plugIn)
            : base(plugIn)
        {
            m_DeviceSymbol = plugIn.Symbol;
            m_ShutdownComponent = plugIn.SmartShutdown;
            m_StandbyComponent = plugIn.SmartStandby;
            // Both device nodes must exist before CreateShutDownStandbyComponents runs, because
            // every node created there is added to their Children.
            m_ShutdownDeviceNode = ShutdownSettings.RegisterDevice(m_Category, m_DeviceSymbol);
            m_StandbyDeviceNode = StandbySettings.RegisterDevice(m_Category, m_DeviceSymbol);

            // Runs last because it reads every field assigned above.
            CreateShutDownStandbyComponents();
        }

        #endregion

        private void CreateShutDownStandbyComponents()
        {
            // Mode
            INumericProperty modeProperty = m_DeviceSymbol.Child("Mode") as INumericProperty;
            // A null result skips the mode nodes, and because null never equals DcAmp, it also
            // skips the voltage nodes.
            EDStartup.EdMode? edMode = (EDStartup.EdMode?)m_ShutdownComponent.PlugIn.BaseMethod.GetLastInitialPropertyStepValue(modeProperty);

            if (edMode != null)
            {
                m_ModeNode = m_ShutdownComponent.Settings.CreatePropertyNode(modeProperty,
                    Properties.Resources.StartupSettingMode, null);
                // The mode follows the method's value and is shown disabled, so it cannot be
                // edited here.
                m_ModeNode.UseMethodValue = true;
                m_ModeNode.Enabled = false;
                m_ModeNode.Value.PropertyChanged += OnPropertyChanged;
                m_ShutdownDeviceNode.Children.Add(m_ModeNode);
                // The lambda lets the task query the device node's CanCreateSteps rather than a
                // value captured now.
                m_ShutdownComponent.Tasks.Add(new
                    DDK.V2.CommonTasks.SmartXPlugIn.PropertyTask(m_ModeNode, SmartShutdownStage.During.ToString(), () => m_ShutdownDeviceNode.CanCreateSteps),
                    m_Category);

                m_ModeStandby = m_StandbyComponent.Settings.CreatePropertyNode(modeProperty,
                    Properties.Resources.StartupSettingMode, null);
                m_ModeStandby.UseMethodValue = true;
                m_ModeStandby.Enabled = false;
                m_ModeStandby.Value.PropertyChanged += OnStandbyPropertyChanged;
                m_StandbyDeviceNode.Children.Add(m_ModeStandby);
                // Standby tasks also use the shutdown During stage name.
                m_StandbyComponent.Tasks.Add(new
                    DDK.V2.CommonTasks.SmartXPlugIn.PropertyTask(m_ModeStandby, SmartShutdownStage.During.ToString(), () => m_StandbyDeviceNode.CanCreateSteps),
                    m_Category);
            }

            // Cell
            INumericProperty cellProperty = m_DeviceSymbol.Child("CellControl") as INumericProperty;
            m_CellNode = m_ShutdownComponent.Settings.CreatePropertyNode(cellProperty,
                Properties.Resources.StartupSettingCell, m_DefaultCellOff);
            // Unlike mode, the cell uses its own setting, which starts at m_DefaultCellOff instead
            // of the method value.
            m_CellNode.UseMethodValue = false;
            m_CellNode.Value.PropertyChanged += OnPropertyChanged;
            AddSimpleShutdownTask(m_CellNode);

            m_CellStandby = m_StandbyComponent.Settings.CreatePropertyNode(cellProperty,
                Properties.Resources.StartupSettingCell, m_DefaultCellOff);
            m_CellStandby.UseMethodValue = false;
            m_CellStandby.Value.PropertyChanged += OnStandbyPropertyChanged;
            AddSimpleStandbyTask(m_CellStandby);

            // Voltage (only needed for DC mode)
            if (edMode == EDStartup.EdMode.DcAmp)
            {
                INumericProperty voltageProperty =
                    m_DeviceSymbol.Child("DC_Voltage") as INumericProperty;
                m_VoltageNode = m_ShutdownComponent.Settings.CreatePropertyNode(voltageProperty,
                    Properties.Resources.StartupSettingDCVoltage, null);
                // No change handler is attached to voltage. Only its Enabled state is driven, by
                // the handlers below.
                m_VoltageNode.UseOnlineValue = true;
                m_ShutdownDeviceNode.Children.Add(m_VoltageNode);
                m_ShutdownComponent.Tasks.Add(new
                    DDK.V2.CommonTasks.SmartXPlugIn.PropertyTask(m_VoltageNode, SmartShutdownStage.During.ToString(), () => m_ShutdownDeviceNode.CanCreateSteps),
                    m_Category);

                m_VoltageStandby = m_StandbyComponent.Settings.CreatePropertyNode(voltageProperty,
                    Properties.Resources.StartupSettingDCVoltage, null);
                m_VoltageStandby.UseOnlineValue = true;
                m_StandbyDeviceNode.Children.Add(m_VoltageStandby);
                m_StandbyComponent.Tasks.Add(new
                    DDK.V2.CommonTasks.SmartXPlugIn.PropertyTask(m_VoltageStandby, SmartShutdownStage.During.ToString(), () => m_StandbyDeviceNode.CanCreateSteps),
                    m_Category);
            }
        }

        #region private methods

        /// <summary>
        /// Reacts to Value changes on the shutdown mode or cell node. Example: cell at 1.0 with
        /// mode binding "DCAmp" enables voltage, while cell at 0.0 disables it.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (m_VoltageNode != null && e.PropertyName == "Value")
            {
                // The double comparison is exact, so only the value 1.0 counts as cell on.
                m_VoltageNode.Enabled = m_CellNode.ValueAsDouble == 1.0 && m_ModeNode.Value.BindingValue == m_PropertyDCAmp;
            }
        }

        /// <summary>
        /// Same rule as OnPropertyChanged, applied to the standby nodes, which are tracked
        /// separately.
        /// </summary>
        private void OnStandbyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (m_VoltageStandby != null && e.PropertyName == "Value")
            {
                m_VoltageStandby.Enabled = m_CellStandby.ValueAsDouble == 1.0 && m_ModeStandby.Value.BindingValue == m_PropertyDCAmp;
            }
        }

        /// <summary>
        /// Unlike the PropertyTask entries, this task gets no CanCreateSteps condition.
        /// </summary>
        private void AddSimpleShutdownTask(ISmartXPropertyNode node)
        {
            m_ShutdownDeviceNode.Children.Add(node);
            var task = new SimplePropertyTask(node, SmartShutdownStage.During.ToString());
            m_ShutdownComponent.Tasks.Add(task, m_Category);
        }

        /// <summary>
        /// Standby counterpart of AddSimpleShutdownTask. It adds the node under the standby device
        /// node, with a task in the During stage.
        /// </summary>
        private void AddSimpleStandbyTask(ISmartXPropertyNode node)
        {
            m_StandbyDeviceNode.Children.Add(node);
            var task = new SimplePropertyTask(node, SmartShutdownStage.During.ToString());
            m_StandbyComponent.Tasks.Add(task, m_Category);
        }

        #endregion
    }
}
