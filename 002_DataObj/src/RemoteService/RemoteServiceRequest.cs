using System.Collections.Generic;

namespace RemoteService
{
    /// <summary>
    /// One service call of a batch. It is not consumed when sent, so a relogin can send the same
    /// request again and its callback still receives the new reply.
    /// </summary>
    public class RemoteServiceRequest
    {
        public RemoteServiceRequest(string serviceName, Dictionary<string, object> param, ResultHandler callback)
        {
            ServiceName = serviceName;
            Param = param;
            Callback = callback;
        }

        public string ServiceName { get; private set; }

        /// <summary>
        /// May be null; it is sent as an empty object then.
        /// </summary>
        public Dictionary<string, object> Param { get; private set; }

        public ResultHandler Callback { get; private set; }
    }
}
