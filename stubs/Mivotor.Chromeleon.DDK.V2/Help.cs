// Stand-in for the data system's help topic ids (Mivotor.Chromeleon.Help). The editor stand-in
// shows the topic id a page asks for; there is no help system behind it.
namespace Mivotor.Chromeleon.Help
{
    public enum HelpTopicId
    {
        None = 0,
        Vici_ValveUeaPageControl = 1001, ColumnCompartment_Options, ASE350RinsePage, TSP_FL_2000_ChannelPage,
        TSP_FL_3000_ChannelPage, TSP_FL_TimeTableChannelPage, Detector_TimeTablePage, SybelorDetectorChannels,
        SybelorDetectorTimeTable, System_WP_InjectorSelectionPage, ColumnPage, GeneralPage, ICS_ShowAuxPsPage_ID,
        TRPPPmmmTRpgmpnl_Auxiliary, TRPPPmmmTRpgmpnl_ECD_1noColumn,
        MethodEditorXL215OptionsGeneralOptions, Injectors_Options_215,
        HID_dlg_pages_method_methodeditorinjectpage,
        // GC editor pages
        HardwareSetupPageGuidePeltetec_3800BooleanInputWorkflowsForHardwareSetup = 1101, DetectorPage, MIMPageKey_DetectorPage,
        MIMPageKey_ColumnsPage, Peltetec, MIMPageKey_HeatersPage, PID_inlet_f, ColumnConfigurationPage, GC_Setup_Fluidic,
        HID_Columns_Trace1300_UI, HID_Heaters_Trace1300_UI, HID_Inlet_Trace1300_UI, HID_TimedEventsInlet_Trace1300_UI,
        SharedComponents_InletPage_GC, SharedComponents_InletPage_PTV, UserHelpPlugInMethodEditPageTimedEvents,
    }

    /// <summary>Further topic ids, named as the pages set them (IPageHelpSupport.TopicId takes a HelpTopicId).</summary>
    public static class HelpTopics
    {
        public const HelpTopicId InstrumentInverseGradient = (HelpTopicId)2001, TFixedFlow_6_Valveswitching_03 = (HelpTopicId)2002;
        public const HelpTopicId MethodEditorRetentionTimeAlignment = (HelpTopicId)2004, T_1300DetectorTimedEvents = (HelpTopicId)2005,
            Trace1300_EditorPlugIn_GsvValvePage_Topic = (HelpTopicId)2006;
    }

    public static class HelpTopicIds
    {
        public const HelpTopicId PTTranslateUltimate = (HelpTopicId)2003;
    }
}
