/*
 * Describes one channel grid column by the child property it shows, an optional header text and
 * whether to append the physical unit, and builds the header text from these. To build the header,
 * the channel list is searched for the first channel whose symbol has a numeric child with that
 * property name. That child's numeric type then supplies the unit, which is placed in brackets on
 * a second header line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components {

    public struct ChannelGridColumnInfoCore {
        private string m_PropertyName;
        private string m_DisplayName;
        private bool m_DisplayPhysicalUnit;

        /// <summary>
        /// The call to the two-argument constructor sets the unit flag to true first; this
        /// constructor then overwrites it with the caller's choice.
        /// </summary>
        public ChannelGridColumnInfoCore(string propertyName, string displayName, bool addPhysicalUnitname)
            : this(propertyName, displayName) {
            m_DisplayPhysicalUnit = addPhysicalUnitname;
        }

        /// <summary>
        /// With no display name given, the header falls back to the property name and never shows a
        /// unit.
        /// </summary>
        internal ChannelGridColumnInfoCore(string propertyName)
            : this(propertyName, null) {
            m_DisplayPhysicalUnit = false;
        }

        public ChannelGridColumnInfoCore(string propertyName, string displayName) {
            // An empty name is also rejected, though the exception type says null.
            if (string.IsNullOrEmpty(propertyName)) {
                throw new ArgumentNullException("propertyName");
            }

            m_PropertyName = propertyName;
            m_DisplayName = displayName;
            m_DisplayPhysicalUnit = true;
        }




        public string PropertyName {
            get { return m_PropertyName; }
        }

        public string DisplayName {
            get { return m_DisplayName; }
        }

        public bool DisplayPhysicalUnit {
            get { return m_DisplayPhysicalUnit; }
        }




        internal static string GetColumnHeaderDisplayName(ChannelGridColumnInfoCore columnInfo, IList<IChannelDescription> channels) {
            // A null or empty display name falls back to the property name.
            string displayName = string.IsNullOrEmpty(columnInfo.DisplayName) ? columnInfo.PropertyName : columnInfo.DisplayName;
            INumericProperty property = null;

            // all channel symbols should have the same structure, so its enough to get the first non-empty property
            property = channels.Select(channel => channel.Symbol.Child(columnInfo.PropertyName) as INumericProperty)
                               .FirstOrDefault(child => child != null);

            // only numeric properties can have physical units
            if ((property != null) && columnInfo.DisplayPhysicalUnit) {
                // An empty channel list, or a name that has no numeric child in any channel,
                // leaves property null, so the bare name is returned.
                ITypeNumeric numType = property.ValueType as ITypeNumeric;

                if ((numType != null) && !string.IsNullOrEmpty(numType.DefaultUnit)) {
                    // For example, display name "Flow" with default unit "bar" gives the header
                    // "Flow" on one line and "[bar]" below it.
                    return string.Format("{0}\n[{1}]", displayName, numType.DefaultUnit);
                }

                return displayName;
            }

            return displayName;
        }
    }
}
