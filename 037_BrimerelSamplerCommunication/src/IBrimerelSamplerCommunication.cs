using System;
using System.Collections.Generic;

using Brimerel.BrimerelUtils;


namespace Brimerel.SamplerCommunication
{
    /// <summary>
    /// This class defines the callback function of a command sent to the
    /// instrument.  It is called after the command was acknowledged or
    /// rejected and a corresponding packet received.  In case of timeout
    /// or communication error the callback is also executed.
    /// </summary>
    public delegate void BrimerelSamplerCommandCallback(ECommunicationResult result,
                                                      BrimerelSamplerCommand cmd);


    /// <summary>
    /// This callback allows to display dump informations to some user
    /// defined destiantion, i.e. File or Audit.
    /// </summary>
    public delegate void BrimerelSamplerDumpCallback(string line,
                                                   params Object[] args);


    /// <summary>
    /// This delegate must point to a callback function that disconnects
    /// from the device. This method is called by the BrimerelSamplerSerialCommunication
    /// if to many successive communication errors are detected.
    /// </summary>
    public delegate void BrimerelSamplerForceDisconnectCallback(string message);


    /// <summary>
    /// This delegate must point to a callback function that publishes the
    /// audit messages specified.
    /// </summary>
    public delegate void BrimerelSamplerSendAuditMessage(string message);


    /// <summary>
    /// This interface defines the functions than must be provided by the
    /// communication modules for the BrimerelSampler instrument.  Having
    /// the different communication protocols in a separate modules provides
    /// means to change the physical layer (i.e. RS232) without influencing
    /// the rest of the software.  An interface definition was chosen here
    /// to be more explicit about the neccessary knowledge accross layers
    /// (i.e. no event handler are necessary).
    /// </summary>
    public interface IBrimerelSamplerCommunication
    {
        // Properties

        ConfigurationParser ConfigurationParser
        {
            // The serial implementation reads the "Port" and "Bauds" parameters from this on every
            // connect and reconnect, and a port of "None" means no connection is made. Setting it
            // does not reopen a port that is already open.
            set;
        }

        /// <summary>
        /// May be null, in which case nothing is logged. The serial implementation passes composite
        /// format strings with separate arguments, calls this from the queue timer thread and from
        /// the caller's thread, and swallows any exception it throws.
        /// </summary>
        BrimerelSamplerDumpCallback DumpCallback
        {
            // In the serial implementation, the command, audit and disconnect callbacks also run
            // on the queue timer thread, one command at a time, so a slow callback delays every
            // queued command.
            set;
        }


        // Methods

        /// <summary>
        /// Establish a connection to the device (i.e. connect to serial port)
        /// </summary>
        bool Connect();

        /// <summary>
        /// Reports the current connection state of the device object
        /// </summary>
        bool IsConnected();

        /// <summary>
        /// Tear down the connection to the device
        /// </summary>
        bool Disconnect();

        /// <summary>
        /// Sends a command to the device and waits for acknowledgement or rejection.
        /// After a packet was received, the callback function given is executed.
        /// Which ever happens first, either the acknowledgement/rejection or a timeout --
        /// these conditions are checked by the application using the callback function.
        /// If a command is already waiting for acknowledgement it is queued until the
        /// outstanding command has been acknowledged/rejected.  The syncronous queuing
        /// is performed within this class to simplify the process for the applications.
        /// </summary>
        void SendCommand(BrimerelSamplerCommand command);

        /// <summary>
        /// Sends a package of commands to the device and waits for each of the commands
        /// to be acknowledged or rejected.  Each command may response different.
        /// For each command within the queue ---
        /// after a packet is received, the individual callback function is executed.
        /// Which ever happens first, either the acknowledgement/rejection or a timeout --
        /// these conditions are checked by the application using the callback function.
        /// If a command is already waiting for acknowledgement it is queued until the
        /// outstanding command has been acknowledged/rejected.
        /// </summary>
        void SendCommandQueue(Queue<BrimerelSamplerCommand> commandList);
    } // interface IBrimerelSamplerCommunication
} // namespace Brimerel.SamplerCommunication
