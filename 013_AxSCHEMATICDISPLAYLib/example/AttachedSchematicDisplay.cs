namespace SchematicDisplayExample
{
    using System.Reflection;
    using System.Windows.Forms;
    using AxSCHEMATICDISPLAYLib;
    using SCHEMATICDISPLAYLib;

    /// <summary>
    /// The wrapper with the control stand-in attached. Mono's AxHost never creates the ActiveX object
    /// (no COM activation off Windows), so the stand-in is put where AxHost keeps that object
    /// (what GetOcx returns), and the wrapper's own AttachInterfaces then runs as AxHost would run
    /// it. Mono's ConnectionPointCookie (used by CreateSink) throws, and its finalizer throws again
    /// and ends the process, so instead the wrapper's event multicaster is handed to the stand-in
    /// as the connection point's Advise would.
    /// </summary>
    public class AttachedSchematicDisplay : AxSchematicDisplay
    {
        public SchematicDisplay Control { get; } = new SchematicDisplay();

        public AttachedSchematicDisplay()
        {
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(AxHost).GetField("instance", Private).SetValue(this, Control);
            AttachInterfaces();
            Control.Advise(new AxSchematicDisplayEventMulticaster(this));
        }
    }
}
