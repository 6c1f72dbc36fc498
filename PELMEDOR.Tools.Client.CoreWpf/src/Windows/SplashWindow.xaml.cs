/*
 * Shows a splash window with a status line, the entry assembly's title and version, and an
 * optional image and icon; OnInitialized fills in the title and version once, and callers set the
 * image, colour and status afterwards.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreWpf.Windows
{
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        public void SetVersionLabelForeColor(Color foreColor)
        {
            // Transparent acts as "no colour chosen", so the default foreground from the XAML
            // stays.
            if (foreColor != Colors.Transparent)
                versionText.Foreground = new SolidColorBrush(foreColor);
        }

        public virtual void SetImage(ImageSource splash, ImageSource appIcon)
        {
            if (splash != null)
            {
                splashImage.Source = splash;
                // Sizes the control to the image's own width and height.
                splashImage.Width = splash.Width;
                splashImage.Height = splash.Height;
            }
            Icon = appIcon;
        }

        public void SetStatus(string text)
        {
            statusText.Text = text;
            statusText.Refresh();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Reads the entry assembly, so the title and version come from the launching
            // executable rather than this library.
            var info = new RenmenoAssemblyInfo(Assembly.GetEntryAssembly());
            Title = info.Title;
            versionText.Text = string.Format("Версия {0}", info.Version);
        }
    }
}
