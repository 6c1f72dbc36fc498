namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
    /// <summary>
    /// Describes a handler for async task result.
    /// </summary>
    /// <param name="result"><see cref="TaskDataWpf"/> for validating.</param>
    public delegate void AsyncTaskHandler(TaskDataWpf result);
}
