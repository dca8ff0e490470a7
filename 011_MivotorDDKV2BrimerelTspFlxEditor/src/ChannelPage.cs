using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Ddk = Mivotor.Chromeleon.DDK.V2.Symbols;

// NOTE: In this part the symbols properties are accessed by their string names. In a real world
// implementation we recommend to check for existence before use.

namespace Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn
{
	/// <summary>
	/// Editor page for the detector channels and the scan settings.
	/// </summary>
	public class ChannelPage : UserControl, IInitPage
	{
		// These arrays are the constant scan mode values
		private static readonly double[] ScanModeValues = new double[] { SCAN_T_EXCITATION, SCAN_T_EMISSION, SCAN_T_DELTA };
		/// <summary>
		/// The step size drop-down offers exactly these values, whatever the symbol's data type
		/// allows.
		/// </summary>
		private static readonly double[] ScanStepSizeValues = new double[] { 2, 4, 8, 16 };
		// Konstants for validation of the scan mode requirements
		private const int SCAN_T_EXCITATION = 0;
		/// <summary>
		/// These are compared against the double scan mode value: 0 means excitation, 1 emission
		/// and 2 delta.
		/// </summary>
		private const int SCAN_T_EMISSION = 1;
		private const int SCAN_T_DELTA = 2;
		private const int SCAN_WL_INC = 2; // Wavelength increment (nm)
		/// <summary>
		/// The scan length (end minus start) must divide evenly by this.
		/// </summary>
		private const int SCAN_LEN_INC = 10; // Scan length must be set to a multiple of this increment (10 nm)

		private IEditMethod m_EditorMethod;
		private IPage m_Page;

		/// <summary>
		/// Used to control enable state of the detector's settings and grid controls.
		/// </summary>
		private readonly IDetector m_Detector;

		/// <summary>
		/// String name of the driver
		/// </summary>
		private readonly string m_driverID;

		private IList<ChannelGridColumnInfo> m_PropertiesToEdit;

		private bool[] m_channelActivatedInitially;

		private EnableController m_EnableExController;
		private EnableController m_EnableEmController;
		private PropertyStepTextController m_ScanModeController;

		#region Page Controls
		private System.Windows.Forms.Label m_labelScanMode;
		private PropertyRangeLabel m_rangeScanMode;
		private SeparatorLine m_SeparatorScanSettings;
		private System.Windows.Forms.Label m_LabelStartSettings;
		private ChannelGridControl m_ChannelGridControl;
		private SeparatorLine m_SeparatorLineSettings;
		private System.Windows.Forms.ComboBox m_cboxScanMode;
		private System.Windows.Forms.Label labelDetectionMode;
		private PropertyStepComboBox m_ComboBoxDetectionMode;
		private System.Windows.Forms.ComboBox m_cboxLampFlashRate;
		private System.Windows.Forms.Label m_labelLampFlashRate;
		private PropertyRangeLabel m_rangeNumberOfScans;
		private System.Windows.Forms.Label m_labelNumberOfScans;
		private PropertyRangeLabel m_rangeScanStartExWavelength;
		private System.Windows.Forms.Label m_labelScanStartExWavelength;
		private PropertyRangeLabel m_rangeScanEndExWavelength;
		private System.Windows.Forms.Label m_labelScanEndExWavelength;
		private PropertyRangeLabel m_rangeScanStartEmWavelength;
		private System.Windows.Forms.Label m_labelScanStartEmWavelength;
		private PropertyRangeLabel m_rangeScanEndEmWavelength;
		private System.Windows.Forms.Label m_labelScanEndEmWavelength;
		private System.Windows.Forms.ComboBox m_cboxScanStepSize;
		private System.Windows.Forms.Label m_labelScanStepSize;
		private System.Windows.Forms.ComboBox m_cboxPmtVoltage;
		private System.Windows.Forms.Label m_labelPmtVoltage;
		private System.Windows.Forms.Label m_rangeLampFlashRate;
		private System.Windows.Forms.Label m_rangePmtVoltage;
		private System.Windows.Forms.Label m_rangeScanStepSize;
		private PropertyStepTextBox m_textScanStartExWavelength;
		private PropertyStepTextBox m_textScanEndExWavelength;
		private PropertyStepTextBox m_textScanStartEmWavelength;
		private PropertyStepTextBox m_textScanEndEmWavelength;
		private PropertyStepTextBox m_textNumberOfScans;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ChannelPage(IDetector detector, string driverId)
		{
			// Required for Windows Forms designer support.
			InitializeComponent();
			m_Detector = detector;
			m_driverID = driverId;
		}

		#region IInitPage Members

		/// <summary>
		/// This method will be called by Chromeleon after the controls has been instantiated.
		/// Application specific controls initialization should be done here.
		/// </summary>
		/// <param name="page"></param>
		/// <param name="editMethod"></param>
		public void Initialize( IPage page, IEditMethod editMethod )
		{
			// Keep and cache reference to the complete page as well as the edited method.
			// The page object allows you to access property/better controls.
			m_Page = page;
			// The edited method gives you access to the open method.
			m_EditorMethod = editMethod;

			//
			// Add here additionally required event handler registrations and controls initializations
			//
			m_Detector.SelectedChanged += DetectorSelectionChanged;
			m_Page.Component.PageEnterEvent += PageEnterEvent;
			m_Page.Component.PageValidationEvent += PageValidationEvent;

			InitChannelGrid();
			InitControls();
		}

