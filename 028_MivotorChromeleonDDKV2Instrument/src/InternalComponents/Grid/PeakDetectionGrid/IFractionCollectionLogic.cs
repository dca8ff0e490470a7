namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
	using System;
	using System.Collections.Generic;
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

    /// <summary>
    /// Interface for fraction collection.
    /// </summary> 
    public interface IFractionCollectionLogic
    {
        /// <summary>
        /// Get detection channel symbols 
        /// </summary>
        /// <returns>List of symbols.</returns>
        IList<ISymbol> GetDetectionChannelSymbols();

        /// <summary>
        /// Get channel name.
        /// </summary>
        /// <param name="detectionChannelSymbol">Symbol detection channel.</param>
        /// <returns>Channel name.</returns>
        string ChannelName(ISymbol detectionChannelSymbol);

        /// <summary>
        /// Get list of channel.
        /// </summary>
        /// <returns>List of channel.</returns>
        IList<String> GetAvailableChannels();

        /// <summary>
        /// Evaluate offset mode.
        /// </summary>
        /// <returns>An Offset mode.</returns>
        OffsetMode EvaluateOffsetMode();

        /// <summary>
        /// Get offset time.
        /// </summary> 
        /// <param name="detectionChannelSymbol">detection channel symbol.</param>
        /// <returns>An offset time.</returns>
        double? CalculateOffsetTime(ISymbol detectionChannelSymbol);

        /// <summary>
        /// Get offset volume.
        /// </summary>
        /// <param name="detectionChannelSymbol">detection channel symbol.</param>
        /// <returns>An offset time.</returns>
        double? CalculateOffsetVolume(ISymbol detectionChannelSymbol);
    }
}
