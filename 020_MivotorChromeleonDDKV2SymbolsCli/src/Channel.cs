using d = global::Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific channel.
    /// </summary>
    internal class Channel : Device, IChannel
    {
        /// <summary>
        /// Same object the base Device receives, kept with its channel type so channel members need
        /// no cast.
        /// </summary>
        private d.IChannel m_CoChannel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coChannel">The symbol providing the specific information about the channel.</param>
        internal Channel(SymbolFactory factory, d.IChannel coChannel)
            : base(factory, coChannel)
        {
            m_CoChannel = coChannel;
        }

        /// <summary>
        /// Gets a value indicating whether the channel is a 3D channel. If this property is true, this channel can supply real 3D data.
        /// </summary>
        /// <value><c>true</c> if the channel is a 3D channel, otherwise, <c>false</c>.</value>
        public bool Is3DChannel
        {
            get
            {
                return m_CoChannel.Is3DChannel;
            }
        }

        /// <summary>
        /// Gets the evaluation type of this channel.
        /// </summary>
        /// <see cref="ChannelEvaluationType"/>
        /// <value>The evaluation type of the channel, one of the <see cref="ChannelEvaluationType"/> values.</value>
        public ChannelEvaluationType EvaluationType
        {
            get
            {
                // Read from the source channel on every access; nothing is cached.
                return MapEvaluationType(m_CoChannel.EvaluationType);
            }
        }

        /// <summary>
        /// Maps the source evaluation type onto the public enum. Any source value without its own
        /// case here is reported as ScanData rather than throwing.
        /// </summary>
        private ChannelEvaluationType MapEvaluationType(d.ChannelEvaluationType cmEvaluationType)
        {
            switch (cmEvaluationType)
            {
                case d.ChannelEvaluationType.All: return ChannelEvaluationType.All;
                case d.ChannelEvaluationType.Delta: return ChannelEvaluationType.Delta;
                case d.ChannelEvaluationType.ScanData: return ChannelEvaluationType.ScanData;

                default: return ChannelEvaluationType.ScanData;
            }
        }
    }
}
