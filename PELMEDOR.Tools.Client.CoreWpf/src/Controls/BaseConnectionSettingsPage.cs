/*
 * A base WPF page for connection settings exposes two dependency properties that hold the page
 * body and footer elements. It also keeps the connection section, the current and previous item
 * sections and a window mode. Init must be called first: it stores a required callback and those
 * values, then calls DoInit so subclasses can set themselves up. Subclasses raise commands through
 * OnCommandAction, which passes each command, along with the page itself, to that callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PELMEDOR.Tools.Client.CoreWpf.Windows.Settings;
using PELMEDOR.Tools.Common.DataSource.Configuration;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    public class BaseConnectionSettingsPage : UserControl
    {
        /// <summary>
        /// The default is null, so the page has no body until one is assigned.
        /// </summary>
        public static readonly DependencyProperty PageContentProperty =
            DependencyProperty.Register("PageContent",
                typeof(FrameworkElement),
                typeof(BaseConnectionSettingsPage),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty FooterContentProperty =
            DependencyProperty.Register("FooterContent",
                typeof(FrameworkElement),
                typeof(BaseConnectionSettingsPage),
                new UIPropertyMetadata(null));

        public FrameworkElement PageContent
        { 
            get { return (FrameworkElement)GetValue(PageContentProperty); } 
            set { SetValue(PageContentProperty, value); }
        }

        public FrameworkElement FooterContent
        {
            get { return (FrameworkElement)GetValue(FooterContentProperty); }
            set { SetValue(FooterContentProperty, value); }
        }

        public ConnectionSettingsSection Connection { get; protected set; }

        public ConnectionItemSettingsSection PrevItem { get; protected set; }

        public ConnectionItemSettingsSection CurrentItem { get; protected set; }

        protected ConnectionSettingsWindowMode Mode { get; private set; }

        /// <summary>
        /// Set only by Init and null before it.
        /// </summary>
        private Action<BaseConnectionSettingsPage, ConnectionSettingsPageCommand> _commandAction;

		public void Init(
			ConnectionSettingsWindowMode mode,
			ConnectionSettingsSection connection, 
			ConnectionItemSettingsSection currentItem,
			ConnectionItemSettingsSection prevItem, 
			Action<BaseConnectionSettingsPage, ConnectionSettingsPageCommand> commandAction)
		{
			// Only the callback is checked; the mode and sections may be null.
			if (commandAction == null)
				throw new ArgumentNullException("commandAction");

			_commandAction = commandAction;

			Mode = mode;
			Connection = connection;
			PrevItem = prevItem;
			CurrentItem = currentItem;

			// Runs last so overrides see every property already assigned.
			DoInit();
		}

		protected virtual void DoInit()
		{
		}

        protected void OnCommandAction(ConnectionSettingsPageCommand command)
        {
            // A command raised before Init finds no callback and is dropped.
            if (_commandAction != null)
            {
                _commandAction(this, command);
            }
        }
    }
}