		/// <summary>
		/// Grid editor setup. When controls for additional grid columns need to be configured you need
		/// to do this here.
		/// </summary>
		public void InitChannelGrid()
		{
			// This list drives the grid columns, the Verify check for missing values, and the
			// removal of time table steps for deactivated channels. A column added here takes part
			// in all three.
			m_PropertiesToEdit = new List<ChannelGridColumnInfo>();
			// Columns will be created of different types (IProperty, INumericProperty) depending on the mapped symbol setup in the driver file.
			// In this case we just want to allow user to enter ExWavelength to.
			m_PropertiesToEdit.Add( new ChannelGridColumnInfo( SymbolName.ExWavelength, Properties.Resources.PropertyNameExWavelength, true ) );
			// User also entering EmWavelength           
			m_PropertiesToEdit.Add( new ChannelGridColumnInfo( SymbolName.EmWavelength, Properties.Resources.PropertyNameEmWavelength, true ) );
			// User also entering Response
			m_PropertiesToEdit.Add( new ChannelGridColumnInfo( SymbolName.Response, Properties.Resources.PropertyNameResponse, true ) );
			// And Autozero
			m_PropertiesToEdit.Add( new ChannelGridColumnInfo( SymbolName.AutozeroOnWlChange, Properties.Resources.PropertyNameAutozeroOnWvlChange, false ) );
			// The channel descriptions bound to the editor control
			IList<IChannelDescription> channelDescriptions = new List<IChannelDescription>( m_Detector.Channels );
			m_ChannelGridControl.Init( m_Page.Component, channelDescriptions, m_PropertiesToEdit );
			m_ChannelGridControl.AcquisitionTimesVisible = true;
			// To support entering values when to turn on/off detector channels we hook into the activated event
			for ( int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++ )
			{
				m_ChannelGridControl.ChannelsEditors[i].ActivatedChanged += Channel_ActivationChanged;
			}

			// Create the array that will hold the initial (before Page-Enter) channel Activated status. Use the correct size.
			m_channelActivatedInitially = new bool[m_ChannelGridControl.ChannelsEditors.Count];
		}

