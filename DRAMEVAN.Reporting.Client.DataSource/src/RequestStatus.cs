namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// The server's status of a request (the requestStatus attribute of its update).
    /// </summary>
    public enum RequestStatus
    {
        ACTI,
        CNCL
    }
}
