using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Interface for boxes.
    /// </summary>
    public interface IFunctionalBlock
    {
        /// <summary>
        /// Returns DataTemplate for registered box type.
        /// </summary>
        /// <param name="element">Element to set DataContext.</param>
        DataTemplate GetDataTemplate(FrameworkElement element);

        /// <summary>
        /// Gets position information for this functional block.
        /// </summary>
        FunctionalBlockPositionInfo Position { get; }
    }
}
