using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace RemoteService
{
    /// <summary>
    /// Raised when a batch reply has arrived, before any request's callback. Setting Cancel keeps
    /// the reply from the callbacks.
    /// </summary>
    public class InvoteEndEventArgs : CancelEventArgs
    {
        public InvoteEndEventArgs(RequestPackage requestPackage, ResponsePackage responsePackage)
        {
            RequestPackage = requestPackage;
            ResponsePackage = responsePackage;
        }

        public RequestPackage RequestPackage { get; private set; }

        public ResponsePackage ResponsePackage { get; private set; }
    }

    public class RequestPackage
    {
        public List<RemoteServiceRequest> RequestList { get; set; }
    }

    public class ResponsePackage
    {
        /// <summary>
        /// A ServiceErrorCode value from the server, or -1 when no package could be read.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Side data that any reply may carry, e.g. "player"; null when absent.
        /// </summary>
        public IDictionary CommonData { get; set; }
    }
}
