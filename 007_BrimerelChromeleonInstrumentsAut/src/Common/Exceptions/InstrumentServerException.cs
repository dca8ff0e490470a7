using System;
using System.Runtime.Serialization;
using System.Text;

namespace Brimerel.Chromeleon.Instruments.Common.Exceptions
{
    /// <summary>An error in the communication with the instrument server.</summary>
    [Serializable]
    public class InstrumentServerException : Exception
    {
        public InstrumentServerException(string message)
            : base(message)
        {
        }

        public InstrumentServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InstrumentServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
        public static string AllErrorMessages(Exception exception)
        {
            var text = new StringBuilder(exception.Message);
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                text.Append("\r\n").Append(inner.Message);
            return text.ToString();
        }
    }
}
