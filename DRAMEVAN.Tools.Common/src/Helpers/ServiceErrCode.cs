namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// Error categories of the services, as ErrorsService.FormatError tells them apart.
    /// </summary>
    public enum ServiceErrCode
    {
        Undefined,
        Internal,
        Database
    }
}
