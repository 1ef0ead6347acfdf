/*
 * Pairs a Response with a callback Uri.
 */
using System;

namespace Jalrebex.Portable.Shared.Structures
{
    public class ResponseCallback
    {
        /// <summary>
        /// Starts with an empty Response, though the setter accepts null.
        /// </summary>
        private Response _response = new Response();

        public Response Response
        {
            get { return _response; }
            set { _response = value; }
        }

        public Uri Callback { get; set; }
    }
}