		/// <summary>
		/// Control setup. Controls that are not part of the grid control have to be initialized by code here.
		/// </summary>
		/// <remarks>Controls should be created in the DT (MethodForm.cs) so that the right control type is choosen automatically.</remarks>
		public void InitControls()
		{
			// Init the LampFlashRate ComboBox. This configuration is driver independent and hasnt been added in the DT.
			INumericProperty lampFlashRateProperty = m_Page.Component.Symbol.Child( SymbolName.LampFlashRate ) as INumericProperty;
			// We want to react if the symbol is not available in the driver file. 
			if ( lampFlashRateProperty == null )
			{
				// Switch off the controls since this driver file doesnt support lampflash.
				m_labelLampFlashRate.Visible = false;
				m_cboxLampFlashRate.Visible = false;
				m_rangeLampFlashRate.Visible = false;
			}
			else
			{
				// The controller will recognize the ComboBox and setup all management required for that control. The DropDownList style
				// will even add the empty option needed for that control type.
				new PropertyStepTextController( m_Page.Component, m_cboxLampFlashRate, lampFlashRateProperty );

				// Finally we setup the values displayed in that drop-down list from the valid range. We will add an empty
				// line in the combo box since that is desired behaviour for that control.
				if ( m_cboxLampFlashRate.Items.Count <= 1 )
				{
					// The list is rebuilt only when it holds at most one item, so an already
					// filled list is kept. Clearing first puts the empty entry at index 0.
					m_cboxLampFlashRate.Items.Clear();
					m_cboxLampFlashRate.Items.Add( string.Empty );
					ITypeNumeric dataType = lampFlashRateProperty.DataType;
					// The options are the data type's discrete values, formatted with the default
					// numeric format.
					foreach ( Ddk.IDiscreteValue<double> value in dataType.DiscreteValues )
						m_cboxLampFlashRate.Items.Add( dataType.ToString( value.Value, Ddk.NumericFormatInfo.DefaultFormat ) );
				}
			}

			// Only visibility is handled here. The text box is bound to NumberOfScans through its
			// SymbolPath.
			if ( !( m_Page.Component.Symbol.Child( SymbolName.NumberOfScans ) is INumericProperty ) )
			{
				m_labelNumberOfScans.Visible = false;
				m_textNumberOfScans.Visible = false;
				m_rangeNumberOfScans.Visible = false;
			}

			// PMT Voltage
			INumericProperty pmtVoltageProperty = m_Page.Component.Symbol.Child( SymbolName.PmtVoltage ) as INumericProperty;
			if ( pmtVoltageProperty == null )
			{
				m_labelPmtVoltage.Visible = false;
				m_cboxPmtVoltage.Visible = false;
				m_rangePmtVoltage.Visible = false;
			}
			else
			{
				new PropertyStepTextController( m_Page.Component, m_cboxPmtVoltage, pmtVoltageProperty );
				if ( m_cboxPmtVoltage.Items.Count <= 1 )
				{
					m_cboxPmtVoltage.Items.Clear();
					m_cboxPmtVoltage.Items.Add( string.Empty );
					ITypeNumeric dataType = pmtVoltageProperty.DataType;
					foreach ( Ddk.IDiscreteValue<double> value in dataType.DiscreteValues )
						m_cboxPmtVoltage.Items.Add( dataType.ToString( value.Value, Ddk.NumericFormatInfo.DefaultFormat ) );
				}
			}

			// Scan Mode setup
			INumericProperty scanModeProperty = m_Page.Component.Symbol.Child( SymbolName.ScanMode ) as INumericProperty;
			if ( scanModeProperty == null )
			{
				m_SeparatorScanSettings.Visible = false;
				m_labelScanMode.Visible = false;
				m_cboxScanMode.Visible = false;
				m_rangeScanMode.Visible = false;
			}
			else
			{
				// The controller is kept because both enable controllers and the FL3000 validation
				// read the scan mode from it.
				m_ScanModeController = new PropertyStepTextController( m_Page.Component, m_cboxScanMode, scanModeProperty );
				if ( m_cboxScanMode.Items.Count <= 1 )
				{
					m_cboxScanMode.Items.Clear();
					m_cboxScanMode.Items.Add( string.Empty );
					ITypeNumeric dataType = scanModeProperty.DataType;
					// The entries come from the fixed ScanModeValues, not from the data type's
					// discrete values.
					foreach ( double value in ScanModeValues )
						m_cboxScanMode.Items.Add( dataType.ToString( value, Ddk.NumericFormatInfo.DefaultFormat ) );
				}
				// Excitation scan fields stay enabled unless an emission scan is chosen. Emission
				// fields stay enabled unless an excitation scan is chosen. A delta scan enables
				// both.
				m_EnableExController = new EnableController( m_Page.Component, m_ScanModeController );
				m_EnableExController.EnableCondition = ScanModeCondition_NotEm;
				m_EnableExController.ControlledItems.AddRange( new Control[] {
					m_textScanStartExWavelength, m_textScanEndExWavelength
				} );
				m_EnableEmController = new EnableController( m_Page.Component, m_ScanModeController );
				m_EnableEmController.EnableCondition = ScanModeCondition_NotEx;
				m_EnableEmController.ControlledItems.AddRange( new Control[] {
					m_textScanStartEmWavelength, m_textScanEndEmWavelength
				} );
			}

			// Scan Start/End Ex/Em Wavelengths setup
			if ( ! ( m_Page.Component.Symbol.Child( SymbolName.ScanStartExWavelength ) is INumericProperty ) )
			{
				m_labelScanStartExWavelength.Visible = false;
				m_textScanStartExWavelength.Visible = false;
				m_rangeScanStartExWavelength.Visible = false;
			}
			if ( ! ( m_Page.Component.Symbol.Child( SymbolName.ScanEndExWavelength ) is INumericProperty ) )
			{
				m_labelScanEndExWavelength.Visible = false;
				m_textScanEndExWavelength.Visible = false;
				m_rangeScanEndExWavelength.Visible = false;
			}
			if ( ! ( m_Page.Component.Symbol.Child( SymbolName.ScanStartEmWavelength ) is INumericProperty ) )
			{
				m_labelScanStartEmWavelength.Visible = false;
				m_textScanStartEmWavelength.Visible = false;
				m_rangeScanStartEmWavelength.Visible = false;
			}
			if ( ! ( m_Page.Component.Symbol.Child( SymbolName.ScanEndEmWavelength ) is INumericProperty ) )
			{
				m_labelScanEndEmWavelength.Visible = false;
				m_textScanEndEmWavelength.Visible = false;
				m_rangeScanEndEmWavelength.Visible = false;
			}

			// ScanStepSize setup
			INumericProperty scanStepSizeProperty = m_Page.Component.Symbol.Child( SymbolName.ScanStepSize ) as INumericProperty;
			if ( scanStepSizeProperty == null )
			{
				m_labelScanStepSize.Visible = false;
				m_cboxScanStepSize.Visible = false;
				m_rangeScanStepSize.Visible = false;
			}
			else
			{
				new PropertyStepTextController( m_Page.Component, m_cboxScanStepSize, scanStepSizeProperty );
				if ( m_cboxScanStepSize.Items.Count <= 1 )
				{
					m_cboxScanStepSize.Items.Clear();
					m_cboxScanStepSize.Items.Add( string.Empty );
					ITypeNumeric dataType = scanStepSizeProperty.DataType;
					foreach ( double value in ScanStepSizeValues )
						m_cboxScanStepSize.Items.Add( dataType.ToString( value, Ddk.NumericFormatInfo.DefaultFormat ) );
				}
			}
		}

		/// <summary>
		/// Checks if the scan mode is not an emission scan
		/// </summary>
		/// <param name="value">Current ScanMode value</param>
		/// <returns>true if not an emission scan</returns>
		private bool ScanModeCondition_NotEm( double value ) => value != SCAN_T_EMISSION;

		/// <summary>
		/// Checks if the scan mode is not an excitation scan
		/// </summary>
		/// <param name="value">Current ScanMode value</param>
		/// <returns>true if not an excitation scan</returns>
		private bool ScanModeCondition_NotEx( double value ) => value != SCAN_T_EXCITATION;

