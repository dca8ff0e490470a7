// Stand-in for the method editor's page-defaults helper of the shared advanced controls
// (Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory). A page describes
// itself (device, page type, the value of its distinguishing child symbol, a filter such as the
// pressure unit) and hands over its plug-in's editor description XML; SetPageDefaults takes the
// description's matching <Page> entries and enters each <Property Name=".." Value=".."/> into the
// page's bound control of that property, as a user would, so the defaults become the method's steps.
//   <EditorDescription>
//     <Page Device="Inlet" Type="PropertyPage" ChildSymbolValue="SSL" Filter="kPa">   (ChildSymbolValue / Filter optional)
//       <Property Name="SplitFlow.Nominal" Value="50" />
//     </Page>
//   </EditorDescription>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;

namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory
{
    public interface ISupportIMEPageDefaults
    {
        void ApplyDefaults(IMEPageDefaults defaulter);
        Control PageUserControl { get; }
        Stream EditorXmlStream { get; }
        string PageDeviceName { get; }
        string PageType { get; }
        string PageChildSymbolValue { get; }
        string PageFilter { get; }
    }

    public class IMEPageDefaults
    {
        /// <summary>"symbol path = value" of each default entered by the last SetPageDefaults.</summary>
        public IList<string> Applied { get; } = new List<string>();

        public void SetPageDefaults(ISupportIMEPageDefaults page)
        {
            Applied.Clear();
            Stream stream = page.EditorXmlStream;
            if (stream == null)
                throw new InvalidOperationException("The page '" + page.PageDeviceName + "' has no editor description.");
            XDocument description;
            using (stream)
                description = XDocument.Load(stream);
            List<ISymbolBoundControl> controls = EditorSession.BoundControls(page.PageUserControl).ToList();
            foreach (XElement entry in description.Root.Elements("Page").Where(p => Matches(p, "Device", page.PageDeviceName) && Matches(p, "Type", page.PageType)
                && Optional(p, "ChildSymbolValue", page.PageChildSymbolValue) && Optional(p, "Filter", page.PageFilter)))
            {
                foreach (XElement property in entry.Elements("Property"))
                {
                    string name = (string)property.Attribute("Name"), value = (string)property.Attribute("Value") ?? string.Empty;
                    // Every enabled control of that property on the page (a page may show one per device).
                    foreach (ISymbolBoundControl control in controls.Where(c => c.SymbolPath != null && (c.SymbolPath == name || c.SymbolPath.EndsWith("." + name, StringComparison.Ordinal))))
                    {
                        if (control is Control plain && !plain.Enabled)
                            continue;
                        control.EnterText(value);
                        Applied.Add(control.SymbolPath + " = " + value);
                    }
                }
            }
        }

        static bool Matches(XElement page, string attribute, string value) => string.Equals((string)page.Attribute(attribute), value, StringComparison.OrdinalIgnoreCase);

        static bool Optional(XElement page, string attribute, string value) => page.Attribute(attribute) == null || Matches(page, attribute, value);
    }
}
