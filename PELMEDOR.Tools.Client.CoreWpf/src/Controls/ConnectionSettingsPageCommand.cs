/*
 * Four page commands; with no explicit values they number 0 to 3 in declaration order.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    public enum ConnectionSettingsPageCommand
    {
        GoNext,
        GoPrevious,
        Cancel,
        Ok,
    }
}
