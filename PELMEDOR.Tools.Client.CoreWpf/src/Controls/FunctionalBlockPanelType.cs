namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Type of panel to arrange functional blocks.
    /// </summary>
    public enum FunctionalBlockPanelType
    {
        /// <summary>
        /// WrapPanel layout panel to arrange functional blocks.
        /// </summary>
        WrapPanel,

        /// <summary>
        /// Grid layout panel to arrange functional blocks.
        /// </summary>
        Grid
    }
}
