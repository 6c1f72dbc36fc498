/*
 * Synchronously runs an empty Loaded-priority delegate, so queued higher-priority work such as
 * rendering finishes first.
 */
using System.Windows.Threading;

namespace System.Windows
{
  public static class RENMENOTools4ClientCoreWpf_SystemWindowsExtensions
  {
    public static void Refresh(this DependencyObject obj)
    {
			obj.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(delegate { }));
		}
  }
}
