#region Usings

using Mivotor.Chromeleon.Instruments;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface to represents an instrument, a CM wrapper for the Chromeleon <see cref="IInstrument"/>
    /// </summary>
    public interface ICmInstrument
    {
        /// <summary>
        /// Occurs when a property value changes. Note: PropertyChanged is called for instrument status changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notification about the <see cref="IInstrumentLogManager.InstrumentLogChanged"/> event event.
        /// </summary>
        event EventHandler<InstrumentLogChangedEventArgs> InstrumentLogChanged;

        /// <summary>
        /// Notification about the Injection Start event.
        /// </summary>
        event EventHandler<InjectionStartedEventArgs> OnInjectionStarted;

        /// <summary>
        /// Notification about the Injection End event.
        /// </summary>
        event EventHandler<InjectionEndedEventArgs> OnInjectionEnded;

        /// <summary>
        /// Instrument's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Is the instrument connected?
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Is the instrument connecting?
        /// </summary>
        bool Connecting { get; }

        /// <summary>
        /// Is the instrument disconnected?
        /// </summary>
        bool Disconnected { get; }

        /// <summary>
        /// Did the instrument fail to connect?
        /// </summary>
        bool ConnectionFailed { get; }

        /// <summary>
        /// Method to return the instrument sequence status.
        /// </summary>
        string SequenceStatus { get;  }

        /// <summary>
        /// Method to return the name of the instrument chromeleon sequence.
        /// </summary>
        string SequenceName { get;  }

        /// <summary>
        /// The symbol table of the instrument.
        /// </summary>
        ICmSymbolTable SymbolTable { get; }

        /// <summary>
        /// The Chromeleon client application URI <see cref="IInstrument.ApplicationUri"/>.
        /// </summary>
        Uri ApplicationUri { get; }

        /// <summary>
        /// Return the current instrument status.
        /// </summary>
        CmInstrumentRunState Status { get; }

        /// <summary>
        /// Connects to instrument.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects from Chromeleon Instrument
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Gets the home directory path
        /// </summary>
        /// <remarks>The system user must be able to read this path</remarks>
        string GetHomeDirectoryPath();

        /// <summary>
        /// Enumerates all descendant devices that are found by searching this device.
        /// </summary>
        /// <returns>The descendant devices</returns>
        IEnumerable<ICmDevice> GetAllDevices();

        /// <summary>
        /// Returns all of the devices 
        /// that are direct children of the abstract root of ICM.
        /// </summary>
        /// <returns>Direct children of the abstract root of ICM.</returns>
        IEnumerable<ICmDevice> GetAllRootModules();

        /// <summary>
        /// Add a new symbol value watcher (one or more)
        /// </summary>
        /// <param name="watcher">The symbol watcher</param>
        void AddSymbolValueWatcher(ICmSymbolValueWatcher watcher);

        /// <summary>
        /// Removes symbol value watcher (one or more)
        /// </summary>
        /// <param name="watcher">The symbol watcher</param>
        void RemoveSymbolValueWatcher(ICmSymbolValueWatcher watcher);

        /// <summary>
        /// Gets the first descendant device that matches the perculiarity of the xpath expression.
        /// </summary>
        /// <param name="xpath">XPath</param>
        /// <returns>Descendant device that is matching the xpath, or null if no such device.</returns>
        ICmDevice FindDevice(string xpath);

        /// <summary>
        /// This function resolves the given xml path into a list of device names. Besides resolving "abs", "ext", "pda", "sim", it also resolves any
        /// macros defined by the devices in the path to be resolved.
        /// </summary>
        /// <param name="symbolPath">An absolute xml path for a symbol</param>
        /// <param name="macros">
        /// Key/Value pairs that are defined in a macro section of the inject.xml file. The key/value pairs can be passed into this method via this
        /// parameter.
        /// </param>
        /// <returns>
        /// Is the given xml path valid and resolvable into a list of device names, the xml path will be resolved into a string containing a list of
        /// device names. If any of the above conditions is false, a null reference value is being returned.
        /// </returns>
        string ResolveSymbolPath(string symbolPath, IDictionary<string, string> macros);

        /// <summary>
        /// Provides a configured instrument monitor for this instrument.
        /// </summary>
        /// <param name="signalName">Signal to monitor (optional).</param>
        /// <returns>The <see cref="IInstrumentMonitor"/></returns>
        IInstrumentMonitor GetInstrumentMonitor(string signalName = null);

        /// <summary>
        /// Gets all the injections for the given sequence url.
        /// </summary>
        /// <param name="sequenceUrl">The sequence url.</param>
        IList<ICmInjection> GetAllInjections(Uri sequenceUrl);

        /// <summary>
        /// Ensure instrument is running to be monitored.
        /// </summary>
        void EnsureInstrumentIsConnected();

        /// <summary>
        /// Gets all the sequences in queued state.
        /// </summary>
        IList<ICmSequence> GetQueuedSequences();

        /// <summary>
        /// Gets the default Chromeleon channel to monitor for a specified sequence.
        /// </summary>
        /// <param name="sequenceUrl">The sequence url.</param>
        string GetDefaultChannel(Uri sequenceUrl);
    }
}
