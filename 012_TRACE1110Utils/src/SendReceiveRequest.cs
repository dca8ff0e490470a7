/*
 * Holds a request type, result flag, error id, configuration and name lists as serializable data
 * sent back and forth.
 */
using System;
using System.Collections.Generic;

namespace TRACE1110Utils
{
    [Serializable]
    public class SendReceiveRequest
    {
        public SendReceiveRequestType RequestType { get; set; }
        public bool Success { get; set; }
        public string ErrorId { get; set; }

        public string ErrorMessage
        {
            get
            {
                // Null or empty ErrorId gives an empty message; otherwise the id is looked up in
                // SendReceiveErrors resources.
                return string.IsNullOrEmpty(ErrorId) ? string.Empty : SendReceiveErrors.ResourceManager.GetString(ErrorId);
            }
        }

        public TRACE1110Config Config { get; set; }
        public List<string> DemoFileNames { get; set; }
        public List<string> ComPorts { get; set; }
    }
}
