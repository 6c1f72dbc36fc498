/*
 * A WPF control with no logic of its own; its look comes entirely from a default style keyed to
 * its type.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class CircularLoadingIndicator : Control
    {
        static CircularLoadingIndicator() 
        {
            // Makes WPF look up the theme style keyed to this type instead of the base Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularLoadingIndicator), new FrameworkPropertyMetadata(typeof(CircularLoadingIndicator)));
        }
    }
}
