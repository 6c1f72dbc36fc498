namespace PELMEDOR.Tools.Client.CoreWpf.Windows.Settings
{
    /// <summary>
    /// Window mode.
    /// </summary>
    public enum ConnectionSettingsWindowMode
    {
        /// <summary>
        /// Window is used to select a new settings.
        /// </summary>
        Select = 1,
        /// <summary>
        /// Window is used to edit current settings.
        /// </summary>
        Edit = 2,
        /// <summary>
        /// Window is used to select a new settings and edit them.
        /// </summary>
        SelectAndEdit = 3
    }
}
