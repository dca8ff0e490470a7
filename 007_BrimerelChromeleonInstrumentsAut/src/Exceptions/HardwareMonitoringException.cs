/*
 * Exception type for hardware monitoring, plus static helpers that turn any exception and its
 * InnerException chain into text. AllErrorMessages joins the messages from outer to inner, and the
 * one-line and detailed variants build on it, taking their separator and format from Resources.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Properties;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.Exceptions
{
    [Serializable()]
    public class HardwareMonitoringException : Exception
    {
        public HardwareMonitoringException()
        {
        }

        public HardwareMonitoringException( string message )
            : base( message )
        {
        }

        public HardwareMonitoringException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        protected HardwareMonitoringException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        /// <summary>
        /// Instance shortcut for AllErrorMessages with a CRLF separator.
        /// </summary>
        public string AllMessages
        {
            get
            {
                return AllErrorMessages( this );
            }
        }

        /// <summary>
        /// Instance shortcut for MessageWithDetails.
        /// </summary>
        public string MessageAndDetails
        {
            get
            {
                return MessageWithDetails( this );
            }
        }

        public static string AllErrorMessages( Exception exception )
        {
            return AllErrorMessages( exception, "\r\n" );
        }

        /// <summary>
        /// The resource separator is used both between chained messages and in place of line breaks
        /// inside them. CRLF is replaced before LF so each CRLF becomes one separator rather than a
        /// separator plus a stray CR. With separator " | ", outer "A" and inner "B" CRLF "C" give
        /// "A | B | C".
        /// </summary>
        public static string AllErrorMessagesInOneLine( Exception exception )
        {
            string separator = Resources.ErrorMessageSingleLineSeparator;
            return AllErrorMessages( exception, separator ).Replace( "\r\n", separator ).Replace( "\n", separator );
        }

        public static string AllErrorMessages( Exception exception, string separator )
        {
            if( exception == null )
            {
                throw new ArgumentNullException( "exception" );
            }
            // A null separator joins the messages directly instead of failing.
            if( separator == null )
            {
                separator = string.Empty;
            }
            StringBuilder exceptionMessageBuilder = new StringBuilder( exception.Message );
            Exception innerException = exception.InnerException;
            // Walks to the innermost exception, so a chain of n exceptions yields n messages.
            while( innerException != null )
            {
                exceptionMessageBuilder.Append( separator + innerException.Message );
                innerException = innerException.InnerException;
            }

            return exceptionMessageBuilder.ToString();
        }

        public static string MessageWithDetails( Exception exception )
        {
            if( exception == null )
            {
                throw new ArgumentNullException( "exception" );
            }
            string exceptionMessage;
            // Without an inner exception the result is just Message. Otherwise the format receives
            // the outer message and the chain starting at the inner exception, so the outer
            // message appears only once.
            if( exception.InnerException == null )
            {
                exceptionMessage = exception.Message;
            }
            else
            {
                string innerException = AllErrorMessages( exception.InnerException );

                exceptionMessage = string.Format( CultureInfo.CurrentCulture, Resources.ErrorWithDetailFormat, exception.Message, innerException );
            }
            return exceptionMessage;
        }
    }
}
