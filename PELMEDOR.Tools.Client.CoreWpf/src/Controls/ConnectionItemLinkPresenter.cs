/*
 * Presents one data-source connection as a clickable entry with optional edit and delete buttons.
 * SetConnection fills the five dependency properties either from a settings section or, for a null
 * section, with fixed texts for a "new connection" entry. OnApplyTemplate looks up the template
 * parts RootButton, EditButton and DeleteButton and turns each button's Click into this control's
 * own bubbling routed event. A container can then tell which item was chosen and what action was
 * asked for.
 */
using System.Windows;
using System.Windows.Controls;

using PELMEDOR.Tools.Client.CoreWpf;
using PELMEDOR.Tools.Common.DataSource.Configuration;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    internal class ConnectionItemLinkPresenter : Control
    {
        /// <summary>
        /// Registered without metadata, so each string property defaults to null and each bool to
        /// false, and no change callback runs when a value is set.
        /// </summary>
        public static readonly DependencyProperty ConnectionNameProperty = DependencyProperty.Register(nameof(ConnectionName), typeof(string), typeof(ConnectionItemLinkPresenter));
        public static readonly DependencyProperty ConnectionDescriptionProperty = DependencyProperty.Register(nameof(ConnectionDescription), typeof(string), typeof(ConnectionItemLinkPresenter));
        public static readonly DependencyProperty IsDefaultConnectionProperty = DependencyProperty.Register(nameof(IsDefaultConnection), typeof(bool), typeof(ConnectionItemLinkPresenter));
        public static readonly DependencyProperty IsNewConnectionProperty = DependencyProperty.Register(nameof(IsNewConnection), typeof(bool), typeof(ConnectionItemLinkPresenter));
        public static readonly DependencyProperty ShowExtraButtonsProperty = DependencyProperty.Register(nameof(ShowExtraButtons), typeof(bool), typeof(ConnectionItemLinkPresenter));

        public string ConnectionName
        {
            get { return (string)GetValue(ConnectionNameProperty); }
            set { SetValue(ConnectionNameProperty, value); }
        }

        public string ConnectionDescription
        {
            get { return (string)GetValue(ConnectionDescriptionProperty); }
            set { SetValue(ConnectionDescriptionProperty, value); }
        }

        public bool IsDefaultConnection
        {
            get { return (bool)GetValue(IsDefaultConnectionProperty); }
            set { SetValue(IsDefaultConnectionProperty, value); }
        }

        public bool IsNewConnection
        {
            get { return (bool)GetValue(IsNewConnectionProperty); }
            set { SetValue(IsNewConnectionProperty, value); }
        }

        public bool ShowExtraButtons
        {
            get { return (bool)GetValue(ShowExtraButtonsProperty); }
            set { SetValue(ShowExtraButtonsProperty, value); }
        }

        /// <summary>
        /// Bubbles up from the presenter, so one handler on an ancestor can serve every item. The
        /// event's source is the presenter that raised it, which tells the handler which entry was
        /// clicked.
        /// </summary>
        public static readonly RoutedEvent ItemClickEvent = EventManager.RegisterRoutedEvent("ItemClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ConnectionItemLinkPresenter));
        public event RoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        public static readonly RoutedEvent EditItemClickEvent = EventManager.RegisterRoutedEvent("EditItemClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ConnectionItemLinkPresenter));
        public event RoutedEventHandler EditItemClick
        {
            add { AddHandler(EditItemClickEvent, value); }
            remove { RemoveHandler(EditItemClickEvent, value); }
        }

        public static readonly RoutedEvent DeleteItemClickEvent = EventManager.RegisterRoutedEvent("DeleteItemClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ConnectionItemLinkPresenter));
        public event RoutedEventHandler DeleteItemClick
        {
            add { AddHandler(DeleteItemClickEvent, value); }
            remove { RemoveHandler(DeleteItemClickEvent, value); }
        }

        public ConnectionItemLinkPresenter()
        {
            DefaultStyleKey = typeof(ConnectionItemLinkPresenter);
        }

        /// <summary>
        /// Values set through SetConnection are local values, which in WPF take precedence over
        /// setters in the default style, so the style cannot override them.
        /// </summary>
        public ConnectionItemLinkPresenter(ConnectionItemSettingsSection item, bool isDefault, bool showExtraButtons)
        {
            SetConnection(item, isDefault, showExtraButtons);
            DefaultStyleKey = typeof(ConnectionItemLinkPresenter);
        }

        public void SetConnection(ConnectionItemSettingsSection item, bool isDefault, bool showExtraButtons)
        {
            // A null section stands for the "New connection" entry. Here isDefault is ignored,
            // IsDefaultConnection is forced to false, and a fixed Russian caption and description
            // are used.
            if (item == null)
            {
                ConnectionName = "Новое соединение";
                IsNewConnection = true;
                IsDefaultConnection = false;
                ConnectionDescription = "Добавить новое соединение к источнику данных";
            }
            else
            {
                // Name and Description are copied as they are; isDefault is honoured only on this
                // branch.
                ConnectionName = item.Name;
                IsNewConnection = false;
                IsDefaultConnection = isDefault;
                ConnectionDescription = item.Description;
            }

            // Applied on both branches, so even the new-connection entry can be told to show the
            // extra buttons.
            ShowExtraButtons = showExtraButtons;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A missing part yields null and that button is skipped, but a part with this name
            // that is not a Button makes the cast throw.
            Button button = (Button)GetTemplateChild("RootButton");
            if (button != null)
            {
                button.Click += (object sender, RoutedEventArgs e) =>
                {
                    RaiseEvent(new RoutedEventArgs(ConnectionItemLinkPresenter.ItemClickEvent, this));
                    // Marking the button's Click handled stops it bubbling further, so ancestors
                    // receive only the presenter's ItemClick.
                    e.Handled = true;
                };
            }
            // EditButton and DeleteButton follow the same pattern, and each raises its own event
            // so handlers need not check which button was pressed.
            button = (Button)GetTemplateChild("EditButton");
            if (button != null)
            {
                button.Click += (object sender, RoutedEventArgs e) =>
                {
                    RaiseEvent(new RoutedEventArgs(ConnectionItemLinkPresenter.EditItemClickEvent, this));
                    e.Handled = true;
                };
            }
            button = (Button)GetTemplateChild("DeleteButton");
            if (button != null)
            {
                button.Click += (object sender, RoutedEventArgs e) =>
                {
                    RaiseEvent(new RoutedEventArgs(ConnectionItemLinkPresenter.DeleteItemClickEvent, this));
                    e.Handled = true;
                };
            }
        }
    }
}
