/*
 * Blocks the caller by pumping its dispatcher until an invisible one-pixel window closes,
 * imitating a modal dialog. The public fields hold state for other code to set or read while the
 * loop runs. An exception stored in UnexpectedException is rethrown once the loop ends.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PELMEDOR.Tools.Client.CoreWpf.Windows.Login
{
    public sealed class ComprehensiveLoginHelperWindow : Window
    {
        public readonly Action<ComprehensiveLoginWindow> AppInitAction;
        public readonly Action<ComprehensiveLoginWindow> AppUIInitAction;
        public ComprehensiveLoginWindow LoginWindow;
        public Exception UnexpectedException;
        private bool _isClosed;

        public ComprehensiveLoginHelperWindow(
            Action<ComprehensiveLoginWindow> appInitAction, Action<ComprehensiveLoginWindow> appUIInitAction)
        {
            AppInitAction = appInitAction;
            AppUIInitAction = appUIInitAction;

            // Zero opacity with transparency, no chrome, hidden, minimized and not activated keeps
            // the window from drawing or taking focus.
            AllowsTransparency = true;
            Opacity = 0;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = Top = 0;
            Width = Height = 1;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowActivated = false;
            WindowState = WindowState.Minimized;
            ShowInTaskbar = false;
            Visibility = Visibility.Hidden;
        }

        public void ShowSimulatedModal()
        {
            Show();
            while (!_isClosed)
            {
                // Without this exit the loop would keep waiting after the dispatcher shuts down.
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // An empty delegate at Background priority lets queued work of higher priority run
                // first, and the sleep stops the loop from spinning.
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
                Thread.Sleep(10);
            }

            if (UnexpectedException != null)
            {
                throw UnexpectedException;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Ends the ShowSimulatedModal loop on its next pass.
            _isClosed = true;
        }
    }
}
