namespace RemoteService
{
    /// <summary>
    /// The reply to one request: Data is the parsed JSON value (IDictionary, IList, bool, ...), and
    /// ErrorMessage is shown to the player as it is.
    /// </summary>
    public class RemoteServiceResponseResult
    {
        public bool IsSuccess { get; set; }

        public object Data { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
