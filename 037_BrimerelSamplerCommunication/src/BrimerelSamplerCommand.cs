/*
 * Carries one command string for the instrument together with the rule for judging its reply, the
 * callback to run when it is done, and an optional attachment. The four constructors differ only
 * in whether they take a pattern and an attachment. The akn flag decides whether that single
 * pattern becomes the acknowledge pattern or the reject pattern, so at most one of the two is ever
 * set. Response and Result start as null and Acknowledged, and the serial communication class
 * overwrites them when it sends the command.
 */
using Brimerel.BrimerelUtils;

namespace Brimerel.SamplerCommunication
{
    public class BrimerelSamplerCommand
    {
        /// <param name="command">The command voor sending to the instrument</param>
        public BrimerelSamplerCommand(string command, BrimerelSamplerCommandCallback callback)
        {
            commandStr = command;
            responseStr = null;
            aknPattern = null;
            rejPattern = null;
            // Acknowledged is only a starting value here; SendCommandToDevice resets and then sets
            // it on every send.
            result = ECommunicationResult.Acknowledged;
            callbackFunction = callback;
            attachment = null;
            block = false;
        } // BrimerelSamplerCommand


        /// <param name="command">The command voor sending to the instrument</param>
        /// <param name="attach">Attachment, optional param</param>
        public BrimerelSamplerCommand(string command, BrimerelSamplerCommandCallback callback, object attach)
        {
            commandStr = command;
            responseStr = null;
            aknPattern = null;
            rejPattern = null;
            attachment = attach;
            result = ECommunicationResult.Acknowledged;
            callbackFunction = callback;
            block = false;
        } // BrimerelSamplerCommand


        /// <param name="command">The command voor sending to the instrument</param>
        public BrimerelSamplerCommand(string command, bool akn, string pattern, BrimerelSamplerCommandCallback callback)
        {
            commandStr = command;
            responseStr = null;
            attachment = null;

            // For example, akn false with pattern P makes P the reject pattern: a reply equal to P
            // is Rejected and any other well-formed reply is Acknowledged. With akn true the
            // reverse holds, and only a reply equal to P is Acknowledged. Both comparisons ignore
            // case and use the reply after its leading '#' is removed.
            if (akn)
            {
                aknPattern = pattern;
                rejPattern = null;
            } // if
            else
            {
                aknPattern = null;
                rejPattern = pattern;
            } // else

            result = ECommunicationResult.Acknowledged;
            callbackFunction = callback;
            block = false;
        } // BrimerelSamplerCommand


        /// <param name="command">The command voor sending to the instrument</param>
        /// <param name="attach">Attachment, optional param</param>
        public BrimerelSamplerCommand(string command, bool akn, string pattern, BrimerelSamplerCommandCallback callback, object attach)
        {
            commandStr = command;
            responseStr = null;
            attachment = attach;

            if (akn)
            {
                aknPattern = pattern;
                rejPattern = null;
            } // if
            else
            {
                aknPattern = null;
                rejPattern = pattern;
            } // else

            result = ECommunicationResult.Acknowledged;
            callbackFunction = callback;
            block = false;
        } // BrimerelSamplerCommand


        /// <summary> The command voor sending to the instrument </summary>
        public string Command
        {
            get { return commandStr; }
        } // Command

        /// <summary>
        /// Set by the sender to the received line: first with its leading NUL characters removed,
        /// then also without its leading '#' when the reply is well-formed, or to "" when not
        /// connected.
        /// </summary>
        public string Response
        {
            get { return responseStr; }
            set { responseStr = value; }
        } // Response

        public string AknowledgePattern
        {
            get { return aknPattern; }
        } // AknowledgePattern

        public string RejectPattern
        {
            get { return rejPattern; }
        } // RejectPattern

        public ECommunicationResult Result
        {
            get { return result; }
            set { result = value; }
        } // Result

        public BrimerelSamplerCommandCallback CallbackFunction
        {
            get { return callbackFunction; }
        } // CallbackFunction

        /// <summary>
        /// The communication code never reads this; it reaches the caller again through the cmd
        /// argument of the callback.
        /// </summary>
        public System.Object Attachment
        {
            get { return attachment; }
        } // Attachment

        /// <summary>
        /// The queue processor flips its in-block state on each command that has this set, so these
        /// markers are expected in opening and closing pairs.
        /// </summary>
        public bool IsStartOrEndOfBlock
        {
            get { return block; }
            set { block = value; }
        } // IsStartOrEndOfBlock

        private string commandStr;
        private string responseStr;
        private string aknPattern;
        private string rejPattern;
        private ECommunicationResult result;
        private BrimerelSamplerCommandCallback callbackFunction;
        private System.Object attachment;
        private bool block;
    } // class BrimerelSamplerCommand
} // namespace Brimerel.SamplerCommunication
