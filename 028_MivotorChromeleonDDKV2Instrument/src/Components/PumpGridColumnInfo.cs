/*
 * Public value wrapper around Grid.PumpGridColumnInfoCore. Each constructor forwards its arguments
 * to the matching core constructor, and each property reads through to the wrapped core.
 * GetWrappedInfos unwraps a sequence into a new list of cores in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components {
    public struct PumpGridColumnInfo {

        private Grid.PumpGridColumnInfoCore m_WrappedInfo;


        public PumpGridColumnInfo( ICurveProperty curveProperty ) {
            m_WrappedInfo = new Grid.PumpGridColumnInfoCore( curveProperty );
        }
        public PumpGridColumnInfo( IGradientProperty gradientProperty, bool addPhysicalUnitname ) {
            m_WrappedInfo = new Grid.PumpGridColumnInfoCore( gradientProperty, addPhysicalUnitname );
        }
        public PumpGridColumnInfo( IProperty property, string displayName ) {
            m_WrappedInfo = new Grid.PumpGridColumnInfoCore( property, displayName );
        }




        public IProperty Property { get { return m_WrappedInfo.Property; } }
        public string DisplayName { get { return m_WrappedInfo.DisplayName; } }
        public double? DefaultValue { get { return m_WrappedInfo.DefaultValue; } }



        /// <summary>
        /// Gives internal grid code the core that the public properties read from.
        /// </summary>
        internal Grid.PumpGridColumnInfoCore WrappedInfo { get { return m_WrappedInfo; } }



        /// <summary>
        /// The sequence is enumerated once; an empty one yields an empty list, and a null one makes
        /// Select throw ArgumentNullException.
        /// </summary>
        internal static IList<Grid.PumpGridColumnInfoCore> GetWrappedInfos( IEnumerable<PumpGridColumnInfo> infos ) {
            return new List<Grid.PumpGridColumnInfoCore>( infos.Select( info => info.WrappedInfo ) );
        }

    }
}
