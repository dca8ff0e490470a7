// Stand-in for the vendor's DDK V2 detector channel selection (Mivotor.DDK.V2.CommonPages.Channels) and
// its IC method helper Brimerel.IC.InstrumentMethod.Util (devices by model number).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CommonPages.Channels
{
    /// <summary>
    /// The detector's channels as check boxes; WriteScripts writes the AcqOn command of each checked channel
    /// at time zero and takes it out for the others (all out while NoDetector).
    /// </summary>
    public class ChannelControl : UserControl
    {
        readonly List<CheckBox> m_Boxes = new List<CheckBox>();
        IPage m_Page;
        IEditMethod m_EditMethod;
        bool m_NoDetector;

        public ChannelControl()
        {
            Size = new Size(250, 60);
        }

        public bool NoDetector
        {
            get => m_NoDetector;
            set
            {
                m_NoDetector = value;
                foreach (CheckBox box in m_Boxes)
                    box.Enabled = !value;
            }
        }

        public void InitializeChannels(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            m_EditMethod = editMethod;
            Controls.Clear();
            m_Boxes.Clear();
            Controls.Add(new Label { Text = "Channels:", Location = new Point(0, 3), AutoSize = true });
            int top = 0;
            foreach (ISymbol channel in page.Component.Symbol.Children.Where(c => c.Type == SymbolType.DataFile || c.Type == SymbolType.Channel))
            {
                var box = new CheckBox { Name = "m_Channel_" + channel.Name, Text = channel.Name, Tag = channel, Location = new Point(100, top), AutoSize = true, UseMnemonic = false, Enabled = !m_NoDetector };
                box.Checked = AcqOnStep(channel) != null;
                m_Boxes.Add(box);
                Controls.Add(box);
                top += 24;
            }
            Height = Math.Max(top, 24);
        }

        ISymbolStep AcqOnStep(ISymbol channel)
        {
            ITimeStep zero = m_EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable)?.TimeSteps.FirstOrDefault(t => t.Time == MethodTime.Zero);
            return zero?.SymbolSteps.FirstOrDefault(s => s.Symbol.Path == channel.Path + ".AcqOn");
        }

        public void WriteScripts()
        {
            if (m_Page == null)
                return;
            foreach (CheckBox box in m_Boxes)
            {
                var channel = (ISymbol)box.Tag;
                ISymbolStep step = AcqOnStep(channel);
                bool on = box.Checked && !m_NoDetector;
                if (on && step == null && channel.Child("AcqOn") is ICommand acqOn)
                    m_EditMethod.GetOrCreateTimeStep(MethodTime.Zero).SymbolSteps.Add(m_Page.Component.CreateStep(acqOn));
                else if (!on && step != null)
                    step.Remove();
            }
        }
    }
}

namespace Brimerel.IC.InstrumentMethod
{
    public static class Util
    {
        /// <summary>Every device below `symbol` whose ModelNo (property or attribute) is `modelNo`, in tree order.</summary>
        public static IList<ISymbol> GetDevicesByModelNo(ISymbol symbol, string modelNo)
        {
            var found = new List<ISymbol>();
            foreach (ISymbol child in symbol.Children.Where(c => c is IDevice))
            {
                string model = (child.Child("ModelNo") as IStringProperty)?.Value ?? child.GetAttribute("ModelNo");
                if (model == modelNo)
                    found.Add(child);
                found.AddRange(GetDevicesByModelNo(child, modelNo));
            }
            return found;
        }
    }
}
