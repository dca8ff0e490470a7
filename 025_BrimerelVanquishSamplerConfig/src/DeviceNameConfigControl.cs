/*
 * Edits the device names of the main module, the first and second injection unit and the charger,
 * along with the instrument maps of both injection units, directly in the XML nodes of the sampler
 * configuration. AttachToParentControl must run first, because FillSettings reads the parser and
 * the instrument names through the attached objects. FillSettings stores each XML node in the Tag
 * of its editor, so SaveSettings can write the edited values straight back. Each text box
 * validates a changed name through the parent page's callbacks; once the name is accepted, it is
 * cached in a name field that DoesDeviceNameAlreadyExist compares against.
 * UpdateSamplerConfiguration switches between single and dual layout, hiding the second unit's
 * editors and moving the charger row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK;
using Brimerel.Vanquish.Utils;
using Brimerel.Vanquish.Utils.Controls;
using ConfigHelpers;

namespace Brimerel.Vanquish.Sampler.Config
{
    /// <summary>
    /// User Interface part to edit the device names of sampler, charger and main module
    /// </summary>
    public class DeviceNameConfigControl : UserControl
    {
        #region Members

        /// <summary>
        /// Supplies the config parser, the error provider and the validation callbacks; it must be
        /// set by AttachToParentControl before FillSettings or any validation handler runs.
        /// </summary>
        private ParentConfigPageArguments m_parentPageLink = null;
        /// <summary>
        /// Source of the instrument names that FillInstrumentsSettings turns into the choices of
        /// both instrument combos.
        /// </summary>
        private IInstrumentInfo m_instrumentInfo = null;

        /// <summary>
        /// Last accepted name of each editor, set on load and in DeviceName_Validated. The
        /// validating handlers skip unchanged text by comparing with these, and
        /// DoesDeviceNameAlreadyExist checks against them rather than against the live text.
        /// </summary>
        string m_mainDeviceName = String.Empty;
        string m_sampler1DeviceName = String.Empty;
        string m_sampler2DeviceName = String.Empty;
        string m_chargerDeviceName = String.Empty;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceNameConfigControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Public function to attach the parent page arguments and the instrument information to this control
        /// </summary>
        /// <param name="parentArgs">Arguments of the parent configuration page</param>
        /// <param name="instrumentInfo">Information about the available instruments</param>
        public void AttachToParentControl(ParentConfigPageArguments parentArgs, IInstrumentInfo instrumentInfo)
        {
            m_parentPageLink = parentArgs;
            m_instrumentInfo = instrumentInfo;
        }

        /// <summary>
        /// Public function to initialize the UI of this control with the values coming from the configuration parser object
        /// </summary>
        public void FillSettings()
        {
            // The main device node is read through the base parser, while the unit and charger
            // nodes are read through this sampler-specific cast.
            var samplerConfig = m_parentPageLink.ConfigParser as SamplerConfigurationParser;

            // Set the text for the main device name
            System.Xml.XmlNode node = m_parentPageLink.ConfigParser.GetDeviceParameterNode("MainDevice", "Device Name");

            this.teBo_MainModule.Tag = node;                    // Save in the control for simple write back
            this.teBo_MainModule.Text = node.InnerText;
            // Seeds the accepted name, so leaving the box unchanged does not trigger validation.
            m_mainDeviceName = node.InnerText;

            // Set the text for the sampler device name
            node = samplerConfig.GetDeviceParameterNode("Sampler1", "Device Name");
            this.teBo_Sampler1.Tag = node;                    // Save in the control for simple write back
            this.teBo_Sampler1.Text = node.InnerText;
            m_sampler1DeviceName = teBo_Sampler1.Text;

            // Set the text for Sampler 2 device name
            node = samplerConfig.GetDeviceParameterNode("Sampler2", "Device Name");
            // The second unit's node may be absent. Its box is then left empty with no Tag, so
            // SaveSettings skips it, and m_sampler2DeviceName keeps its previous value.
            bool bHasSampler2Node = (node != null);
            if (node != null)
            {
                this.teBo_Sampler2.Tag = node;
                this.teBo_Sampler2.Text = node.InnerText;
                m_sampler2DeviceName = teBo_Sampler2.Text;
            }
            else
            {
                this.teBo_Sampler2.Tag = null;
                this.teBo_Sampler2.Text = string.Empty;
            }

            // Set the text for Charger device name
            node = samplerConfig.GetDeviceParameterNode("Charger", "Device Name");
            this.teBo_Charger.Tag = node;                   // Save in the control simple write back
            this.teBo_Charger.Text = node.InnerText;
            m_chargerDeviceName = teBo_Charger.Text;

            // Set the combobox for the Instruments settings
            FillInstrumentsSettings(samplerConfig);

            // Update the Sampler Configuration
            UpdateSamplerConfiguration(bHasSampler2Node && samplerConfig.NumberOfInjectionUnits == 2);
        }

        /// <summary>
        /// Public function to save the updated setting back to the configuration parser object
        /// </summary>
        public void SaveSettings()
        {
            (this.teBo_MainModule.Tag as System.Xml.XmlNode).InnerText = teBo_MainModule.Text;
            (this.teBo_Sampler1.Tag as System.Xml.XmlNode).InnerText = teBo_Sampler1.Text;
            // The second unit's name is written only when FillSettings found its node.
            System.Xml.XmlNode node = (this.teBo_Sampler2.Tag as System.Xml.XmlNode);
            if(node != null)
                node.InnerText = teBo_Sampler2.Text;

            // Each combo commits its own selection first; the resulting map is then written as
            // text into the Instruments node kept in its Tag.
            instrumentComboCtrl1.SaveSettings();
            System.Xml.XmlNode instrumentMapNode = (instrumentComboCtrl1.Tag as System.Xml.XmlNode);
            if(instrumentMapNode != null)
                instrumentMapNode.InnerText = instrumentComboCtrl1.InstrumentMap.ToString();

            // When the second combo is disabled (single layout), its node receives the first
            // unit's map instead, so both units stay on the same instruments. This happens only if
            // the first unit has an Instruments node.
            if (instrumentComboCtrl2.Enabled)
            {
                instrumentComboCtrl2.SaveSettings();
                instrumentMapNode = (instrumentComboCtrl2.Tag as System.Xml.XmlNode);
                if (instrumentMapNode != null)
                    instrumentMapNode.InnerText = instrumentComboCtrl2.InstrumentMap.ToString();
            }
            else if (instrumentMapNode != null)
            {
                System.Xml.XmlNode instrumentMapNode2 = (instrumentComboCtrl2.Tag as System.Xml.XmlNode);
                if (instrumentMapNode2 != null)
                    instrumentMapNode2.InnerText = instrumentComboCtrl1.InstrumentMap.ToString();
            }

            (this.teBo_Charger.Tag as System.Xml.XmlNode).InnerText = teBo_Charger.Text;
        }

        /// <summary>
        /// Function to update the configuration option for the charger
        /// </summary>
        internal void UpdateChargerOption(Boolean enabled)
        {
            // A disabled charger box is also left out of the check in DoesDeviceNameAlreadyExist.
            lb_Charger.Enabled = enabled;
            teBo_Charger.Enabled = enabled;
        }

        /// <summary>
        /// Function to update the configuration for the sampler (Single Sampler vs Dual Sampler)
        /// </summary>
        internal void UpdateSamplerConfiguration(Boolean has2InjectionUnits)
        {
            // Dual layout shows and enables the second unit's name box and both instrument combos,
            // and switches the first unit's label to its dual-sampler text.
            if (has2InjectionUnits)
            {
                teBo_Sampler2.Enabled = true;
                teBo_Sampler2.Visible = true;
                lb_Sampler2.Enabled = true;
                lb_Sampler2.Visible = true;
                lb_Sampler1.Text = Config.Properties.Resources.FirstInjectionUnitDualSampler;

                instrumentComboCtrl1.Enabled = true;
                instrumentComboCtrl1.Visible = true;
                instrumentComboCtrl2.Enabled = true;
                instrumentComboCtrl2.Visible = true;
            }
            else
            {
                // Single layout hides the second unit's editors and then copies the first unit's
                // instrument map into the second combo, so the maps must already be loaded;
                // FillSettings therefore calls this after FillInstrumentsSettings.
                teBo_Sampler2.Enabled = false;
                teBo_Sampler2.Visible = false;
                lb_Sampler2.Enabled = false;
                lb_Sampler2.Visible = false;
                lb_Sampler1.Text = Config.Properties.Resources.FirstInjectionUnitSingleSampler;

                instrumentComboCtrl1.Enabled = false;
                instrumentComboCtrl1.Visible = false;
                instrumentComboCtrl2.Enabled = false;
                instrumentComboCtrl2.Visible = false;

                // Make sure the second sampler follows the first
                instrumentComboCtrl2.InstrumentMap = instrumentComboCtrl1.InstrumentMap;
            }
            // Moves the charger row and resizes the group box to match the number of visible unit
            // rows.
            UpdateControlGeometry(has2InjectionUnits);
        }


        #endregion

        #region Event Handler

        /// <summary>
        /// Runs only after the matching Validating handler accepted the text. It records the new
        /// text as the accepted name and clears any error shown on the box.
        /// </summary>
        private void DeviceName_Validated(object sender, EventArgs e)
        {
            // Remove error from error provider
            TextBox tb = sender as TextBox;

            if (tb == teBo_MainModule)
            {
                m_mainDeviceName = teBo_MainModule.Text;
            }
            else if (tb == teBo_Sampler1)
            {
                m_sampler1DeviceName = teBo_Sampler1.Text;
            }
            else if (tb == teBo_Sampler2)
            {
                m_sampler2DeviceName = teBo_Sampler2.Text;
            }
            else if (tb == teBo_Charger)
            {
                m_chargerDeviceName = teBo_Charger.Text;
            }

            if (m_parentPageLink.ErrorProvider != null && tb != null)
            {
                m_parentPageLink.ErrorProvider.SetError(tb, String.Empty);
            }
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Private function to fill in the Gui for instruments settings
        /// </summary>
        /// <param name="cfg"></param>
        private void FillInstrumentsSettings(SamplerConfigurationParser cfg)
        {
            // Get the list of possible instruments
            List<InstrumentInfo> lstInsts = new List<InstrumentInfo>();
            // Probes the 16 single-bit instrument IDs 1, 2, 4 … 32768. For example, n = 3 gives ID
            // 8, which is listed only when the instrument info returns a non-empty name for it.
            // The same list feeds both combos.
            for (int n = 0; n < 16; n++)
            {
                if (!String.IsNullOrEmpty(m_instrumentInfo.GetInstrumentName((InstrumentID)(1 << n))))
                {
                    lstInsts.Add(new InstrumentInfo((long)(1 << n), m_instrumentInfo.GetInstrumentName((InstrumentID)(1 << n))));
                }
            }

            // Get the XML node from the configuration
            System.Xml.XmlNode instrumentMapNode = cfg.GetDeviceParameterNode("Sampler1", "Instruments");
            // The Sampler2 node is kept in the second combo's Tag even when it is null;
            // SaveSettings then skips writing to it.
            System.Xml.XmlNode instrumentMapNode2 = cfg.GetDeviceParameterNode("Sampler2", "Instruments");

            this.instrumentComboCtrl1.Tag = instrumentMapNode;                    // Save in the control for simple write back
            this.instrumentComboCtrl2.Tag = instrumentMapNode2;                    // Save in the control for simple write back

            // Make sure the control is initialized with available instruments
            instrumentComboCtrl1.SetInstruments(lstInsts);
            instrumentComboCtrl2.SetInstruments(lstInsts);

            // Update the combobox
            instrumentComboCtrl1.InstrumentMap = cfg.GetDeviceInstrumentMap("Sampler1");
            instrumentComboCtrl2.InstrumentMap = cfg.GetDeviceInstrumentMap("Sampler2");

            // Both combos share one approval handler, which rejects overlapping instrument
            // selections while the two units carry the same name.
            instrumentComboCtrl1.InstrumentMapChanged += OnCheckInjectionUnitsDeviceNames;
            instrumentComboCtrl2.InstrumentMapChanged += OnCheckInjectionUnitsDeviceNames;
        }

        /// <summary>
        /// Approve method for both instrument combo boxes and checks if the injection units are using the same device names
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCheckInjectionUnitsDeviceNames(Object sender, SelectedInstrumentMapValidatingArgs args)
        {
            // The counterpart is the other combo; any sender that is not the first combo is paired
            // with the first.
            InstrumentComboCtrl instrumentCombo = sender as InstrumentComboCtrl;
            InstrumentComboCtrl counterpart = instrumentCombo == instrumentComboCtrl1 ? instrumentComboCtrl2 : instrumentComboCtrl1;

            // The check applies only when both combos are enabled, as in dual layout, and an error
            // provider exists. Otherwise the change is accepted without touching any error.
            if (instrumentCombo != null && counterpart != null && m_parentPageLink.ErrorProvider != null && instrumentCombo.Enabled && counterpart.Enabled)
            {
                // Instrument maps are bit sets. For example, a new value of 3 (binary 0011)
                // against a counterpart of 2 (0010) gives 2, so the units would share an
                // instrument and must then have different names.
                if ((args.NewValue & counterpart.InstrumentMap) != 0)
                {
                    // Compares the current texts of both unit boxes, not the cached accepted
                    // names. Equal names reject the change and show the error on the combo being
                    // changed.
                    if (String.Compare(teBo_Sampler1.Text, teBo_Sampler2.Text) == 0)
                    {
                        m_parentPageLink.ErrorProvider.SetError(instrumentCombo, Config.Properties.Resources.Error_DualSamplerDeviceNameIdentical);
                        args.Validated = false;
                        return;
                    }
                    else
                    {
                        m_parentPageLink.ErrorProvider.SetError(instrumentCombo, String.Empty);
                        args.Validated = true;
                        return;
                    }
                }
                else
                {
                    m_parentPageLink.ErrorProvider.SetError(instrumentCombo, String.Empty);
                    args.Validated = true;
                    return;
                }
            }
            args.Validated = true;
            return;
        }


        /// <summary>
        /// Function updates the geometry of the control
        /// </summary>
        private void UpdateControlGeometry(Boolean has2InjectionUnits)
        {
            if (has2InjectionUnits)
            {
                // offset is the vertical spacing of one row, taken from the first two rows. In
                // dual layout the charger row goes one row below the second unit: rows 26 apart
                // with the second unit at Y 78 put the charger at Y 104.
                int offset = teBo_Sampler1.Top - teBo_MainModule.Top;
                lb_Charger.Location = new Point(lb_Sampler2.Left, lb_Sampler2.Top + offset);
                teBo_Charger.Location = new Point(teBo_Sampler2.Left, teBo_Sampler2.Top + offset);
                // The group box is resized to end 3 pixels below the charger box. A charger at Y
                // 104 with height 20 and a group box at Y 10 gives 104 + 20 + 3 − 10 = 117.
                gB_DeviceNames.Height = teBo_Charger.Location.Y + teBo_Charger.Height + 3 - gB_DeviceNames.Location.Y;
            }
            else
            {
                // In single layout the charger takes the hidden second unit's row, which shortens
                // the group box by one row.
                lb_Charger.Location = new Point(lb_Sampler2.Left, lb_Sampler2.Top);
                teBo_Charger.Location = new Point(teBo_Sampler2.Left, teBo_Sampler2.Top);
                gB_DeviceNames.Height = teBo_Charger.Location.Y + teBo_Charger.Height + 3 - gB_DeviceNames.Location.Y;
            }
            this.Update();
        }


        /// <summary>
        /// Function to check whether a device name is already in use by one of the modules
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        internal bool DoesDeviceNameAlreadyExist(string devName, long isAttachedTo)
        {
            // Compares devName against the accepted names of the main module, the units and the
            // charger; any single match makes the result true.
            bool exists = false;
            int attachTo = (int)isAttachedTo;

            exists |= (devName.CompareTo(m_mainDeviceName) == 0);
            // A value of Right leaves out the first unit's name, and Left leaves out the second
            // unit's. Any other value, such as All, checks both. The second unit and the charger
            // count only while their boxes are enabled.
            if (attachTo != (int)IsAttachedToEN.Right)
            {
                exists |= (devName.CompareTo(m_sampler1DeviceName) == 0);
            }
            if (attachTo != (int)IsAttachedToEN.Left)
            {
                exists |= (teBo_Sampler2.Enabled && (devName.CompareTo(m_sampler2DeviceName) == 0));
            }
            exists |= (teBo_Charger.Enabled && (devName.CompareTo(m_chargerDeviceName) == 0));

            return exists;
        }


        #endregion


        #region Validating Events and helper functions

        /// <summary>
        /// Function to validate the device name of the charger and comparing with the other already set device names
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChargerDeviceName_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == teBo_Charger)
            {
                // Validation runs only when the text differs from the last accepted name, so
                // unchanged text is accepted without calling the parent page's callbacks.
                if (tb.Text.CompareTo(m_chargerDeviceName) != 0)
                {
                    DeviceName_Validating(tb, e);
                }
            }
        }

        /// <summary>
        /// Function to validate the device name of the sampler and comparing with the other already set device names
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sampler1DeviceName_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == teBo_Sampler1)
            {
                if (tb.Text.CompareTo(m_sampler1DeviceName) != 0)
                {
                    DeviceName_Validating(tb, e);
                }
            }
        }

        /// <summary>
        /// Validates the second unit's name in the same way as the other boxes, skipping the
        /// callbacks when the text is unchanged.
        /// </summary>
        private void Sampler2DeviceName_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == teBo_Sampler2)
            {
                if (tb.Text.CompareTo(m_sampler2DeviceName) != 0)
                {
                    DeviceName_Validating(tb, e);
                }
            }
        }
        /// <summary>
        /// Function to validate the device name of the main module and comparing with the other already set device names
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainDeviceName_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == teBo_MainModule)
            {
                if (tb.Text.CompareTo(m_mainDeviceName) != 0)
                {
                    DeviceName_Validating(tb, e);
                }
            }
        }

        /// <summary>
        ///  Function collect the validating events for similar tasks
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="e"></param>
        private void DeviceName_Validating(TextBox tb, CancelEventArgs e)
        {
            bool bXmlCfgError = false;
            // The side restriction applies when the second combo is hidden or disabled, or when
            // the two combos currently map different instruments. Only when both units are active
            // with identical maps is every name checked as All.
            bool bUseSamplerInstrumentMapRestriction = ((!instrumentComboCtrl2.Visible || !instrumentComboCtrl2.Enabled) || (instrumentComboCtrl1.CurrentInstrumentMap != instrumentComboCtrl2.CurrentInstrumentMap));
            IsAttachedToEN eIsAttachedInstrument = IsAttachedToEN.All;

            // Only the two unit boxes get a side; the main module and charger names always use
            // All.
            if (bUseSamplerInstrumentMapRestriction)
            {
                if (tb == teBo_Sampler1)
                {
                    eIsAttachedInstrument = IsAttachedToEN.Left;
                }
                else if (tb == teBo_Sampler2)
                {
                    eIsAttachedInstrument = IsAttachedToEN.Right;
                }
            }
            else
            {
                eIsAttachedInstrument = IsAttachedToEN.All;
            }
            if (tb != null)
            {
                if (m_parentPageLink.DeviceNameValidationCb != null)
                {
                    // The parent page's general name check runs first. Its error text, empty when
                    // the name is valid, is shown on the box.
                    m_parentPageLink.DeviceNameValidationCb(tb.Text, out string strError);

                    // Set the error in the error provider
                    if (m_parentPageLink.ErrorProvider != null)
                    {
                        m_parentPageLink.ErrorProvider.SetError(tb, strError);
                    }
                    bXmlCfgError = !String.IsNullOrEmpty(strError);
                }

                // The duplicate-name check runs only after the general check passed, and its
                // result replaces the provider's error on the box. The chosen side is passed on as
                // a long.
                if (!bXmlCfgError && m_parentPageLink.DuplicateDeviceNamesCbOnInstrument != null)
                {
                    m_parentPageLink.DuplicateDeviceNamesCbOnInstrument(tb.Text, out string strError, true, (long)eIsAttachedInstrument);

                    // Set the error in the error provider
                    if (m_parentPageLink.ErrorProvider != null)
                    {
                        m_parentPageLink.ErrorProvider.SetError(tb, strError);
                    }
                    bXmlCfgError |= !String.IsNullOrEmpty(strError);
                }
            }

            // Cancelling keeps focus in the box and suppresses the Validated event, so the cached
            // name is not updated.
            e.Cancel = bXmlCfgError;
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout whose positions and texts come from the resource file. Each text
        /// box routes Validating to its own handler and Validated to the shared
        /// DeviceName_Validated.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceNameConfigControl));
            this.gB_DeviceNames = new System.Windows.Forms.GroupBox();
            this.instrumentComboCtrl2 = new ConfigHelpers.InstrumentComboCtrl();
            this.instrumentComboCtrl1 = new ConfigHelpers.InstrumentComboCtrl();
            this.lb_Charger = new System.Windows.Forms.Label();
            this.lb_Sampler2 = new System.Windows.Forms.Label();
            this.lb_Sampler1 = new System.Windows.Forms.Label();
            this.lb_MainDevice = new System.Windows.Forms.Label();
            this.teBo_Charger = new System.Windows.Forms.TextBox();
            this.teBo_Sampler2 = new System.Windows.Forms.TextBox();
            this.teBo_Sampler1 = new System.Windows.Forms.TextBox();
            this.teBo_MainModule = new System.Windows.Forms.TextBox();
            this.gB_DeviceNames.SuspendLayout();
            this.SuspendLayout();
            // 
            // gB_DeviceNames
            // 
            this.gB_DeviceNames.Controls.Add(this.instrumentComboCtrl2);
            this.gB_DeviceNames.Controls.Add(this.instrumentComboCtrl1);
            this.gB_DeviceNames.Controls.Add(this.lb_Charger);
            this.gB_DeviceNames.Controls.Add(this.lb_Sampler2);
            this.gB_DeviceNames.Controls.Add(this.lb_Sampler1);
            this.gB_DeviceNames.Controls.Add(this.lb_MainDevice);
            this.gB_DeviceNames.Controls.Add(this.teBo_Charger);
            this.gB_DeviceNames.Controls.Add(this.teBo_Sampler2);
            this.gB_DeviceNames.Controls.Add(this.teBo_Sampler1);
            this.gB_DeviceNames.Controls.Add(this.teBo_MainModule);
            resources.ApplyResources(this.gB_DeviceNames, "gB_DeviceNames");
            this.gB_DeviceNames.Name = "gB_DeviceNames";
            this.gB_DeviceNames.TabStop = false;
            // 
            // instrumentComboCtrl2
            // 
            this.instrumentComboCtrl2.InstrumentMap = 0L;
            resources.ApplyResources(this.instrumentComboCtrl2, "instrumentComboCtrl2");
            this.instrumentComboCtrl2.Name = "instrumentComboCtrl2";
            // 
            // instrumentComboCtrl1
            // 
            this.instrumentComboCtrl1.InstrumentMap = 0L;
            resources.ApplyResources(this.instrumentComboCtrl1, "instrumentComboCtrl1");
            this.instrumentComboCtrl1.Name = "instrumentComboCtrl1";
            // 
            // lb_Charger
            // 
            resources.ApplyResources(this.lb_Charger, "lb_Charger");
            this.lb_Charger.Name = "lb_Charger";
            // 
            // lb_Sampler2
            // 
            resources.ApplyResources(this.lb_Sampler2, "lb_Sampler2");
            this.lb_Sampler2.Name = "lb_Sampler2";
            // 
            // lb_Sampler1
            // 
            resources.ApplyResources(this.lb_Sampler1, "lb_Sampler1");
            this.lb_Sampler1.Name = "lb_Sampler1";
            // 
            // lb_MainDevice
            // 
            resources.ApplyResources(this.lb_MainDevice, "lb_MainDevice");
            this.lb_MainDevice.Name = "lb_MainDevice";
            // 
            // teBo_Charger
            // 
            resources.ApplyResources(this.teBo_Charger, "teBo_Charger");
            this.teBo_Charger.Name = "teBo_Charger";
            this.teBo_Charger.Validating += new System.ComponentModel.CancelEventHandler(this.ChargerDeviceName_Validating);
            this.teBo_Charger.Validated += new System.EventHandler(this.DeviceName_Validated);
            // 
            // teBo_Sampler2
            // 
            resources.ApplyResources(this.teBo_Sampler2, "teBo_Sampler2");
            this.teBo_Sampler2.Name = "teBo_Sampler2";
            this.teBo_Sampler2.Validating += new System.ComponentModel.CancelEventHandler(this.Sampler2DeviceName_Validating);
            this.teBo_Sampler2.Validated += new System.EventHandler(this.DeviceName_Validated);
            // 
            // teBo_Sampler1
            // 
            resources.ApplyResources(this.teBo_Sampler1, "teBo_Sampler1");
            this.teBo_Sampler1.Name = "teBo_Sampler1";
            this.teBo_Sampler1.Validating += new System.ComponentModel.CancelEventHandler(this.Sampler1DeviceName_Validating);
            this.teBo_Sampler1.Validated += new System.EventHandler(this.DeviceName_Validated);
            // 
            // teBo_MainModule
            // 
            resources.ApplyResources(this.teBo_MainModule, "teBo_MainModule");
            this.teBo_MainModule.Name = "teBo_MainModule";
            this.teBo_MainModule.Validating += new System.ComponentModel.CancelEventHandler(this.MainDeviceName_Validating);
            this.teBo_MainModule.Validated += new System.EventHandler(this.DeviceName_Validated);
            // 
            // DeviceNameConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gB_DeviceNames);
            this.Name = "DeviceNameConfigControl";
            this.gB_DeviceNames.ResumeLayout(false);
            this.gB_DeviceNames.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Attributes
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gB_DeviceNames;
        private System.Windows.Forms.TextBox teBo_Charger;
        private System.Windows.Forms.TextBox teBo_Sampler2;
        private System.Windows.Forms.TextBox teBo_Sampler1;
        private System.Windows.Forms.TextBox teBo_MainModule;
        private System.Windows.Forms.Label lb_Charger;
        private System.Windows.Forms.Label lb_Sampler2;
        private System.Windows.Forms.Label lb_Sampler1;
        private System.Windows.Forms.Label lb_MainDevice;
        private ConfigHelpers.InstrumentComboCtrl instrumentComboCtrl2;
        private ConfigHelpers.InstrumentComboCtrl instrumentComboCtrl1;
        #endregion

    }
}
