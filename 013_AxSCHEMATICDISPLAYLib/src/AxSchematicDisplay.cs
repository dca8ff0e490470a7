/*
 * Lets a Windows Forms program host a COM schematic display control as an ordinary control.
 * AxSchematicDisplay keeps the control's dispatch interface in one field. Every property and
 * method forwards through that field, converting colours, fonts and pictures between .NET and OLE
 * types on the way. The field is filled only when the hosting base class calls AttachInterfaces;
 * until then, every member except BackColor throws InvalidActiveXStateException. Events flow the
 * other way: the control calls AxSchematicDisplayEventMulticaster, which packs the arguments into
 * an event object, raises the matching .NET event on the parent, then copies the object's fields
 * back into the control's by-reference arguments.
 */
namespace AxSCHEMATICDISPLAYLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using SCHEMATICDISPLAYLib;

    /// <summary>
    /// The CLSID in this attribute and the string passed to the base constructor name the same COM
    /// class, and AxHost creates the control from the constructor's string. DefaultEvent makes the
    /// designer wire MakeConnection when the control is double-clicked, and DesignTimeVisible lets
    /// it appear on the designer surface.
    /// </summary>
    [AxHost.ClsidAttribute("{c09c52a0-e7e7-4b90-8bc6-c74edaaf33cf}")]
    [DefaultEvent("MakeConnection")]
    [DesignTimeVisible(true)]
    public class AxSchematicDisplay : AxHost
    {
        /// <summary>
        /// Dispatch interface of the hosted control. It is null until AttachInterfaces runs and
        /// stays null if the cast there fails; every guarded member checks it before each call.
        /// </summary>
        private _DSchematicDisplay ocx;
        /// <summary>
        /// Sink object handed to the control's connection point; it holds a reference back to this
        /// instance so the control's callbacks can raise events here.
        /// </summary>
        private AxSchematicDisplayEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Registration with the control's event source, kept so DetachSink can undo it; it stays
        /// null if CreateSink failed before assigning it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        public AxSchematicDisplay() : 
                base("c09c52a0-e7e7-4b90-8bc6-c74edaaf33cf")
        {
            // Lets the designer's About verb call AboutBox; that call still needs ocx to be set,
            // or it throws like any other method.
            SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));
        }
        
        /// <summary>
        /// Uses the standard OLE back colour dispatch id, and ComAliasName records that the control
        /// holds the colour as an unsigned 32-bit OLE colour. This is the only member that works
        /// before the control exists, because it falls back to the base class.
        /// </summary>
        [ComAliasName("System.UInt32")]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(-501)]
        public override System.Drawing.Color BackColor
        {
            get
            {
                if ((this.ocx != null))
                {
                    // PropsValid is the base class's answer to whether the control's properties
                    // may be read yet; while it is false, or ocx is null, the base value is
                    // returned instead of the control's.
                    if (PropsValid())
                    {
                        return GetColorFromOleColor(this.ocx.BackColor);
                    }
                }
                return base.BackColor;
            }
            set
            {
                // The base value is stored first, so the getter's fallback returns the last value
                // set even when ocx is null and the control itself is not updated.
                base.BackColor = value;
                if ((this.ocx != null))
                {
                    this.ocx.BackColor = GetOleColorFromColor(value);
                }
            }
        }
        
        /// <summary>
        /// Like the other colour properties below, this converts on every access and caches
        /// nothing, so a read returns whatever the control currently holds.
        /// </summary>
        [ComAliasName("System.UInt32")]
        [DispId(2)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color BorderColor
        {
            get
            {
                // This null check recurs in every accessor and method below; the ActiveXInvokeKind
                // argument tells the caller whether a property get, a property set or a method
                // call was attempted on a control not yet attached.
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("BorderColor", ActiveXInvokeKind.PropertyGet);
                }
                // GetColorFromOleColor turns the control's OLE colour value into a
                // System.Drawing.Color; the setter uses GetOleColorFromColor for the reverse.
                return GetColorFromOleColor(this.ocx.BorderColor);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("BorderColor", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BorderColor = GetOleColorFromColor(value);
            }
        }
        
        [ComAliasName("stdole.StdFont")]
        [DispId(3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Font CaptionFont
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("CaptionFont", ActiveXInvokeKind.PropertyGet);
                }
                // GetFontFromIFont builds a System.Drawing.Font from the control's OLE font. Font
                // objects are immutable, so to change the control's font, assign a new Font to
                // this property.
                return ((System.Drawing.Font)(GetFontFromIFont(this.ocx.CaptionFont)));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("CaptionFont", ActiveXInvokeKind.PropertySet);
                }
                // GetIFontFromFont converts the .NET font into an OLE font object, and the cast
                // gives it the StdFont type the interface declares for this property.
                this.ocx.CaptionFont = ((stdole.StdFont)(GetIFontFromFont(value)));
            }
        }
        
        [DispId(4)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ComAliasName("stdole.StdFont")]
        public virtual System.Drawing.Font TooltipFont
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipFont", ActiveXInvokeKind.PropertyGet);
                }
                return ((System.Drawing.Font)(GetFontFromIFont(this.ocx.TooltipFont)));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipFont", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TooltipFont = ((stdole.StdFont)(GetIFontFromFont(value)));
            }
        }
        
        /// <summary>
        /// The caption, tooltip and component colour properties all follow the BorderColor pattern:
        /// null check, then an OLE colour conversion in each direction.
        /// </summary>
        [DispId(5)]
        [ComAliasName("System.UInt32")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color CaptionFontColour
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("CaptionFontColour", ActiveXInvokeKind.PropertyGet);
                }
                return GetColorFromOleColor(this.ocx.CaptionFontColour);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("CaptionFontColour", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CaptionFontColour = GetOleColorFromColor(value);
            }
        }
        
        [DispId(6)]
        [ComAliasName("System.UInt32")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color TooltipFontColour
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipFontColour", ActiveXInvokeKind.PropertyGet);
                }
                return GetColorFromOleColor(this.ocx.TooltipFontColour);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipFontColour", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TooltipFontColour = GetOleColorFromColor(value);
            }
        }
        
        [DispId(7)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ComAliasName("System.UInt32")]
        public virtual System.Drawing.Color TooltipBackColour
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipBackColour", ActiveXInvokeKind.PropertyGet);
                }
                return GetColorFromOleColor(this.ocx.TooltipBackColour);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipBackColour", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TooltipBackColour = GetOleColorFromColor(value);
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("System.UInt32"), DispId(8)]
        public virtual System.Drawing.Color TooltipBorderColour
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipBorderColour", ActiveXInvokeKind.PropertyGet);
                }
                return GetColorFromOleColor(this.ocx.TooltipBorderColour);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TooltipBorderColour", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TooltipBorderColour = GetOleColorFromColor(value);
            }
        }
        
        [ComAliasName("stdole.StdPicture")]
        [DispId(9)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Image BackgroundPicture
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("BackgroundPicture", ActiveXInvokeKind.PropertyGet);
                }
                // GetPictureFromIPicture converts the control's OLE picture into an Image; the
                // setter converts back with GetIPictureFromPicture and casts to the StdPicture
                // type the interface expects.
                return ((System.Drawing.Image)(GetPictureFromIPicture(this.ocx.BackgroundPicture)));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("BackgroundPicture", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.BackgroundPicture = ((stdole.StdPicture)(GetIPictureFromPicture(value)));
            }
        }
        
        /// <summary>
        /// Passed through as a 16-bit integer with no range check here; only the control decides
        /// which values are accepted and what each one means.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(10)]
        public virtual short Mode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("Mode", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Mode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("Mode", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Mode = value;
            }
        }
        
        [ComAliasName("stdole.StdFont")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(11)]
        public virtual System.Drawing.Font ComponentFont
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("ComponentFont", ActiveXInvokeKind.PropertyGet);
                }
                return ((System.Drawing.Font)(GetFontFromIFont(this.ocx.ComponentFont)));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("ComponentFont", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ComponentFont = ((stdole.StdFont)(GetIFontFromFont(value)));
            }
        }
        
        [ComAliasName("System.UInt32")]
        [DispId(12)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color ComponentFontColour
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("ComponentFontColour", ActiveXInvokeKind.PropertyGet);
                }
                return GetColorFromOleColor(this.ocx.ComponentFontColour);
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("ComponentFontColour", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ComponentFontColour = GetOleColorFromColor(value);
            }
        }
        
        /// <summary>
        /// Boolean properties such as this one need no conversion and are copied straight to and
        /// from the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual bool batchGraphics
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("batchGraphics", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.batchGraphics;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("batchGraphics", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.batchGraphics = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(13)]
        public virtual bool StickyTooltips
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("StickyTooltips", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.StickyTooltips;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("StickyTooltips", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.StickyTooltips = value;
            }
        }
        
        [DispId(14)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool TransparentTooltips
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TransparentTooltips", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TransparentTooltips;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new InvalidActiveXStateException("TransparentTooltips", ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TransparentTooltips = value;
            }
        }
        
        /// <summary>
        /// These events are raised only through the internal RaiseOn methods below, which the
        /// multicaster calls when the control fires its own events; handlers receive this control
        /// as sender.
        /// </summary>
        public event _DSchematicDisplayEvents_MakeConnectionEventHandler MakeConnection;
        
        public event _DSchematicDisplayEvents_ComponentClickedEventHandler ComponentClicked;
        
        public event _DSchematicDisplayEvents_MouseOverEventHandler MouseOver;
        
        /// <summary>
        /// From here on, each method forwards its arguments unchanged to the control method of the
        /// same name and returns that method's result; the wrapper attaches no meaning to the
        /// returned short.
        /// </summary>
        public virtual short statusDevice(string sDevName, string sDevMetrics, string sDevStatus, short iStatus)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("statusDevice", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The cast only restates the interface's return type; the value is neither converted
            // nor range checked.
            short retVal = (short)(this.ocx.statusDevice(sDevName, sDevMetrics, sDevStatus, iStatus));
            return retVal;
        }
        
        /// <summary>
        /// iX and iY are passed as given, so the control alone decides what coordinate space they
        /// are in and what happens when they fall outside it.
        /// </summary>
        public virtual short addDeviceComponent(string sDevName, string sDevComponentType, string sDevComponentName, int iX, int iY)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("addDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.addDeviceComponent(sDevName, sDevComponentType, sDevComponentName, iX, iY));
            return retVal;
        }
        
        public virtual short removeDeviceComponent(string sDevName, string sComponentName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("removeDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.removeDeviceComponent(sDevName, sComponentName));
            return retVal;
        }
        
        public virtual short activateDeviceComponent(string sDevName, string sComponentName, string sActivationString)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("activateDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.activateDeviceComponent(sDevName, sComponentName, sActivationString));
            return retVal;
        }
        
        /// <summary>
        /// Takes two device and component name pairs, each with its own 16-bit connection id, and
        /// hands all six values to the control unchanged.
        /// </summary>
        public virtual short connectDeviceComponent(string sDev1Name, string sComponent1Name, short sComponent1ConnId, string sDev2Name, string sComponent2Name, short sComponent2ConnId)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("connectDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.connectDeviceComponent(sDev1Name, sComponent1Name, sComponent1ConnId, sDev2Name, sComponent2Name, sComponent2ConnId));
            return retVal;
        }
        
        public virtual short disconnectDeviceComponent(string sDevName, string sComponentName, short iComponentConnId)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("disconnectDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.disconnectDeviceComponent(sDevName, sComponentName, iComponentConnId));
            return retVal;
        }
        
        public virtual short statusDeviceComponent(string sDevName, string sComponentName, string sComponentMetrics, string sComponentStatus, short iStatus)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("statusDeviceComponent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.statusDeviceComponent(sDevName, sComponentName, sComponentMetrics, sComponentStatus, iStatus));
            return retVal;
        }
        
        /// <summary>
        /// Like every method here, this throws if called before AttachInterfaces has set ocx, so it
        /// cannot be used to reset a control that was never attached.
        /// </summary>
        public virtual short clear()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("clear", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.clear());
            return retVal;
        }
        
        /// <summary>
        /// The file name, mapping and position go to the control as given; this wrapper does no
        /// file or path checks, so any failure is reported only through the control's result or
        /// errors.
        /// </summary>
        public virtual short load(string sSchematicXMLFile, string sMapping, short iPos)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("load", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.load(sSchematicXMLFile, sMapping, iPos));
            return retVal;
        }
        
        public virtual short save(string sSchematicXMLFile, string sSaveNote)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("save", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.save(sSchematicXMLFile, sSaveNote));
            return retVal;
        }
        
        /// <summary>
        /// x and y are passed through unchanged; the string returned is whatever the control
        /// reports for that point.
        /// </summary>
        public virtual string GetDeviceAt(int x, int y)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetDeviceAt", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.GetDeviceAt(x, y));
            return retVal;
        }
        
        /// <summary>
        /// The result is the control's string as is; any list of connection points inside it is not
        /// split or parsed here.
        /// </summary>
        public virtual string GetDeviceComponentFreeConnPts(string sDevName, string sComponentName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetDeviceComponentFreeConnPts", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.GetDeviceComponentFreeConnPts(sDevName, sComponentName));
            return retVal;
        }
        
        public virtual string getState()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.getState());
            return retVal;
        }
        
        /// <summary>
        /// The names come back as a single string in the control's own format; this method does not
        /// split it into separate names.
        /// </summary>
        public virtual string getDeviceNames()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getDeviceNames", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.getDeviceNames());
            return retVal;
        }
        
        public virtual string getDeviceComponentNames(string sDevName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getDeviceComponentNames", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.getDeviceComponentNames(sDevName));
            return retVal;
        }
        
        public virtual string getDeviceFWType(string sDevName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getDeviceFWType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string retVal = (string)(this.ocx.getDeviceFWType(sDevName));
            return retVal;
        }
        
        public virtual short setLanguage(string sLang, string sFilterKey)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("setLanguage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.setLanguage(sLang, sFilterKey));
            return retVal;
        }
        
        /// <summary>
        /// Also the target of the delegate registered in the constructor; it returns nothing and
        /// only forwards the call.
        /// </summary>
        public virtual void AboutBox()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }
        
        /// <summary>
        /// addDevice and removeDevice share the pattern of the other methods: null check, forward,
        /// and return the control's short unchanged.
        /// </summary>
        public virtual short addDevice(string sDevName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("addDevice", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.addDevice(sDevName));
            return retVal;
        }
        
        public virtual short removeDevice(string sDevName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("removeDevice", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short retVal = (short)(this.ocx.removeDevice(sDevName));
            return retVal;
        }
        
        /// <summary>
        /// The cookie is built against ocx, so this relies on AttachInterfaces having run first; if
        /// ocx were still null, the cookie constructor would fail and the catch would drop the
        /// error.
        /// </summary>
        protected override void CreateSink()
        {
            // Create the Event Binder object
            try
            {
                // The multicaster must exist before the cookie, because the cookie registers that
                // object as the control's event sink.
                this.eventMulticaster = new AxSchematicDisplayEventMulticaster(this);
                // ConnectionPointCookie finds the control's connection point for
                // _DSchematicDisplayEvents and registers the multicaster there; from then on the
                // control's events arrive as calls on the multicaster. Any exception is caught and
                // ignored, so a failure leaves events silent instead of stopping the control.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(_DSchematicDisplayEvents));
            }
            catch ( System.Exception )
            {
            }
        }
        
        protected override void DetachSink()
        {
            try
            {
                // Undoes the registration made in CreateSink. If CreateSink never assigned a
                // cookie, this line throws on the null field and the catch below absorbs it.
                this.cookie.Disconnect();
            }
            catch ( System.Exception )
            {
            }
        }
        
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the created COM object, and the cast fails if that object does
                // not implement _DSchematicDisplay. The catch then leaves ocx null, so every
                // guarded member throws InvalidActiveXStateException.
                this.ocx = ((_DSchematicDisplay)(this.GetOcx()));
            }
            catch ( System.Exception )
            {
            }
        }
        
        /// <summary>
        /// Called only by the multicaster. With no subscribers, nothing runs and the event object
        /// keeps the values it was built with, so the control gets its arguments back unchanged.
        /// </summary>
        internal void RaiseOnMakeConnection(object sender, _DSchematicDisplayEvents_MakeConnectionEvent e)
        {
            if ((this.MakeConnection != null))
            {
                this.MakeConnection(sender, e);
            }
        }
        
        internal void RaiseOnComponentClicked(object sender, _DSchematicDisplayEvents_ComponentClickedEvent e)
        {
            if ((this.ComponentClicked != null))
            {
                this.ComponentClicked(sender, e);
            }
        }
        
        internal void RaiseOnMouseOver(object sender, _DSchematicDisplayEvents_MouseOverEvent e)
        {
            if ((this.MouseOver != null))
            {
                this.MouseOver(sender, e);
            }
        }
    }
    
    /// <summary>
    /// Carries the four by-reference strings of the control's MakeConnection callback. The fields
    /// are public and writable so a handler can replace them; the multicaster copies them back to
    /// the control after the handlers return.
    /// </summary>
    public class _DSchematicDisplayEvents_MakeConnectionEvent
    {
        
        public System.String sSrcDevice;
        
        public System.String sSrcComponent;
        
        public System.String sDstDevice;
        
        public System.String sDstComponent;
        
        public _DSchematicDisplayEvents_MakeConnectionEvent(System.String sSrcDevice, System.String sSrcComponent, System.String sDstDevice, System.String sDstComponent)
        {
            this.sSrcDevice = sSrcDevice;
            this.sSrcComponent = sSrcComponent;
            this.sDstDevice = sDstDevice;
            this.sDstComponent = sDstComponent;
        }
    }
    
    /// <summary>
    /// Handler signature for AxSchematicDisplay.MakeConnection; sender is the AxSchematicDisplay
    /// instance, not the multicaster.
    /// </summary>
    public delegate void _DSchematicDisplayEvents_MakeConnectionEventHandler(object sender, _DSchematicDisplayEvents_MakeConnectionEvent e);
    
    /// <summary>
    /// Same pattern as the MakeConnection event object but with two strings; values a handler
    /// writes into the fields are returned to the control.
    /// </summary>
    public class _DSchematicDisplayEvents_ComponentClickedEvent
    {
        
        public System.String sSrcDevice;
        
        public System.String sSrcComponent;
        
        public _DSchematicDisplayEvents_ComponentClickedEvent(System.String sSrcDevice, System.String sSrcComponent)
        {
            this.sSrcDevice = sSrcDevice;
            this.sSrcComponent = sSrcComponent;
        }
    }
    
    public delegate void _DSchematicDisplayEvents_ComponentClickedEventHandler(object sender, _DSchematicDisplayEvents_ComponentClickedEvent e);
    
    /// <summary>
    /// Same shape as the ComponentClicked event object, but it is raised through the MouseOver
    /// event.
    /// </summary>
    public class _DSchematicDisplayEvents_MouseOverEvent
    {
        
        public System.String sSrcDevice;
        
        public System.String sSrcComponent;
        
        public _DSchematicDisplayEvents_MouseOverEvent(System.String sSrcDevice, System.String sSrcComponent)
        {
            this.sSrcDevice = sSrcDevice;
            this.sSrcComponent = sSrcComponent;
        }
    }
    
    public delegate void _DSchematicDisplayEvents_MouseOverEventHandler(object sender, _DSchematicDisplayEvents_MouseOverEvent e);
    
    /// <summary>
    /// Implements the control's event interface so the COM control can call into .NET code.
    /// ClassInterfaceType.None keeps COM from generating a class interface, so only the implemented
    /// event interface is exposed to the control.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxSchematicDisplayEventMulticaster : _DSchematicDisplayEvents
    {
        /// <summary>
        /// Control whose RaiseOn methods each callback uses, and which is passed as the sender of
        /// every event.
        /// </summary>
        private AxSchematicDisplay parent;
        
        public AxSchematicDisplayEventMulticaster(AxSchematicDisplay parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// The control calls this with its four strings by reference, so any changes made during
        /// the call are visible to it afterwards.
        /// </summary>
        public virtual void MakeConnection(ref string sSrcDevice, ref string sSrcComponent, ref string sDstDevice, ref string sDstComponent)
        {
            // The strings are copied into a mutable event object so that handlers, which receive
            // an object rather than ref parameters, can read and overwrite them.
            _DSchematicDisplayEvents_MakeConnectionEvent e = new _DSchematicDisplayEvents_MakeConnectionEvent(sSrcDevice, sSrcComponent, sDstDevice, sDstComponent);
            // Runs all subscribed handlers synchronously before the copy-back below; if none are
            // subscribed, the fields keep their original values.
            this.parent.RaiseOnMakeConnection(this.parent, e);
            // Copy back after the handlers have run. For example, if a handler sets
            // e.sDstComponent to a different name, the control receives that name in sDstComponent
            // when this method returns.
            sSrcDevice = ((string)(e.sSrcDevice));
            sSrcComponent = ((string)(e.sSrcComponent));
            sDstDevice = ((string)(e.sDstDevice));
            sDstComponent = ((string)(e.sDstComponent));
        }
        
        /// <summary>
        /// Same round trip as MakeConnection, with only the device and component names.
        /// </summary>
        public virtual void ComponentClicked(ref string sSrcDevice, ref string sSrcComponent)
        {
            _DSchematicDisplayEvents_ComponentClickedEvent e = new _DSchematicDisplayEvents_ComponentClickedEvent(sSrcDevice, sSrcComponent);
            this.parent.RaiseOnComponentClicked(this.parent, e);
            sSrcDevice = ((string)(e.sSrcDevice));
            sSrcComponent = ((string)(e.sSrcComponent));
        }
        
        /// <summary>
        /// Same round trip again, raised as the MouseOver event on the parent.
        /// </summary>
        public virtual void MouseOver(ref string sSrcDevice, ref string sSrcComponent)
        {
            _DSchematicDisplayEvents_MouseOverEvent e = new _DSchematicDisplayEvents_MouseOverEvent(sSrcDevice, sSrcComponent);
            this.parent.RaiseOnMouseOver(this.parent, e);
            // Writes back any values the handlers replaced, as in MakeConnection.
            sSrcDevice = ((string)(e.sSrcDevice));
            sSrcComponent = ((string)(e.sSrcComponent));
        }
    }
}
