/*
 * Builds and runs a WinForms method-editor page for a sampler device. It sorts the device into a
 * sampler type by which child symbols it exposes, creates property controls for that type in two
 * column panels, and shows or hides groups of controls as the injection mode changes. The
 * constructor that takes a device does the type check, the label text, the injection-mode lookup
 * and control creation, in that order. Initialize must then bind the host page and hook its
 * page-enter event. On each page enter the group visibility is refreshed, and the page is enabled
 * only while the injector component reports its device as selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;
using NameWash = Mivotor.DDK.V2.Cyvora.EditorPlugIn.SamplerPage.SamplerProperties.PropertyNamesWash;
using NameDual = Mivotor.DDK.V2.Cyvora.EditorPlugIn.SamplerPage.SamplerProperties.PropertyNamesDual;
using NameIntStd = Mivotor.DDK.V2.Cyvora.EditorPlugIn.SamplerPage.SamplerProperties.PropertyNamesIntStd;
using NameUserDefined = Mivotor.DDK.V2.Cyvora.EditorPlugIn.SamplerPage.SamplerProperties.PropertyNamesUserDefined;
using NameSPME = Mivotor.DDK.V2.Cyvora.EditorPlugIn.SamplerPage.SamplerProperties.PropertyNamesSPME;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    #region --- SamplerPage ---
    public partial class SamplerPage : UserControl, IInitPage, IGcPage
    {
        #region --- Constructors ---
        /// <summary>
        /// Builds only the designer layout. m_Sampler stays null, no type check runs and no
        /// property controls are created, so the page shows just the empty panels and the default
        /// label text.
        /// </summary>
        public SamplerPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the designer layout first through this(), then fills the page for the given
        /// device. A null device leaves the lists empty in CreateControls, but the type check
        /// dereferences the device first.
        /// </summary>
        public SamplerPage(IDevice sampler)
            : this()
        {
            m_Sampler = sampler;
            // Must run first: InitializeSamplerName and CreateControls both branch on
            // m_TypeAutosampler, which is only set here.
            InitializeTypeAutosampler(m_Sampler);
            InitializeSamplerName();
            // Resolves the numeric injection-mode values before any control exists, so later
            // comparisons in EnableSamplerControlsByInjectionMode have values to test against.
            InitializeInjectModes();
            // Creates and places the property controls last, after the type and mode values are
            // known.
            CreateControls();
        }
        #endregion

        #region --- Public methods ---

        /// <summary>
        /// Binds this page to its host. It stores the page and its editor component and subscribes
        /// PageEnterEvent. ActivatePage dereferences m_Page without a check, so this must be called
        /// before it. ActivateDeactivatePage does nothing until this has run.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as IPageHelpSupport).TopicId = HelpTopicId.Peltetec;
            m_Page = page;
            m_EditorComp = page.Component;
            // Every later refresh of control visibility and page enabling starts from this
            // subscription, through PageEnterEvent.
            m_EditorComp.PageEnterEvent += PageEnterEvent;
        }

        /// <summary>
        /// Returns true as soon as any one of the eight SPME child symbols exists on the sampler,
        /// and false only when all eight are absent. CreateControls uses the result to choose
        /// between an empty SPME list and the full SPME group.
        /// </summary>
        private bool HasSpmeProperties()
        {
            if (m_Sampler.Child(NameSPME.SPME_AdsorbTime) != null || 
                m_Sampler.Child(NameSPME.SPME_DesorbTime) != null || 
                m_Sampler.Child(NameSPME.SPME_SampleStrokes) != null || 
                m_Sampler.Child(NameSPME.SPME_CleanAdsorbTime) != null || 
                m_Sampler.Child(NameSPME.SPME_CleanDesorbTime) != null || 
                m_Sampler.Child(NameSPME.SPME_Derivatization) != null || 
                m_Sampler.Child(NameSPME.SPME_Der_ReagentPosition) != null || 
                m_Sampler.Child(NameSPME.SPME_Der_AdsorbTime) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check the symbol to find out the name of the type of the sampler (8100/8200-Autosampler, 8400-Autosampler or 8410-Autoinjector)
        /// </summary>
        private void InitializeSamplerName()
        {
            // Sets the unknown label first, so that TypeSampler.AutosamplerUnknown, which matches
            // none of the branches below, keeps this text.
            laActiveSamplerType.Text = SamplerLabels.AutosamplerUnknown;

            if (m_TypeAutosampler == TypeSampler.Autosampler8100_8200)
            {
                laActiveSamplerType.Text = SamplerLabels.Autosampler8100_8200;
            }
            else if (m_TypeAutosampler == TypeSampler.Autosampler8400)
            {
                laActiveSamplerType.Text = SamplerLabels.Autosampler8400;
            }
            else if (m_TypeAutosampler == TypeSampler.Autoinjector8410)
            {
                laActiveSamplerType.Text = SamplerLabels.Autoinjector8410;
            }
        }

        /// <summary>
        /// Gets the type of the autosampler: Autosampler8100/8200, Autosampler8400 or Autoinjector8410
        /// </summary>
        /// <param name="device">The device.</param>
        private void InitializeTypeAutosampler(IDevice device)
        {
            // Resets to unknown so that a device matching none of the symbol patterns below ends
            // up unknown rather than keeping an earlier value.
            m_TypeAutosampler = TypeSampler.AutosamplerUnknown;

            // Syringe Volume: for Autosampler 8100/8200, Autosampler 8400 and Autoinjector 8410
            ISymbol syringeVolume = device.Child("SyringeVolume");
            // Inject Mode: Any mode other than Dual
            ISymbol injectMode = device.Child(SamplerProperties.InjectionMode);
            // 8410 Tray Present
            ISymbol trayPresent = device.Child("TrayPresent");

            // Syringe Volume is present and InjectMode isn't present
            if (syringeVolume != null && injectMode == null)
            {
                // The first branch wins. With SyringeVolume present and InjectionMode absent, the
                // type is Autosampler8100_8200 even when TrayPresent also exists.
                m_TypeAutosampler = TypeSampler.Autosampler8100_8200;
            }

            // Syringe Volume is present, InjectMode is present, and Tray is not present
            else if (syringeVolume != null && injectMode != null && trayPresent == null)
            {
                // Reached only when SyringeVolume and InjectionMode both exist and TrayPresent
                // does not. Example: a device exposing SyringeVolume and InjectionMode but no
                // TrayPresent gives Autosampler8400.
                m_TypeAutosampler = TypeSampler.Autosampler8400;
            }

            // If the Tray Present symbol is not null, so the sampler has to be an Autoinjector 8410
            else if (trayPresent != null)
            {
                // Reached only when the two branches above failed and TrayPresent exists. A device
                // with no SyringeVolume, or with InjectionMode but no TrayPresent and no
                // SyringeVolume, stays AutosamplerUnknown.
                m_TypeAutosampler = TypeSampler.Autoinjector8410;
            }
        }
        #endregion

        /// <summary>
        /// Get all InjectModes from the Enum nameInjectionModes
        /// </summary>
        private void InitializeInjectModes()
        {
            // Each call maps a mode name from NameInjectionMode to its numeric value among the
            // InjectionMode symbol's legal values. The results are kept as double? because the
            // symbol's current value is a number and is compared to these fields.
            m_InjMode_Split_Splitless = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.Split_Splitless, m_Sampler, SamplerProperties.InjectionMode);
            m_InjMode_On_Column = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.On_Column, m_Sampler, SamplerProperties.InjectionMode);
            m_InjMode_Neat = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.Neat, m_Sampler, SamplerProperties.InjectionMode);
            m_InjMode_Viscous = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.Viscous, m_Sampler, SamplerProperties.InjectionMode);
            m_InjMode_Volatile = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.Volatile, m_Sampler, SamplerProperties.InjectionMode);
            m_InjMode_User_Defined = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.User_Defined, m_Sampler, SamplerProperties.InjectionMode);
            // In C#, comparing a double to a null double? is false. So a mode whose value is null
            // here never matches in EnableSamplerControlsByInjectionMode, and the groups tied to
            // only that mode stay hidden.
            m_InjMode_SPME = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameInjectionMode.SPME, m_Sampler, SamplerProperties.InjectionMode);
        }

        #region --- Enums ---
        /// <summary>
        /// Names of the injection modes, looked up among the legal values of the InjectionMode
        /// symbol by InitializeInjectModes.
        /// </summary>
        public struct NameInjectionMode
        {
            public const string Split_Splitless = "Split_Splitless";
            public const string On_Column       = "On_Column";
            public const string Neat            = "Neat";
            public const string Viscous         = "Viscous";
            public const string Volatile        = "Volatile";
            public const string User_Defined    = "User_Defined";
            public const string SPME            = "SPME";
        }

        /// <summary>
        /// The type of the Sampler
        /// </summary>
        private enum TypeSampler
        {
            /// <summary>
            /// The default, kept when InitializeTypeAutosampler finds none of its symbol patterns.
            /// </summary>
            AutosamplerUnknown = 0,
            Autosampler8100_8200 = 1,
            Autosampler8400 = 2,
            Autoinjector8410 = 3
        }
        #endregion

        /// <summary>
        /// Returns a new BasicInjectorComponent component, which is required by the driver for a certain device.
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public BasicInjectorComponent InitializeBasicInjectorComponent(IDeviceModel deviceModel)
        {
            // Creates the injector component for this page's own device and keeps it, so
            // IsInjectorSelected can read its selection later. The flag is switched off here, and
            // this page enables itself through ActivatePage and ActivateDeactivatePage, based on
            // IsInjectorSelected.
            m_InjectorComponent = new BasicInjectorComponent(deviceModel, Device) { AutoEnableDeviceComponentOnSelectionChange = false };
            return m_InjectorComponent;
        }

        /// <summary>
        /// Returns the BasicInjectorComponent component, which is required by the driver for a certain device.
        /// </summary>
        /// <returns></returns>
        public BasicInjectorComponent GetBasicInjectorComponent()
        {
            // Returns null until InitializeBasicInjectorComponent or SetBasicInjectorComponent has
            // run.
            return m_InjectorComponent;
        }

        /// <summary>
        /// Replaces the stored component outright. IsInjectorSelected reads whichever component was
        /// assigned last, and a null here makes the page count as not selected.
        /// </summary>
        public void SetBasicInjectorComponent(BasicInjectorComponent basicInjectorComponent)
        {
            m_InjectorComponent = basicInjectorComponent;
        }

        /// <summary>
        /// Check if the page is displayed / valid for the vendor of the methodwizard
        /// </summary>
        /// <param name="sampler"></param>
        /// <returns></returns>
        public static bool IsEverVisible(IDevice sampler)
        {
            // A null device never shows the page.
            if (sampler != null)
            {
                // The "as" casts mean a child that exists but is not an INumericProperty counts as
                // absent, just like a missing child.
                INumericProperty cleanBetweenInjections = sampler.Child("CleanBetweenInjections") as INumericProperty;
                INumericProperty injectionMode = sampler.Child(SamplerProperties.InjectionMode) as INumericProperty;

                // The page is shown only when at least one of CleanBetweenInjections or
                // InjectionMode exists as a numeric property. Example: a device with only
                // SyringeVolume and TrayPresent returns false here.
                if (cleanBetweenInjections == null && injectionMode == null)
                {
                    // no Autosampler 8100/8200, 8400
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the page is displayed / valid for the vendor of the methodwizard
        /// </summary>
        /// <returns></returns>
        public bool IsEverVisible()
        {
            // Uses the device given to the constructor. With the parameterless constructor
            // m_Sampler is null and this is always false.
            return IsEverVisible(m_Sampler);
        }

        /// <summary>
        /// Change the state of the page to activated or deactivated
        /// </summary>
        /// <param name="activate">Activate or deactivate the page</param>
        /// <param name="updateScript">Update the scriptcomponent of the editor</param>
        public void ActivatePage(bool activate, bool updateScript)
        {
            //to be able to verify different devices at once within editor component active control for deactivated devices would be set to null
            if (updateScript)
            {
                // The host's editor component is toggled only when updateScript is true.
                // EnableSamplerControlsByInjectionMode always passes true, so its refresh also
                // switches the component.
                m_Page.Component.Enabled = activate;
            }
            // Requires Initialize to have run, since m_Page is used without a null check.
            m_Page.Enabled = activate;

            // If it's not possible to show the page for this device. So the visible of the page should be false.
            if (!IsEverVisible())
            {
                // Only hides the page and never sets Visible back to true. A page hidden here
                // stays hidden through later calls to this method.
                m_Page.Visible = false;
            }

            // The two upper panels hold every property control created in CreateControls, so these
            // two lines enable or disable all of them at once.
            upperLeftPanel.Enabled = activate;
            upperRightPanel.Enabled = activate;
        }

        /// <summary>
        /// Figure out, if the injector device is selected. Only if the inject is selected, the page should be usable
        /// </summary>
        private bool IsInjectorSelected
        {
            // False when no injector component has been assigned. Otherwise it follows the
            // Selected state of the component's injector device, read fresh on each access.
            get { return m_InjectorComponent != null && m_InjectorComponent.InjectorDevice.Selected; }
        }

        /// <summary>
        /// A null-checked form of ActivatePage. It does nothing before Initialize, and it skips the
        /// editor component when the page has none. Unlike ActivatePage, it never changes the
        /// page's visibility.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (m_Page != null)
            {
                upperLeftPanel.Enabled = state;
                upperRightPanel.Enabled = state;
                m_Page.Enabled = state;

                if (m_Page.Component != null)
                {
                    m_Page.Component.Enabled = state;
                }
            }
        }

        private void EnableSamplerControlsByInjectionMode()
        {
            try
            {
                // Returns early for the Autosampler8100_8200 branch and for a page without a
                // device, where m_ControlInjectionMode is never created. In those cases no group
                // visibility is changed and the page activation at the end is skipped too.
                if (m_ControlInjectionMode == null || m_ControlInjectionMode.GetSymbolValue() == null)
                {
                    return;
                }

                double injMode;

                // A symbol value that exists but holds no number also ends the pass with no change
                // to any group.
                if (m_ControlInjectionMode.GetSymbolValue().Value.HasValue)
                {
                    injMode = m_ControlInjectionMode.GetSymbolValue().Value.Value;
                }
                else
                {
                    return;
                }

                if (m_ListDualControls != null)
                {
                    foreach (Control itDual in m_ListDualControls)
                    {
                        if (itDual != null)
                        {
                            // Visible and Enabled get the same value through the chained
                            // assignment. The dual group shows for any of the seven known modes,
                            // so it hides only when the current value matches none of them, or
                            // when the matching mode field is null.
                            itDual.Visible = itDual.Enabled =
                                 (injMode == m_InjMode_Split_Splitless || injMode == m_InjMode_On_Column || injMode == m_InjMode_Neat || injMode == m_InjMode_Volatile ||
                                 injMode == m_InjMode_Viscous || injMode == m_InjMode_User_Defined || injMode == m_InjMode_SPME);
                            var supportEditorComponent = itDual as ISupportEditorComponent;
                            if (supportEditorComponent != null && supportEditorComponent.EditorComponent != null)
                            {
                                // Keeps the control's editor component in step with the control,
                                // so a hidden group is also disabled in the editor component.
                                supportEditorComponent.EditorComponent.Enabled = itDual.Enabled;
                            }
                        }
                    }
                }

                if (m_ListInternalStandardControls != null)
                {
                    foreach (Control itInternalStandard in m_ListInternalStandardControls)
                    {
                        if (itInternalStandard != null)
                        {
                            // The internal-standard group shows for three modes. Example: a value
                            // equal to m_InjMode_Viscous shows the dual and internal-standard
                            // groups and hides the user-defined and SPME groups.
                            itInternalStandard.Visible = itInternalStandard.Enabled =
                                injMode == m_InjMode_Volatile || injMode == m_InjMode_Viscous || injMode == m_InjMode_User_Defined;
                            var supportEditorComponent = itInternalStandard as ISupportEditorComponent;
                            if (supportEditorComponent != null && supportEditorComponent.EditorComponent != null)
                            {
                                supportEditorComponent.EditorComponent.Enabled = itInternalStandard.Enabled;
                            }

                        }
                    }
                }

                if (m_ListUserDefinedControls != null)
                {
                    foreach (Control itUserDefined in m_ListUserDefinedControls)
                    {
                        if (itUserDefined != null)
                        {
                            // The user-defined group shows only for the User_Defined mode.
                            itUserDefined.Visible = itUserDefined.Enabled = (m_InjMode_User_Defined == injMode);
                            var supportEditorComponent = itUserDefined as ISupportEditorComponent;
                            if (supportEditorComponent != null && supportEditorComponent.EditorComponent != null)
                            {
                                supportEditorComponent.EditorComponent.Enabled = itUserDefined.Enabled;
                            }

                        }
                    }
                }

                if(m_ListSPMEControls != null)
                {
                    foreach (Control itSPME in m_ListSPMEControls)
                    {
                        if (itSPME != null)
                        {
                            // The SPME group shows only for the SPME mode. When the device has no
                            // SPME symbols the list is empty and this loop does nothing.
                            itSPME.Visible = itSPME.Enabled = (m_InjMode_SPME == injMode);
                            var supportEditorComponent = itSPME as ISupportEditorComponent;
                            if (supportEditorComponent != null && supportEditorComponent.EditorComponent != null)
                            {
                                supportEditorComponent.EditorComponent.Enabled = itSPME.Enabled;
                            }
                        }
                    }
                }
                // Runs after the groups are set and re-applies page and panel enabling from the
                // injector selection. With no injector selected, the groups just shown stay
                // visible but their panels are disabled.
                ActivatePage(IsInjectorSelected, true);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// EventHandler for Property Changed of the Injection Mode. 
        /// This Function enables/disables all Sampler properties depending on the Injection Mode Device.
        /// </summary>
        /// <param name="sender">The Sender Object of the Event</param>
        /// <param name="e">The Event Arguments</param>
        private void OnInjectModeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on each value change of the injection-mode symbol, so the groups follow the
            // mode as the user edits it.
            EnableSamplerControlsByInjectionMode();
        }

        /// <summary>
        /// EventHandler for Page Enter Event. Depending on the value of the Sample property and if the selection state of the of the injector,
        /// enables/disables all Sampler properties .
        /// </summary>
        /// <param name="sender">The Sender Object of the Event</param>
        /// <param name="e">The Event Arguments</param>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_ControlInjectionMode != null)
            {
                // Hooks the value-changed handler on page enter. From then on, mode edits update
                // the groups without waiting for the next page enter.
                m_ControlInjectionMode.AttachToSymbolValueChangedEvent(OnInjectModeChanged);
                // Runs one pass at once, so the groups match the mode value that is current when
                // the page is entered.
                EnableSamplerControlsByInjectionMode();
            }

            // Applied last so that the injector selection decides the final enabled state of the
            // page, its panels and its editor component.
            ActivateDeactivatePage(IsInjectorSelected);
        }

        /// <summary>
        /// This function initializes the control of the SamplerPage for the several models of Sampler devices.
        /// </summary>
        private void CreateControls()
        {
            // Layout is suspended on both column panels while many controls are added, and resumed
            // once at the end.
            upperLeftPanel.SuspendLayout();
            upperRightPanel.SuspendLayout();

            if (m_Sampler != null)
            {
                // Check type of sampler
                if (m_TypeAutosampler == TypeSampler.Autosampler8100_8200)
                {
                    if (m_Sampler.Child(NameDual.CleanBetweenInjections) == null)
                    {
                        // An Autosampler8100_8200 device without CleanBetweenInjections hides the
                        // whole page and gets no property controls. Only the layout settings below
                        // still run.
                        Visible = false;
                    }
                    else
                    {
                        // Separator Injection
                        SeparatorLine separatorLineInjection = CreateSeparator(SamplerLabels.Line_Injection);
                        // InjectorPosition
                        LegalValuesPropertyControl injectorPositionAdvControl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, SamplerProperties.InjectorPosition, SamplerLabels.InjectorPosition);


                        // Add Injection label and InjectorPosition
                        upperLeftPanel.Controls.Add(separatorLineInjection);
                        // In this branch m_ControlInjectionMode stays null, so
                        // EnableSamplerControlsByInjectionMode returns early and this dual group
                        // is never hidden by mode.
                        upperLeftPanel.Controls.Add(injectorPositionAdvControl);


                        // Dual Injection group
                        SeparatorLine separatorLineDualInjection = CreateSeparator(SamplerLabels.Line_DualInjection);

                        // For this type the dual group has no volume, speed or depth controls,
                        // only the separator and four controls.
                        m_ListDualControls = new List<Control>()
                                             {
                                                     separatorLineDualInjection,
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.FirstInjectorUsed, SamplerLabels.FirstInjectorUsed),
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.CleanBetweenInjections, SamplerLabels.CleanBetweenInjections),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.InjectionDelay, SamplerLabels.InjectionDelay),
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.AdvanceTray, SamplerLabels.AdvanceTray)
                                             };

                        // Add Dual Injection group
                        foreach (Control control in m_ListDualControls)
                        {
                            // Added one by one to the left panel after the injector position, in
                            // list order.
                            upperLeftPanel.Controls.Add(control);
                        }
                    }
                }
                else
                {
                    // Every type other than Autosampler8100_8200 reaches this branch, including
                    // AutosamplerUnknown.
                    var antiTrap = false;
                    var firstInjectorUsed = m_Sampler.Child("FirstInjectorUsed");
                    if (firstInjectorUsed != null)
                    {
                        var antiTrapE = firstInjectorUsed as INumericProperty;
                        if (antiTrapE != null)
                        {
                            if (antiTrapE.Writeable)
                            {
                                // True only when FirstInjectorUsed exists, is an INumericProperty
                                // and is writeable. This flag alone decides whether the
                                // InjectorPosition control is placed and whether the dual group
                                // starts with the FirstInjectorUsed control.
                                antiTrap = true;
                            }
                        }
                    }

                    // Separator Injection
                    var separatorLineInjection = CreateSeparator(SamplerLabels.Line_Injection);
                    // Injection Mode
                    m_ControlInjectionMode = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, SamplerProperties.InjectionMode, SamplerLabels.InjectionMode);
                    // InjectorPosition
                    var injectorPositionAdvControl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, SamplerProperties.InjectorPosition, SamplerLabels.InjectorPosition);
                    // SampleDepth
                    SimpleNumericPropertyControl sampleDepthAdvControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, SamplerProperties.SampleDepth, SamplerLabels.SampleDepth);
                    // SolventDepth
                    var solventDepthAdvControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, SamplerProperties.SolventDepth, SamplerLabels.SolventDepth);



                    // Add Injection label, InjectionMode, InjectorPostion, SampleDepth and SolventDepth
                    upperLeftPanel.Controls.Add(separatorLineInjection);
                    // Kept in a field because EnableSamplerControlsByInjectionMode reads its value
                    // and PageEnterEvent hooks its value-changed event.
                    upperLeftPanel.Controls.Add(m_ControlInjectionMode);
                    if (antiTrap)
                    {
                        // The InjectorPosition control is created either way but is only placed on
                        // the panel when antiTrap is true.
                        upperLeftPanel.Controls.Add(injectorPositionAdvControl);
                    }
                    upperLeftPanel.Controls.Add(sampleDepthAdvControl);
                    upperLeftPanel.Controls.Add(solventDepthAdvControl);


                    // Wash group
                    SeparatorLine separatorLineWash = CreateSeparator(SamplerLabels.Line_Wash);

                    // The wash group is placed once below. EnableSamplerControlsByInjectionMode
                    // never changes its visibility, so it shows for every injection mode.
                    m_ListWashControls = new List<Control>()
                                         {
                                                 separatorLineWash,
                                                 AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameWash.WashVials, SamplerLabels.WashVials),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.WashVolume, SamplerLabels.WashVolume),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.WashSpeed, SamplerLabels.WashSpeed),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.WashCycles, SamplerLabels.WashCycles),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.SampleWash, SamplerLabels.SampleWash),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.PreWash, SamplerLabels.PreWash),
                                                 AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameWash.PostWash, SamplerLabels.PostWash),
                                                 AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameWash.AbortWashVial, SamplerLabels.AbortWashVial)
                                         };


                    // SPME / Derivatization group
                    if (!HasSpmeProperties())
                    {
                        // An empty list rather than null keeps the null checks below simple. The
                        // Count check then skips placing it.
                        m_ListSPMEControls = new List<Control>();
                    }
                    else
                    {
                        var separatorLineSPME = CreateSeparator(SamplerLabels.Line_SPME);

                        m_ListSPMEControls = new List<Control>()
                                                       {
                                                           separatorLineSPME,
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_AdsorbTime, SamplerLabels.SPME_AdsorbTime),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_DesorbTime, SamplerLabels.SPME_DesorbTime),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_SampleStrokes, SamplerLabels.SPME_SampleStrokes),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_CleanAdsorbTime, SamplerLabels.SPME_CleanAdsorbTime),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_CleanDesorbTime, SamplerLabels.SPME_CleanDesorbTime),
                                                           AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameSPME.SPME_Derivatization, SamplerLabels.SPME_Derivatization),
                                                           AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameSPME.SPME_Der_ReagentPosition, SamplerLabels.SPME_Der_ReagentPosition),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameSPME.SPME_Der_AdsorbTime, SamplerLabels.SPME_Der_AdsorbTime)
                                                       };
                    }

                    // Dual Injection group
                    if (antiTrap)
                    {
                        SeparatorLine separatorLineDualInjection = CreateSeparator(SamplerLabels.Line_DualInjection);

                        // With antiTrap true the dual group has eleven entries, FirstInjectorUsed
                        // included. The branch below builds the same list without that control,
                        // ten entries.
                        m_ListDualControls = new List<Control>()
                                             {
                                                     separatorLineDualInjection,
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.FirstInjectorUsed, SamplerLabels.FirstInjectorUsed),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.SecondInjectionVolume, SamplerLabels.SecondInjectionVolume),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Speed_1, SamplerLabels.Speed_1),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Depth_1, SamplerLabels.Depth_1),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Speed_2, SamplerLabels.Speed_2),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Depth_2, SamplerLabels.Depth_2),
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.CleanBetweenInjections, SamplerLabels.CleanBetweenInjections),
                                                     AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.InjectionDelay, SamplerLabels.InjectionDelay),
                                                     AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.AdvanceTray, SamplerLabels.AdvanceTray)
                                             };
                    }
                    else
                    {
                        SeparatorLine separatorLineDualInjection = CreateSeparator(SamplerLabels.Line_DualInjection);

                        m_ListDualControls = new List<Control>()
                                                       {
                                                           separatorLineDualInjection,
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.SecondInjectionVolume, SamplerLabels.SecondInjectionVolume),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Speed_1, SamplerLabels.Speed_1),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Depth_1, SamplerLabels.Depth_1),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Speed_2, SamplerLabels.Speed_2),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.Depth_2, SamplerLabels.Depth_2),
                                                           AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.CleanBetweenInjections, SamplerLabels.CleanBetweenInjections),
                                                           AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameDual.InjectionDelay, SamplerLabels.InjectionDelay),
                                                           AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameDual.AdvanceTray, SamplerLabels.AdvanceTray)
                                                       };
                    }

                    // Internal Standard group
                    SeparatorLine separatorLineInternalStandard = CreateSeparator(SamplerLabels.Line_InternalStandard);

                    // Shown only for the Volatile, Viscous and User_Defined modes by
                    // EnableSamplerControlsByInjectionMode.
                    m_ListInternalStandardControls = new List<Control>()
                                                     {
                                                             separatorLineInternalStandard,
                                                             AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameIntStd.IntStd_Enable, SamplerLabels.IntStd_Enable),
                                                             AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameIntStd.IntStd_Position, SamplerLabels.IntStd_Position),
                                                             AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameIntStd.IntStd_Volume, SamplerLabels.IntStd_Volume),
                                                             AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameIntStd.IntStd_Speed, SamplerLabels.IntStd_Speed),
                                                             AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameIntStd.IntStd_Delay, SamplerLabels.IntStd_Delay),
                                                             AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameIntStd.IntStd_AirGap, SamplerLabels.IntStd_AirGap)
                                                     };

                    // User Defined group
                    SeparatorLine separatorLineUserDefined = CreateSeparator(SamplerLabels.Line_UserDefined);

                    // The second separator inside this list belongs to the same group, so it hides
                    // and shows together with the user-defined controls.
                    m_ListUserDefinedControls = new List<Control>()
                                                {
                                                        separatorLineUserDefined,
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.SolventPlug_Position, SamplerLabels.SolventPlug_Position),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.SolventPlug_Volume, SamplerLabels.SolventPlug_Volume),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.SolventPlug_Speed, SamplerLabels.SolventPlug_Speed),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.SolventPlug_Delay, SamplerLabels.SolventPlug_Delay),
                                                        AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameUserDefined.SolventPlug_AirGap, SamplerLabels.SolventPlug_AirGap),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.AirPlugAfterSample, SamplerLabels.AirPlugAfterSample),
                                                        AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Sampler, NameUserDefined.SampleAirGap, SamplerLabels.SampleAirGap),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.FillStrokes, SamplerLabels.FillStrokes),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.FillVolume, SamplerLabels.FillVolume),
                                                        CreateSeparator(SamplerLabels.Line_ViscousSample),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.Visc_DrawSpeed, SamplerLabels.Visc_DrawSpeed),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.Visc_DispenseSpeed, SamplerLabels.Visc_DispenseSpeed),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.Visc_Delay, SamplerLabels.Visc_Delay),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.Visc_PreInjectionDelay, SamplerLabels.Visc_PreInjectionDelay),
                                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Sampler, NameUserDefined.Visc_PostInjectionDelay, SamplerLabels.Visc_PostInjectionDelay)
                                                };

                    // Add Wash group
                    if (m_ListWashControls != null && m_ListWashControls.Count > 0)
                    {
                        // The left column stacks, top to bottom: the injection controls, then the
                        // wash group, then the dual group.
                        upperLeftPanel.Controls.AddRange(m_ListWashControls.ToArray());
                    }

                    // Add Dual Injection group
                    if (m_ListDualControls != null && m_ListDualControls.Count > 0)
                    {
                        upperLeftPanel.Controls.AddRange(m_ListDualControls.ToArray());
                    }

                    // Add Internal Standard group
                    if (m_ListInternalStandardControls != null && m_ListInternalStandardControls.Count > 0)
                    {
                        // The right column stacks the internal-standard, user-defined and SPME
                        // groups in that order.
                        upperRightPanel.Controls.AddRange(m_ListInternalStandardControls.ToArray());
                    }

                    // Add User Defined group
                    if (m_ListUserDefinedControls != null && m_ListUserDefinedControls.Count > 0)
                    {
                        upperRightPanel.Controls.AddRange(m_ListUserDefinedControls.ToArray());
                    }

                    // Add SPME / Derivatization group
                    if(m_ListSPMEControls != null && m_ListSPMEControls.Count > 0)
                    {
                        upperRightPanel.Controls.AddRange(m_ListSPMEControls.ToArray());
                    }
                }
            }

            // Resumed before the auto-size settings and the label alignment, so both work on the
            // filled panels.
            upperLeftPanel.ResumeLayout();
            upperRightPanel.ResumeLayout();

            upperRightPanel.AutoSize = true;
            upperLeftPanel.AutoSize = true;
            // GrowOnly lets a panel grow as groups appear, but it does not shrink when mode
            // changes hide them.
            upperRightPanel.AutoSizeMode = AutoSizeMode.GrowOnly;
            upperLeftPanel.AutoSizeMode = AutoSizeMode.GrowOnly;

            // Alignment runs last because it works on the controls already inside leftPanel and
            // rightPanel. Controls added after this would not be aligned.
            AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
            layoutManager.AlignControlsAccordingToLabels(leftPanel);
            layoutManager.AlignControlsAccordingToLabels(rightPanel);
        }

        /// <summary>
        /// Helper-Methode to generate a SeparatorLine with a Text Description.
        /// Only Internal usage
        /// </summary>
        /// <param name="text">The Text to Display on the left side of the Separator</param>
        /// <returns>The SeparatorLine</returns>
        private SeparatorLine CreateSeparator(string text)
        {
            // Every separator gets the same fixed 350 by 30 size, anchored top-left, with only the
            // caption differing.
            SeparatorLine sepLine = new SeparatorLine
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                Text = text,
                Size = new System.Drawing.Size(350, 30)
            };

            return sepLine;
        }

        /// <summary>
        /// Use to Identify PropertyNames and other String Constant Fields
        /// </summary>
        internal static class SamplerProperties
        {
            /// <summary>
            /// The child symbol names that are looked up on the sampler device and passed to
            /// AdvancedControlFactory. A wrong string here means Child returns null for that
            /// symbol.
            /// </summary>
            public const string InjectionMode = "InjectionMode";
            public const string InjectorPosition = "InjectorPosition";
            public const string SampleDepth = "SampleDepth";
            public const string SolventDepth = "SolventDepth";
            public const string SyringeVolume = "SyringeVolume";
            public const string TrayPresent = "TrayPresent";

            public struct PropertyNamesWash
            {
                public const string WashVials = "WashVials";
                public const string WashVolume = "WashVolume";
                public const string WashSpeed = "WashSpeed";
                public const string WashCycles = "WashCycles";
                public const string SampleWash = "SampleWash";
                public const string PreWash = "PreWash";
                public const string PostWash = "PostWash";
                public const string AbortWashVial = "AbortWashVial";
            }

            public struct PropertyNamesDual
            {
                /// <summary>
                /// Used both for the FirstInjectorUsed dual control and, as a literal in
                /// CreateControls, for the antiTrap writeability check.
                /// </summary>
                public const string FirstInjectorUsed = "FirstInjectorUsed";
                public const string SecondInjectionVolume = "SecondInjectionVolume";
                public const string Speed_2 = "Speed_2";
                public const string Depth_2 = "Depth_2";
                public const string Speed_1 = "Speed_1";
                public const string Depth_1 = "Depth_1";
                /// <summary>
                /// Also decides the page's fate for Autosampler8100_8200 devices. Without this
                /// symbol CreateControls hides the page.
                /// </summary>
                public const string CleanBetweenInjections = "CleanBetweenInjections";
                public const string InjectionDelay = "InjectionDelay";
                public const string AdvanceTray = "AdvanceTray";
            }

            public struct PropertyNamesIntStd
            {
                public const string IntStd_Enable = "IntStd_Enable";
                public const string IntStd_Position = "IntStd_Position";
                public const string IntStd_Volume = "IntStd_Volume";
                public const string IntStd_Speed = "IntStd_Speed";
                public const string IntStd_Delay = "IntStd_Delay";
                public const string IntStd_AirGap = "IntStd_AirGap";
            }

            public struct PropertyNamesUserDefined
            {
                public const string AirPlugAfterSample = "AirPlugAfterSample";
                public const string SampleAirGap = "SampleAirGap";
                public const string FillStrokes = "FillStrokes";
                public const string FillVolume = "FillVolume";
                public const string Visc_DrawSpeed = "Visc_DrawSpeed";
                public const string Visc_DispenseSpeed = "Visc_DispenseSpeed";
                public const string Visc_Delay = "Visc_Delay";
                public const string Visc_PreInjectionDelay = "Visc_PreInjectionDelay";
                public const string Visc_PostInjectionDelay = "Visc_PostInjectionDelay";
                public const string SolventPlug_Position = "SolventPlug_Position";
                public const string SolventPlug_Volume = "SolventPlug_Volume";
                public const string SolventPlug_Speed = "SolventPlug_Speed";
                public const string SolventPlug_Delay = "SolventPlug_Delay";
                public const string SolventPlug_AirGap = "SolventPlug_AirGap";
            }

            public struct PropertyNamesSPME
            {
                public const string SPME_AdsorbTime = "SPME_AdsorbTime";
                public const string SPME_DesorbTime = "SPME_DesorbTime";
                public const string SPME_SampleStrokes = "SPME_SampleStrokes";
                public const string SPME_CleanAdsorbTime = "SPME_CleanAdsorbTime";
                public const string SPME_CleanDesorbTime = "SPME_CleanDesorbTime";
                public const string SPME_Derivatization = "SPME_Derivatization";
                public const string SPME_Der_ReagentPosition = "SPME_Der_ReagentPosition";
                public const string SPME_Der_AdsorbTime = "SPME_Der_AdsorbTime";
            }
        }

        /// <summary>
        /// Holds the same string as SamplerProperties.InjectionMode.
        /// </summary>
        public const string Autosampler = "InjectionMode";
        /// <summary>
        /// Set only by the constructor that takes a device. It is null for the parameterless one,
        /// and Device returns it.
        /// </summary>
        private readonly IDevice m_Sampler;
        private IEditorComponent m_EditorComp;
        /// <summary>
        /// Null until InitializeBasicInjectorComponent or SetBasicInjectorComponent is called.
        /// While it is null, IsInjectorSelected is false and the page stays disabled.
        /// </summary>
        private BasicInjectorComponent m_InjectorComponent;
        /// <summary>
        /// Set in Initialize. The null checks in ActivateDeactivatePage and ShowPageInWizard cover
        /// calls made before that.
        /// </summary>
        private IPage m_Page;
        private List<Control> m_ListWashControls;
        private List<Control> m_ListUserDefinedControls;
        private List<Control> m_ListInternalStandardControls;
        /// <summary>
        /// Only the dual list is built in the Autosampler8100_8200 branch. The other group lists
        /// stay null there, and the enable pass skips null lists.
        /// </summary>
        private List<Control> m_ListDualControls;
        private List<Control> m_ListSPMEControls;
        private LegalValuesPropertyControl m_ControlInjectionMode;
        /// <summary>
        /// Numeric values of the injection modes from InitializeInjectModes. They are compared with
        /// the InjectionMode symbol's current value to choose which groups show.
        /// </summary>
        private double? m_InjMode_Split_Splitless;
        private double? m_InjMode_On_Column;
        private double? m_InjMode_Neat;
        private double? m_InjMode_Viscous;
        private double? m_InjMode_Volatile;
        private double? m_InjMode_User_Defined;
        private double? m_InjMode_SPME;
        /// <summary>
        /// Read by InitializeSamplerName and CreateControls after InitializeTypeAutosampler sets
        /// it.
        /// </summary>
        private TypeSampler m_TypeAutosampler;

        #region --- IInitPage ---
        /// <summary>
        /// Get the device for which the page should be initialized
        /// </summary>
        public IDevice Device
        {
            get { return m_Sampler; }
        }
        #endregion

        #region --- IGcPage ---

        /// <summary>
        /// Get the name of the device
        /// </summary>
        public string DeviceName
        {
            // Always the empty string, whatever the device.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets int?.
        /// </summary>
        public int? GcSide
        {
            // Always null.
            get { return null; }
        }

        /// <summary>
        /// Set the page enabled
        /// </summary>
        public bool PageEnabled
        {
            // Write-only. It enables or disables the page, its panels and its editor component
            // through ActivateDeactivatePage, without touching visibility.
            set { ActivateDeactivatePage(value); }
        }

        /// <summary>
        /// Set the page visible
        /// </summary>
        public bool ShowPageInWizard
        {
            set
            {
                // Enables or disables first, then also sets the page's visibility. Unlike
                // PageEnabled, setting true here can make a hidden page visible again.
                ActivateDeactivatePage(value);

                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }
        #endregion
    }
    #endregion
}
