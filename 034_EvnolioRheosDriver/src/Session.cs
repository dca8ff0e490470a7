/*
 * Pairs one Request with one Response for a single exchange. Both are created empty and can be
 * replaced through the setters.
 */
using System;

namespace Evnolio.Rheos.Driver {

    internal class Session {

        private Request _request = new Request();

        private Response _response = new Response();

        public Session() { }

        /// <summary>
        /// The command is appended to the new, empty request.
        /// </summary>
        public Session(String command) {
            _request.AppendCommand(command);
        }

        public Request Request {
            get { return _request; }
            set { _request = value; }
        }

        public Response Response {
            get { return _response; }
            set { _response = value; }
        }
    }
}
