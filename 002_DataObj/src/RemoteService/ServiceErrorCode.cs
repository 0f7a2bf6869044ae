namespace RemoteService
{
    /// <summary>
    /// Package-level error codes of a service reply.
    /// </summary>
    public enum ServiceErrorCode
    {
        OK = 0,
        NO_LOGIN = 1,
    }
}
