using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AxSCHEMATICDISPLAYLib;
using SchematicDisplayExample;
using Xunit;

public class AxSchematicDisplayTests
{
    private static AttachedSchematicDisplay Schematic()
    {
        var ax = new AttachedSchematicDisplay();
        // Each call returns 0 on success. The component at (0, 0) and the one at (200, 0) are
        // later hit by point queries.
        Assert.Equal(0, ax.addDevice("Pump"));
        Assert.Equal(0, ax.addDevice("Detector"));
        Assert.Equal(0, ax.addDeviceComponent("Pump", "pump", "HeadA", 0, 0));
        Assert.Equal(0, ax.addDeviceComponent("Detector", "cell", "Cell", 200, 0));
        return ax;
    }

    [Fact]
    public void BuildsConnectsAndClears()
    {
        var ax = Schematic();
        Assert.Equal(0, ax.connectDeviceComponent("Pump", "HeadA", 1, "Detector", "Cell", 0));
        // Connecting point 1 takes it out of HeadA's free list.
        Assert.Equal("0,2,3", ax.GetDeviceComponentFreeConnPts("Pump", "HeadA"));
        // Disconnecting from the Detector end also frees the Pump end.
        Assert.Equal(0, ax.disconnectDeviceComponent("Detector", "Cell", 0));
        Assert.Equal("0,1,2,3", ax.GetDeviceComponentFreeConnPts("Pump", "HeadA"));
        Assert.Equal(0, ax.clear());
        Assert.Equal("", ax.getDeviceNames());
    }

    [Fact]
    public void RefusesDuplicatesUnknownNamesAndBusyConnectionPoints()
    {
        var ax = Schematic();
        // The codes tested: -3 for a duplicate name, -1 for an unknown device, -2 for an unknown
        // component, -4 for a connection point that is busy or out of range.
        Assert.Equal(-3, ax.addDevice("Pump"));
        Assert.Equal(-1, ax.addDeviceComponent("Oven", "column", "Column", 0, 0));
        Assert.Equal(-2, ax.statusDeviceComponent("Pump", "HeadB", "", "", 0));
        Assert.Equal(0, ax.connectDeviceComponent("Pump", "HeadA", 0, "Detector", "Cell", 0));
        Assert.Equal(-4, ax.connectDeviceComponent("Pump", "HeadA", 0, "Detector", "Cell", 1));
        Assert.Equal(-4, ax.connectDeviceComponent("Pump", "HeadA", 7, "Detector", "Cell", 1));
        // Removing a device also frees the connection points that were joined to it.
        Assert.Equal(0, ax.removeDevice("Detector"));
        Assert.Equal("0,1,2,3", ax.GetDeviceComponentFreeConnPts("Pump", "HeadA"));
    }

    [Fact]
    public void StatusAndActivationAreKeptAndSaved()
    {
        var ax = Schematic();
        Assert.Equal(0, ax.statusDevice("Pump", "1 ml/min", "Running", 1));
        Assert.Equal(0, ax.activateDeviceComponent("Pump", "HeadA", "Purge"));
        Assert.Contains("status=\"Running\"", ax.getState());
        Assert.Contains("activation=\"Purge\"", ax.getState());
    }

    [Fact]
    public void SavesAndLoadsWithMappingAndAppend()
    {
        var ax = Schematic();
        ax.connectDeviceComponent("Pump", "HeadA", 1, "Detector", "Cell", 0);
        string file = Path.GetTempFileName();
        Assert.Equal(0, ax.save(file, "note"));
        // The mapping renames Pump to Pump1. The saved connection still occupies Detector's point
        // 0.
        Assert.Equal(0, ax.load(file, "Pump=Pump1", 0));
        Assert.Equal("Pump1,Detector", ax.getDeviceNames());
        Assert.Equal("1,2,3", ax.GetDeviceComponentFreeConnPts("Detector", "Cell"));
        // Appending the same file without renaming would duplicate device names, so it is refused.
        Assert.Equal(-3, ax.load(file, "", 1));
        Assert.Equal(0, ax.load(file, "Pump=Pump2;Detector=Detector2", 1));
        Assert.Equal("Pump1,Detector,Pump2,Detector2", ax.getDeviceNames());
        // A file that does not exist gives -5.
        Assert.Equal(-5, ax.load(file + ".missing", "", 0));
        File.Delete(file);
    }

    [Fact]
    public void QueriesAndLanguage()
    {
        var ax = Schematic();
        Assert.Equal("Detector", ax.GetDeviceAt(210, 10));
        Assert.Equal("", ax.GetDeviceAt(500, 500));
        Assert.Equal("HeadA", ax.getDeviceComponentNames("Pump"));
        Assert.Equal("", ax.getDeviceFWType("Pump"));
        Assert.Equal(0, ax.setLanguage("de", "DE"));
        // An empty language gives -5.
        Assert.Equal(-5, ax.setLanguage("", ""));
        Assert.Contains("language=\"de\"", ax.getState());
    }

    [Fact]
    public void AppearancePropertiesReachTheControlAndThrowWithoutIt()
    {
        var ax = Schematic();
        ax.Mode = 3;
        ax.StickyTooltips = true;
        Assert.Equal(3, ax.Mode);
        Assert.True(ax.StickyTooltips);
        // The control was never created, so both properties and methods throw.
        var bare = new AxSchematicDisplay();
        Assert.Throws<AxHost.InvalidActiveXStateException>(() => bare.Mode);
        Assert.Throws<AxHost.InvalidActiveXStateException>(() => bare.addDevice("Pump"));
    }

    [Fact]
    public void UserEventsReachHandlersAndTheirChangesGoBack()
    {
        var ax = Schematic();
        Assert.Equal(0, ax.addDeviceComponent("Detector", "lamp", "Lamp", 400, 0));
        string clicked = null, hovered = null;
        ax.ComponentClicked += (s, e) => clicked = e.sSrcDevice + "/" + e.sSrcComponent;
        ax.MouseOver += (s, e) => hovered = e.sSrcComponent;
        // The handler redirects the drop to Lamp, so Lamp's point 0 is used and Cell stays free.
        ax.MakeConnection += (s, e) => e.sDstComponent = "Lamp";
        Assert.True(ax.Control.ClickAt(new Point(210, 10)));
        Assert.False(ax.Control.ClickAt(new Point(500, 500)));
        Assert.True(ax.Control.HoverAt(new Point(10, 10)));
        Assert.Equal(0, ax.Control.DragConnect(new Point(10, 10), new Point(210, 10)));
        Assert.Equal("Detector/Cell", clicked);
        Assert.Equal("HeadA", hovered);
        Assert.Equal("0,1,2,3", ax.GetDeviceComponentFreeConnPts("Detector", "Cell"));
        Assert.Equal("1,2,3", ax.GetDeviceComponentFreeConnPts("Detector", "Lamp"));
    }
}