		/// <summary>
		/// Number of activated channels
		/// </summary>
		public int NumberOfActivatedChannels
		{
			// This counts the grid editors' current state, not the snapshot taken at page enter.
			get
			{
				int result = 0;
				for ( int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++ )
				{
					if ( m_ChannelGridControl.ChannelsEditors[i].Activated )
					{
						result++;
					}
				}
				return result;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Called by the framework when the detector is selected or deselected and makes the page visible/invisible.
		/// The part in IInitPage.Initialize(...) subscribes and controls this page since it doesn't appear in the tree like the other pages.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DetectorSelectionChanged( object sender, EventArgs e )
		{
			// The page is both hidden and disabled while the detector is deselected.
			m_Page.Visible = m_Detector.Selected;
			m_Page.Component.Enabled = m_Detector.Selected;
		}

		/// <summary>
		/// Called by the framework when the page is entered.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PageEnterEvent( object sender, PageEnterArgs e )
		{
			for ( int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++ )
			{
				// This is a snapshot of each channel's Activated state when the page is entered.
				// Validation compares against it so that only channels switched off during this
				// visit lose their time table steps.
				m_channelActivatedInitially[i] = m_ChannelGridControl.ChannelsEditors[i].Activated;
			}
		}

		/// <summary>
		/// Called by the framework when the page is validated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PageValidationEvent( object sender, PageValidationArgs e )
		{
			// Validation of the wavelength logic to ensure the servers pre-scan logic has all the information required.
			// Last excitation and emission wavelengths read from the activated channels.
			double? excitationWavelength;
			// These hold the values of the last activated channel whose ExWavelength and
			// EmWavelength are both numeric. They stay null if no such channel exists, and the
			// FL3000 scan checks below then skip the comparisons against them.
			double? emissionWavelength;

			excitationWavelength = null;
			emissionWavelength = null;

			for ( int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++ )
			{
				if ( m_ChannelGridControl.ChannelsEditors[i].Activated )
				{
					// Grab the symbols from the grid and cast them into something usable.
					Ddk.INumericSymbolValue exWavelengthSymbol = m_ChannelGridControl.GetSymbolValue( SymbolName.ExWavelength, i ) as Ddk.INumericSymbolValue;
					Ddk.INumericSymbolValue emWavelengthSymbol = m_ChannelGridControl.GetSymbolValue( SymbolName.EmWavelength, i ) as Ddk.INumericSymbolValue;
					// If either column value is not numeric, the excitation/emission order check
					// is skipped for this channel.
					if ( exWavelengthSymbol != null && emWavelengthSymbol != null )
					{
						// Read the values or fail test if not readable.
						try
						{
							// Reading Value can throw. The catch blocks turn a parse or overflow
							// error into a page failure instead of letting the exception escape.
							excitationWavelength = exWavelengthSymbol.Value;
							emissionWavelength = emWavelengthSymbol.Value;
						}
						catch ( FormatException ex )
						{
							e.Fail( ex.Message );
							return;
						}
						catch ( OverflowException ex )
						{
							e.Fail( ex.Message );
							return;
						}

						// Excitation must be less than emission
						if ( excitationWavelength.HasValue && emissionWavelength.HasValue && excitationWavelength.Value > 0.0 && emissionWavelength.Value > 0.0 && excitationWavelength.Value >= emissionWavelength.Value )
						{
							string message = string.Format( System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ExEmMismatch );
							e.Fail( message );
							return;
						}
					}

					// Missing values are reported only in the Verify context. The first empty
					// column fails, and this includes AutozeroOnWlChange, even though that column
					// is created with false.
					if ( e.Context == PageEventContext.Verify )
					{
						// Check for missing settings only on Verify
						foreach ( ChannelGridColumnInfo info in m_PropertiesToEdit )
						{
							Ddk.ISymbolValue value = m_ChannelGridControl.GetSymbolValue( info.PropertyName, i );
							// A null symbol value and an empty binding value are both treated as
							// missing.
							if ( value == null || string.IsNullOrEmpty( value.BindingValue ) )
							{
								string message = string.Format( System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.RecommendedValue, info.DisplayName );
								e.Fail( message );
								return;
							}
						}
					}
				}
			}


			// This runs only after every activated channel has passed the checks above, because
			// any failure returns early. The ScanAutozero step belongs to the device (the page
			// symbol), so it is added while any channel is activated and removed when none is.
			if ( NumberOfActivatedChannels > 0 )
				CreateScanAutozeroCommand( m_Page.Component.Symbol );
			else
				RemoveScanAutozeroCommand( m_Page.Component.Symbol );
			for ( int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++ )
			{
				IChannelEditor editor = m_ChannelGridControl.ChannelsEditors[i];
				if ( !editor.Activated )
				{
					// Only a channel that was active at page enter and is inactive now is cleaned
					// up. A channel that was already inactive keeps whatever time table steps it
					// has.
					if ( m_channelActivatedInitially[i] )
					{
						// Maybe delete required steps from the time table
						int removed = RemoveTimeTableStepsForDeactivatedChannel( editor );
						if ( removed > 0 )
						{
							string message = string.Format( System.Globalization.CultureInfo.CurrentCulture, "Channel {1} deactivated, {0} associated time table steps removed from method!", removed, editor.Name );
						}
					}
				}
			}

			// These scan rules are applied only for this driver ID; other drivers skip them.
			if ( m_driverID == DriverId.TspFl3000 )
			{
				// Additioal validation of the Scan Mode requirements
				double? scanMode = m_ScanModeController.ValueAsDouble;
				double? scanStartEx = m_textScanStartExWavelength.Controller.ValueAsDouble;
				double? scanEndEx = m_textScanEndExWavelength.Controller.ValueAsDouble;
				double? scanStartEm = m_textScanStartEmWavelength.Controller.ValueAsDouble;
				double? scanEndEm = m_textScanEndEmWavelength.Controller.ValueAsDouble;
				double? scanLengthEx = null;
				double? scanLengthEm = null;
				double? lengthDiff;

				// Check Excitation Scan first
				if ( scanMode != null && scanMode.Value != SCAN_T_EMISSION )
				{
					// The double modulo also rejects fractions. For example, 251 % 2 gives 1 and
					// 250.5 % 2 gives 0.5, so both fail.
					if ( scanStartEx != null && scanStartEx.Value % SCAN_WL_INC != 0 )
					{
						e.Fail( Properties.Resources.ExStartNotEven );
						return;
					}

					if ( scanEndEx != null && scanEndEx.Value % SCAN_WL_INC != 0 )
					{
						e.Fail( Properties.Resources.ExEndNotEven );
						return;
					}

					// Start must be strictly below end. Equal values fail here, before any length
					// is computed.
					if ( scanStartEx != null && scanEndEx != null && scanStartEx.Value >= scanEndEx.Value )
					{
						e.Fail( Properties.Resources.ExStartEndMismatch );
						return;
					}

					// The length is computed only here. It stays null when either end is empty or
					// the mode is emission, and the delta length check then does not apply.
					if ( scanStartEx != null && scanEndEx != null && scanStartEx.Value < scanEndEx.Value )
					{
						scanLengthEx = scanEndEx.Value - scanStartEx.Value;
						// For example, a start of 250 and an end of 300 give a length of 50, which
						// passes. A start of 250 and an end of 296 give 46, and 46 % 10 = 6 fails.
						lengthDiff = scanLengthEx % SCAN_LEN_INC;

						if ( lengthDiff != 0 )
						{
							e.Fail( Properties.Resources.ExLength );
							return;
						}
					}
				}

				// Check Emission scan after Excitation scan
				if ( scanMode != null && scanMode.Value != SCAN_T_EXCITATION )
				{
					if ( scanStartEm != null && scanStartEm.Value % SCAN_WL_INC != 0 )
					{
						e.Fail( Properties.Resources.EmStartNotEven );
						return;
					}

					if ( scanEndEm != null && scanEndEm.Value % SCAN_WL_INC != 0 )
					{
						e.Fail( Properties.Resources.EmEndNotEven );
						return;
					}

					if ( scanStartEm != null && scanEndEm != null && scanStartEm.Value >= scanEndEm.Value )
					{
						e.Fail( Properties.Resources.EmStartEndMismatch );
						return;
					}

					if ( scanStartEm != null && scanEndEm != null && scanStartEm.Value < scanEndEm.Value )
					{
						scanLengthEm = scanEndEm.Value - scanStartEm.Value;
						lengthDiff = scanLengthEm % SCAN_LEN_INC;

						if ( lengthDiff != 0 )
						{
							e.Fail( Properties.Resources.EmLength );
							return;
						}
					}
				}

				// Check that scan lengths are aqual if both scans are selected
				if ( scanMode != null && scanMode.Value == SCAN_T_DELTA && scanLengthEx != null && scanLengthEm != null && scanLengthEx != scanLengthEm )
				{
					e.Fail( Properties.Resources.DeltaLength );
					return;
				}

				// Check that Emission start wavelength is defined and it's higher than the Excitation wavelength
				if ( scanMode != null && scanMode.Value == SCAN_T_EMISSION && excitationWavelength != null && excitationWavelength.Value > 0 && scanStartEm != null && scanStartEm.Value <= excitationWavelength.Value )
				{
					e.Fail( Properties.Resources.EmMismatch );
					return;
				}

				// Check that Excitation end wavelength is defined and it's lower than the Emission wavelength
				if ( scanMode != null && scanMode.Value == SCAN_T_EXCITATION && emissionWavelength != null && emissionWavelength.Value > 0 && scanEndEx != null && scanEndEx.Value >= emissionWavelength.Value )
				{
					e.Fail( Properties.Resources.ExMismatch );
					return;
				}

				// Check that Emission start wavelength is higher than Excitation start wavelength
				if ( scanMode != null && scanMode.Value == SCAN_T_DELTA && scanStartEm != null && scanStartEx != null && scanStartEm.Value <= scanStartEx.Value )
				{
					e.Fail( Properties.Resources.DeltaMismatch );
					return;
				}
			}
		}

		/// <summary>
		/// Handles the PageLeave event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Component_PageLeaveEvent( object sender, PageLeaveArgs e ) { }

		/// <summary>
		/// Control uses event to listen for changes in the grid control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Channel_ActivationChanged( object sender, EventArgs e ) { }

		private void CreateScanAutozeroCommand( ISymbol parentSymbol )
		{
			// Without an open device view session, the method is left unchanged.
			if ( m_EditorMethod.IsDeviceViewSessionOpen )
			{
				ISymbol command = parentSymbol.Child( SymbolName.ScanAutozero );
				if ( command != null )
				{
					ISymbolStep step = m_EditorMethod.CreateStep( command, m_Page.Component );
					// Inserting at index 0 makes the scan autozero the first step of the stage. If
					// a step with the same path already exists, nothing is inserted, so repeated
					// validation does not duplicate it.
					ITimeStep autozeroTimeStep = m_EditorMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.AutozeroRequest, true );
					if ( FindStepInTimeStep( command.Path, autozeroTimeStep ) == null )
					{
						autozeroTimeStep.SymbolSteps.Insert( 0, step );
					}
				}
			}
		}

		private void RemoveScanAutozeroCommand( ISymbol parentSymbol )
		{
			if ( m_EditorMethod.IsDeviceViewSessionOpen )
			{
				ISymbol command = parentSymbol.Child( SymbolName.ScanAutozero );
				// This passes false and tolerates a null stage, so removal works whether or not
				// the stage exists.
				ITimeStep autozeroTimeStep = m_EditorMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.AutozeroRequest, false );
				if ( autozeroTimeStep != null )
				{
					if ( command != null )
					{
						ISymbolStep step = FindStepInTimeStep( command.Path, autozeroTimeStep );
						if ( step != null )
						{
							step.Remove();
						}
					}
				}
			}
		}

