// Stand-in for the data system's configuration helper library (namespace ConfigHelpers): the combo
// box in which a configuration dialog assigns a unit of a device to one of the installation's
// instruments. Written from the callers in part 025. InstrumentMap is the saved assignment (an
// instrument bit mask), CurrentInstrumentMap the one the box shows; a choice by the user is
// offered to InstrumentMapChanged first and taken back when a handler does not validate it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ConfigHelpers
{
    /// <summary>An instrument: its bit and name.</summary>
    public class InstrumentInfo
    {
        public InstrumentInfo(long id, string name)
        {
            Id = id;
            Name = name;
        }

        public long Id { get; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    /// <summary>The map the user chose; a handler sets Validated to false to refuse it.</summary>
    public class SelectedInstrumentMapValidatingArgs : EventArgs
    {
        public SelectedInstrumentMapValidatingArgs(long newValue) { NewValue = newValue; }
        public long NewValue { get; }
        public bool Validated { get; set; } = true;
    }

    public delegate void SelectedInstrumentMapValidatingHandler(object sender, SelectedInstrumentMapValidatingArgs args);

    public class InstrumentComboCtrl : ComboBox
    {
        private long m_InstrumentMap;
        private bool m_Selecting;
        private int m_ShownIndex = -1;

        public InstrumentComboCtrl()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public event SelectedInstrumentMapValidatingHandler InstrumentMapChanged;

        /// <summary>The saved assignment; setting it shows the first instrument of the map.</summary>
        public long InstrumentMap
        {
            get { return m_InstrumentMap; }
            set
            {
                m_InstrumentMap = value;
                Show(Items.Cast<InstrumentInfo>().ToList().FindIndex(i => (i.Id & value) != 0));
            }
        }

        /// <summary>The assignment the box shows.</summary>
        public long CurrentInstrumentMap => SelectedItem is InstrumentInfo shown ? shown.Id : m_InstrumentMap;

        public void SetInstruments(List<InstrumentInfo> instruments)
        {
            m_Selecting = true;
            Items.Clear();
            Items.AddRange(instruments.Cast<object>().ToArray());
            m_Selecting = false;
            InstrumentMap = m_InstrumentMap;
        }

        /// <summary>Takes the shown assignment as the saved one.</summary>
        public void SaveSettings()
        {
            m_InstrumentMap = CurrentInstrumentMap;
        }

        private void Show(int index)
        {
            m_Selecting = true;
            SelectedIndex = index;
            m_ShownIndex = index;
            m_Selecting = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_Selecting || SelectedIndex == m_ShownIndex)
                return;
            var args = new SelectedInstrumentMapValidatingArgs(CurrentInstrumentMap);
            InstrumentMapChanged?.Invoke(this, args);
            if (args.Validated)
                m_ShownIndex = SelectedIndex;
            else
                Show(m_ShownIndex);
        }
    }
}
