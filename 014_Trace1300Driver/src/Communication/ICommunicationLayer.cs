using Trace1300.Driver.Utils;
using System;

namespace Trace1300.Driver.Communication
{
    /// <summary>
    /// COMM port interface class.
    /// </summary>
    internal interface ICommunicationLayer
    {
        /// <summary>
        /// Gets a value indicating whether TraceDriver is currently connected to the instrument.
        /// </summary>
        /// <value><c>true</c> if TraceDriver is connected to the instrument; otherwise, <c>false</c>.</value>
        bool IsConnected { get; }

        /// <summary>
        /// Gets or sets the receive timeout for a communication packet.
        /// </summary>
        /// <value>The timeout to receive a communication packet.</value>
        TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Opens the communication line to the instrument.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes the current communication line to the instrument
        /// </summary>
        void Close();

        /// <summary>
        /// Last error code the instrument sent in an Error reply. The LAN layer resets it to None
        /// on an acknowledgement or a data reply, so read it right after a receive that returned
        /// InstError, before the next exchange clears it.
        /// </summary>
        ErrorID InstError { get; }

        /// <summary>
        /// Receives/Waits for data from the Trace 1300 gas chromatograph.
        /// </summary>
        /// <param name="cmd1">The command byte 1 which is expecting data back from the instrument.</param>
        /// <param name="cmd2">The command byte 2 which is expecting data back from the instrument.</param>
        ReceiveStatus Receive(CommandID cmd1, byte cmd2, out byte[] data);

        /// <summary>
        /// Receives/Waits for data from the Trace 1300 gas chromatograph.
        /// Checkes for a reply which is another CMD_GETSTATUS command. If this happens then we retry the receive based 
        /// on how many timeouts told in the communication config parameters have passed.
        /// </summary>
        /// <param name="cmd1">The command byte 1 which is expecting data back from the instrument.</param>
        /// <param name="cmd2">The command byte 2 which is expecting data back from the instrument.</param>
        ReceiveStatus Receive_MissingHeaderWorkaround(CommandID cmd1, byte cmd2, out byte[] data);

        /// <summary>
        /// Sends the specified command to the Trace 1300 gas chromatograph.
        /// </summary>
        /// <param name="cmd1">The command byte 1.</param>
        /// <param name="cmd2">The command byte 2.</param>
        /// <param name="data">The data to follow the command.</param>
        /// <returns>true is success otherwise false.</returns>
        /// <exception cref="ArgumentException"></exception>
        bool Send(CommandID cmd1, byte cmd2, params byte[] data);
    }
}