		/// <summary>
		/// This matches by symbol path and returns the first match. An empty path or a null time step
		/// returns null.
		/// </summary>
		private static ISymbolStep FindStepInTimeStep( string path, ITimeStep timeStep )
		{
			if ( string.IsNullOrEmpty( path ) || timeStep == null )
			{
				return null;
			}
			foreach ( ISymbolStep step in timeStep.SymbolSteps )
			{
				if ( step.Symbol.Path == path )
				{
					return step;
				}
			}
			return null;
		}

		/// <summary>
		/// This returns the number of steps removed. It returns 0 when the channel has no
		/// description, no method is set, no session is open, or the time table has no steps.
		/// </summary>
		private int RemoveTimeTableStepsForDeactivatedChannel( IChannelEditor editor )
		{
			if ( editor.ChannelDescription == null || m_EditorMethod == null || !m_EditorMethod.IsDeviceViewSessionOpen )
			{
				return 0;
			}

			// Steps are collected first and removed afterwards, so the SymbolSteps collection is
			// not changed while it is being enumerated.
			List<ISymbolStep> stepsToBeRemoved = new List<ISymbolStep>();
			ITimeStepCollection timeSteps = m_EditorMethod.Stages.GetStage( SeparationMethodStage.TimeTable, false )?.TimeSteps;
			if ( timeSteps == null || timeSteps.Count == 0 )
			{
				return 0;
			}
			foreach ( ITimeStep timeStep in timeSteps )
			{
				if ( timeStep != null )
				{
					foreach ( ISymbolStep step in timeStep.SymbolSteps )
					{
						for ( int i = 0; i < m_PropertiesToEdit.Count; i++ )
						{
							// A step matches if its symbol is any of the channel's edited
							// properties, compared by reference.
							if ( editor.ChannelDescription.Symbol.Child( m_PropertiesToEdit[i].PropertyName ) == step.Symbol )
							{
								stepsToBeRemoved.Add( step );
							}
						}
					}
				}
			}
			// The count is taken before the steps are removed.
			int removedCount = stepsToBeRemoved.Count;
			foreach ( ISymbolStep step in stepsToBeRemoved )
			{
				step.Remove();
			}
			return removedCount;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ChannelPage ) );
			this.m_labelScanMode = new System.Windows.Forms.Label();
			this.m_rangeScanMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_SeparatorScanSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
			this.m_LabelStartSettings = new System.Windows.Forms.Label();
			this.m_ChannelGridControl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl();
			this.m_SeparatorLineSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
			this.m_cboxScanMode = new System.Windows.Forms.ComboBox();
			this.labelDetectionMode = new System.Windows.Forms.Label();
			this.m_ComboBoxDetectionMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
			this.m_cboxLampFlashRate = new System.Windows.Forms.ComboBox();
			this.m_labelLampFlashRate = new System.Windows.Forms.Label();
			this.m_rangeNumberOfScans = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_labelNumberOfScans = new System.Windows.Forms.Label();
			this.m_rangeScanStartExWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_labelScanStartExWavelength = new System.Windows.Forms.Label();
			this.m_rangeScanEndExWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_labelScanEndExWavelength = new System.Windows.Forms.Label();
			this.m_rangeScanStartEmWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_labelScanStartEmWavelength = new System.Windows.Forms.Label();
			this.m_rangeScanEndEmWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_labelScanEndEmWavelength = new System.Windows.Forms.Label();
			this.m_cboxScanStepSize = new System.Windows.Forms.ComboBox();
			this.m_labelScanStepSize = new System.Windows.Forms.Label();
			this.m_cboxPmtVoltage = new System.Windows.Forms.ComboBox();
			this.m_labelPmtVoltage = new System.Windows.Forms.Label();
			this.m_rangeLampFlashRate = new System.Windows.Forms.Label();
			this.m_rangePmtVoltage = new System.Windows.Forms.Label();
			this.m_rangeScanStepSize = new System.Windows.Forms.Label();
			this.m_textScanStartExWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
			this.m_textScanEndExWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
			this.m_textScanStartEmWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
			this.m_textScanEndEmWavelength = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
			this.m_textNumberOfScans = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
			this.SuspendLayout();
			// 
			// m_labelScanMode
			// 
			resources.ApplyResources( this.m_labelScanMode, "m_labelScanMode" );
			this.m_labelScanMode.Name = "m_labelScanMode";
			// 
			// m_rangeScanMode
			// 
			resources.ApplyResources( this.m_rangeScanMode, "m_rangeScanMode" );
			this.m_rangeScanMode.Name = "m_rangeScanMode";
			this.m_rangeScanMode.SymbolPath = "ScanMode";
			// 
			// m_SeparatorScanSettings
			// 
			resources.ApplyResources( this.m_SeparatorScanSettings, "m_SeparatorScanSettings" );
			this.m_SeparatorScanSettings.BackColor = System.Drawing.Color.Transparent;
			this.m_SeparatorScanSettings.ForeColor = System.Drawing.SystemColors.Desktop;
			this.m_SeparatorScanSettings.LineColor = System.Drawing.Color.LightGray;
			this.m_SeparatorScanSettings.Name = "m_SeparatorScanSettings";
			this.m_SeparatorScanSettings.TabStop = false;
			// 
			// m_LabelStartSettings
			// 
			resources.ApplyResources( this.m_LabelStartSettings, "m_LabelStartSettings" );
			this.m_LabelStartSettings.Name = "m_LabelStartSettings";
			// 
			// m_ChannelGridControl
			// 
			resources.ApplyResources( this.m_ChannelGridControl, "m_ChannelGridControl" );
			this.m_ChannelGridControl.MinimumSize = new System.Drawing.Size( 450, 100 );
			this.m_ChannelGridControl.Name = "m_ChannelGridControl";
			// 
			// m_SeparatorLineSettings
			// 
			resources.ApplyResources( this.m_SeparatorLineSettings, "m_SeparatorLineSettings" );
			this.m_SeparatorLineSettings.BackColor = System.Drawing.Color.Transparent;
			this.m_SeparatorLineSettings.ForeColor = System.Drawing.SystemColors.ControlText;
			this.m_SeparatorLineSettings.LineColor = System.Drawing.Color.LightGray;
			this.m_SeparatorLineSettings.Name = "m_SeparatorLineSettings";
			this.m_SeparatorLineSettings.TabStop = false;
			// 
			// m_cboxScanMode
			// 
			this.m_cboxScanMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboxScanMode.FormattingEnabled = true;
			resources.ApplyResources( this.m_cboxScanMode, "m_cboxScanMode" );
			this.m_cboxScanMode.Name = "m_cboxScanMode";
			// 
			// labelDetectionMode
			// 
			resources.ApplyResources( this.labelDetectionMode, "labelDetectionMode" );
			this.labelDetectionMode.Name = "labelDetectionMode";
			// 
			// m_ComboBoxDetectionMode
			// 
			this.m_ComboBoxDetectionMode.FormattingEnabled = true;
			resources.ApplyResources( this.m_ComboBoxDetectionMode, "m_ComboBoxDetectionMode" );
			this.m_ComboBoxDetectionMode.Name = "m_ComboBoxDetectionMode";
			this.m_ComboBoxDetectionMode.SymbolPath = "DetectionMode";
			// 
			// m_cboxLampFlashRate
			// 
			this.m_cboxLampFlashRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboxLampFlashRate.FormattingEnabled = true;
			resources.ApplyResources( this.m_cboxLampFlashRate, "m_cboxLampFlashRate" );
			this.m_cboxLampFlashRate.Name = "m_cboxLampFlashRate";
			// 
			// m_labelLampFlashRate
			// 
			resources.ApplyResources( this.m_labelLampFlashRate, "m_labelLampFlashRate" );
			this.m_labelLampFlashRate.Name = "m_labelLampFlashRate";
			// 
			// m_rangeNumberOfScans
			// 
			resources.ApplyResources( this.m_rangeNumberOfScans, "m_rangeNumberOfScans" );
			this.m_rangeNumberOfScans.Name = "m_rangeNumberOfScans";
			this.m_rangeNumberOfScans.SymbolPath = "NumberOfScans";
			// 
			// m_labelNumberOfScans
			// 
			resources.ApplyResources( this.m_labelNumberOfScans, "m_labelNumberOfScans" );
			this.m_labelNumberOfScans.Name = "m_labelNumberOfScans";
			// 
			// m_rangeScanStartExWavelength
			// 
			resources.ApplyResources( this.m_rangeScanStartExWavelength, "m_rangeScanStartExWavelength" );
			this.m_rangeScanStartExWavelength.Name = "m_rangeScanStartExWavelength";
			this.m_rangeScanStartExWavelength.SymbolPath = "ScanStartExWavelength";
			// 
			// m_labelScanStartExWavelength
			// 
			resources.ApplyResources( this.m_labelScanStartExWavelength, "m_labelScanStartExWavelength" );
			this.m_labelScanStartExWavelength.Name = "m_labelScanStartExWavelength";
			// 
			// m_rangeScanEndExWavelength
			// 
			resources.ApplyResources( this.m_rangeScanEndExWavelength, "m_rangeScanEndExWavelength" );
			this.m_rangeScanEndExWavelength.Name = "m_rangeScanEndExWavelength";
			this.m_rangeScanEndExWavelength.SymbolPath = "ScanEndExWavelength";
			// 
			// m_labelScanEndExWavelength
			// 
			resources.ApplyResources( this.m_labelScanEndExWavelength, "m_labelScanEndExWavelength" );
			this.m_labelScanEndExWavelength.Name = "m_labelScanEndExWavelength";
			// 
			// m_rangeScanStartEmWavelength
			// 
			resources.ApplyResources( this.m_rangeScanStartEmWavelength, "m_rangeScanStartEmWavelength" );
			this.m_rangeScanStartEmWavelength.Name = "m_rangeScanStartEmWavelength";
			this.m_rangeScanStartEmWavelength.SymbolPath = "ScanStartEmWavelength";
			// 
			// m_labelScanStartEmWavelength
			// 
			resources.ApplyResources( this.m_labelScanStartEmWavelength, "m_labelScanStartEmWavelength" );
			this.m_labelScanStartEmWavelength.Name = "m_labelScanStartEmWavelength";
			// 
			// m_rangeScanEndEmWavelength
			// 
			resources.ApplyResources( this.m_rangeScanEndEmWavelength, "m_rangeScanEndEmWavelength" );
			this.m_rangeScanEndEmWavelength.Name = "m_rangeScanEndEmWavelength";
			this.m_rangeScanEndEmWavelength.SymbolPath = "ScanEndEmWavelength";
			// 
			// m_labelScanEndEmWavelength
			// 
			resources.ApplyResources( this.m_labelScanEndEmWavelength, "m_labelScanEndEmWavelength" );
			this.m_labelScanEndEmWavelength.Name = "m_labelScanEndEmWavelength";
			// 
			// m_cboxScanStepSize
			// 
			this.m_cboxScanStepSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboxScanStepSize.FormattingEnabled = true;
			resources.ApplyResources( this.m_cboxScanStepSize, "m_cboxScanStepSize" );
			this.m_cboxScanStepSize.Name = "m_cboxScanStepSize";
			// 
			// m_labelScanStepSize
			// 
			resources.ApplyResources( this.m_labelScanStepSize, "m_labelScanStepSize" );
			this.m_labelScanStepSize.Name = "m_labelScanStepSize";
			// 
			// m_cboxPmtVoltage
			// 
			this.m_cboxPmtVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cboxPmtVoltage.FormattingEnabled = true;
			resources.ApplyResources( this.m_cboxPmtVoltage, "m_cboxPmtVoltage" );
			this.m_cboxPmtVoltage.Name = "m_cboxPmtVoltage";
			// 
			// m_labelPmtVoltage
			// 
			resources.ApplyResources( this.m_labelPmtVoltage, "m_labelPmtVoltage" );
			this.m_labelPmtVoltage.Name = "m_labelPmtVoltage";
			// 
			// m_rangeLampFlashRate
			// 
			resources.ApplyResources( this.m_rangeLampFlashRate, "m_rangeLampFlashRate" );
			this.m_rangeLampFlashRate.Name = "m_rangeLampFlashRate";
			// 
			// m_rangePmtVoltage
			// 
			resources.ApplyResources( this.m_rangePmtVoltage, "m_rangePmtVoltage" );
			this.m_rangePmtVoltage.Name = "m_rangePmtVoltage";
			// 
			// m_rangeScanStepSize
			// 
			resources.ApplyResources( this.m_rangeScanStepSize, "m_rangeScanStepSize" );
			this.m_rangeScanStepSize.Name = "m_rangeScanStepSize";
			// 
			// m_textScanStartExWavelength
			// 
			resources.ApplyResources( this.m_textScanStartExWavelength, "m_textScanStartExWavelength" );
			this.m_textScanStartExWavelength.Name = "m_textScanStartExWavelength";
			this.m_textScanStartExWavelength.SymbolPath = "ScanStartExWavelength";
			// 
			// m_textScanEndExWavelength
			// 
			resources.ApplyResources( this.m_textScanEndExWavelength, "m_textScanEndExWavelength" );
			this.m_textScanEndExWavelength.Name = "m_textScanEndExWavelength";
			this.m_textScanEndExWavelength.SymbolPath = "ScanEndExWavelength";
			// 
			// m_textScanStartEmWavelength
			// 
			resources.ApplyResources( this.m_textScanStartEmWavelength, "m_textScanStartEmWavelength" );
			this.m_textScanStartEmWavelength.Name = "m_textScanStartEmWavelength";
			this.m_textScanStartEmWavelength.SymbolPath = "ScanStartEmWavelength";
			// 
			// m_textScanEndEmWavelength
			// 
			resources.ApplyResources( this.m_textScanEndEmWavelength, "m_textScanEndEmWavelength" );
			this.m_textScanEndEmWavelength.Name = "m_textScanEndEmWavelength";
			this.m_textScanEndEmWavelength.SymbolPath = "ScanEndEmWavelength";
			// 
			// m_textNumberOfScans
			// 
			resources.ApplyResources( this.m_textNumberOfScans, "m_textNumberOfScans" );
			this.m_textNumberOfScans.Name = "m_textNumberOfScans";
			this.m_textNumberOfScans.SymbolPath = "NumberOfScans";
			// 
			// ChannelPage
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_textNumberOfScans );
			this.Controls.Add( this.m_textScanEndEmWavelength );
			this.Controls.Add( this.m_textScanStartEmWavelength );
			this.Controls.Add( this.m_textScanEndExWavelength );
			this.Controls.Add( this.m_textScanStartExWavelength );
			this.Controls.Add( this.m_rangeScanStepSize );
			this.Controls.Add( this.m_rangePmtVoltage );
			this.Controls.Add( this.m_rangeLampFlashRate );
			this.Controls.Add( this.m_cboxPmtVoltage );
			this.Controls.Add( this.m_labelPmtVoltage );
			this.Controls.Add( this.m_cboxScanStepSize );
			this.Controls.Add( this.m_labelScanStepSize );
			this.Controls.Add( this.m_rangeScanEndEmWavelength );
			this.Controls.Add( this.m_labelScanEndEmWavelength );
			this.Controls.Add( this.m_rangeScanStartEmWavelength );
			this.Controls.Add( this.m_labelScanStartEmWavelength );
			this.Controls.Add( this.m_rangeScanEndExWavelength );
			this.Controls.Add( this.m_labelScanEndExWavelength );
			this.Controls.Add( this.m_rangeScanStartExWavelength );
			this.Controls.Add( this.m_labelScanStartExWavelength );
			this.Controls.Add( this.m_rangeNumberOfScans );
			this.Controls.Add( this.m_labelNumberOfScans );
			this.Controls.Add( this.m_cboxLampFlashRate );
			this.Controls.Add( this.m_labelLampFlashRate );
			this.Controls.Add( this.m_ComboBoxDetectionMode );
			this.Controls.Add( this.labelDetectionMode );
			this.Controls.Add( this.m_cboxScanMode );
			this.Controls.Add( this.m_LabelStartSettings );
			this.Controls.Add( this.m_ChannelGridControl );
			this.Controls.Add( this.m_SeparatorLineSettings );
			this.Controls.Add( this.m_SeparatorScanSettings );
			this.Controls.Add( this.m_rangeScanMode );
			this.Controls.Add( this.m_labelScanMode );
			this.Name = "ChannelPage";
			this.ResumeLayout( false );
			this.PerformLayout();

		}
	}
}
