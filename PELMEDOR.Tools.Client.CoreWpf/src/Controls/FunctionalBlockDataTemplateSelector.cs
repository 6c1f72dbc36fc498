/*
 * Asks an IFunctionalBlock item for its own template, passing the container only when it is a
 * FrameworkElement; returns null for any other item.
 */
using System.Windows;
using System.Windows.Controls;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlockDataTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            return item != null && item is IFunctionalBlock ? ((IFunctionalBlock)item).GetDataTemplate(container as FrameworkElement) : null;
        }
    }
}
