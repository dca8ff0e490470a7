using Trace1300.Driver.Utils;

using System.IO;
using GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// The IParam interface is the base interface for the method parameter classes.
    /// </summary>
    public interface IParam
    {
        GroupID GroupID { get; }
        ParamID ParamID { get; }

        /// <summary>
        /// Length of the parameter
        /// </summary>
        byte Length { get; }
        byte MaxLength { get; }

        Location Location { get; }

        bool HasValue { get; }

        /// <summary>The value (of the parameter's own type) as an object; set converts to that type.</summary>
        object Value { get; set; }

        /// <summary>
        /// Method used to read the response from the GC instrument and set the member variables of the parameter.
        /// Parameter response is not validated; all values in the response message are accepted. (Validation occurs when the data is read from the message).
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="length"></param>
        bool Read(Stream stream, int length, Driver driver);

        /// <summary>
        /// Method used to write a GC command associated with the parameter to the stream at the correct location.
        /// </summary>
        /// <param name="stream">Stream which the parameter is added to.</param>
        void Write(Stream stream);

        void Clear();
    }
}
