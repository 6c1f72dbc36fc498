namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Direction of autolayout in <see cref="FunctionalBlockGridPanel"/>.
    /// </summary>
    public enum FunctionalBlockGridPanelAutoLayout
    {
        /// <summary>
        /// Manual layout.
        /// </summary>
        None,
        /// <summary>
        /// Horizontal layout.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Horizontal layout with last item fill.
        /// </summary>
        HorizontalLastFill,
        /// <summary>
        /// Vertical layout.
        /// </summary>
        Vertical,
        /// <summary>
        /// Vertical layout with last item fill.
        /// </summary>
        VerticalLastFill
    }

}
