/*
 * Templated control showing a text and an image set through dependency properties, with a bubbling
 * Click routed event. Its look comes from the default style keyed to this type, and clicks on the
 * template's RootButton are raised again as the control's own Click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	public class VerticalHyperlinkButton : Control
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(VerticalHyperlinkButton));

		public string Text
		{
			get { return this.GetValue(TextProperty) as string; }
			set { this.SetValue(TextProperty, value); }
		}

		public static readonly DependencyProperty ImageSourceProperty =
			DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(VerticalHyperlinkButton));

		public ImageSource ImageSource
		{
			get { return this.GetValue(ImageSourceProperty) as ImageSource; }
			set { this.SetValue(ImageSourceProperty, value); }
		}

		public static readonly RoutedEvent ClickEvent =
			EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
				typeof(RoutedEventHandler), typeof(VerticalHyperlinkButton));

		public event RoutedEventHandler Click
		{
			add { this.AddHandler(ClickEvent, value); }
			remove { this.RemoveHandler(ClickEvent, value); }
		}

		public VerticalHyperlinkButton()
		{
			this.DefaultStyleKey = typeof(VerticalHyperlinkButton);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// With no Button named RootButton in the template, Click is never raised; each newly
			// applied template gets its own button wired.
			var btn = this.GetTemplateChild("RootButton") as Button;
			if (btn != null) {
				btn.Click += (sender, e) => {
					this.RaiseEvent(new RoutedEventArgs(ClickEvent, this));
					// Marking the inner click handled stops it from bubbling on, so ancestors see
					// only this control's Click.
					e.Handled = true;
				};
			}
		}
	}
}
