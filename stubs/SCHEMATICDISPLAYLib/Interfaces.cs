// Stands in for the COM interop assembly SCHEMATICDISPLAYLib of the schematic display ActiveX
// control: its dispatch interface and its event source interface, with the members that
// AxSCHEMATICDISPLAYLib.AxSchematicDisplay calls.
namespace SCHEMATICDISPLAYLib
{
    public interface _DSchematicDisplay
    {
        uint BackColor { get; set; }
        uint BorderColor { get; set; }
        stdole.StdFont CaptionFont { get; set; }
        stdole.StdFont TooltipFont { get; set; }
        uint CaptionFontColour { get; set; }
        uint TooltipFontColour { get; set; }
        uint TooltipBackColour { get; set; }
        uint TooltipBorderColour { get; set; }
        stdole.StdPicture BackgroundPicture { get; set; }
        short Mode { get; set; }
        stdole.StdFont ComponentFont { get; set; }
        uint ComponentFontColour { get; set; }
        bool batchGraphics { get; set; }
        bool StickyTooltips { get; set; }
        bool TransparentTooltips { get; set; }

        short addDevice(string sDevName);
        short removeDevice(string sDevName);
        short addDeviceComponent(string sDevName, string sDevComponentType, string sDevComponentName, int iX, int iY);
        short removeDeviceComponent(string sDevName, string sComponentName);
        short activateDeviceComponent(string sDevName, string sComponentName, string sActivationString);
        short connectDeviceComponent(string sDev1Name, string sComponent1Name, short sComponent1ConnId, string sDev2Name, string sComponent2Name, short sComponent2ConnId);
        short disconnectDeviceComponent(string sDevName, string sComponentName, short iComponentConnId);
        short statusDevice(string sDevName, string sDevMetrics, string sDevStatus, short iStatus);
        short statusDeviceComponent(string sDevName, string sComponentName, string sComponentMetrics, string sComponentStatus, short iStatus);
        short clear();
        short load(string sSchematicXMLFile, string sMapping, short iPos);
        short save(string sSchematicXMLFile, string sSaveNote);
        string GetDeviceAt(int x, int y);
        string GetDeviceComponentFreeConnPts(string sDevName, string sComponentName);
        string getState();
        string getDeviceNames();
        string getDeviceComponentNames(string sDevName);
        string getDeviceFWType(string sDevName);
        short setLanguage(string sLang, string sFilterKey);
        void AboutBox();
    }

    public interface _DSchematicDisplayEvents
    {
        void MakeConnection(ref string sSrcDevice, ref string sSrcComponent, ref string sDstDevice, ref string sDstComponent);
        void ComponentClicked(ref string sSrcDevice, ref string sSrcComponent);
        void MouseOver(ref string sSrcDevice, ref string sSrcComponent);
    }
}
