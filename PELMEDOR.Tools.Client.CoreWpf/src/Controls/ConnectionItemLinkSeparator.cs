/*
 * A bare control with no members; unlike the presenter, its constructor leaves DefaultStyleKey
 * unset.
 */
using System.Windows.Controls;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    internal class ConnectionItemLinkSeparator : Control
    {
        public ConnectionItemLinkSeparator()
        {
        }
    }
}
