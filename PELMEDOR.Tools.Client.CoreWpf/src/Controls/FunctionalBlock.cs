/*
 * Describes one tile entry: it holds the tile's display text, icon and colour, wraps a caller's
 * handler in a command, and finds the data template used to draw the tile. The handler always
 * receives the block itself as its argument. A colour left at the default Color value is replaced
 * by the shared green default. The template is looked up first in the nearest enclosing
 * TileFunctionalMap and then in application resources.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Client.CoreWpf.Themes;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlock : IFunctionalBlock {
        public string Key { get; private set; }
        public string Title { get; private set; }
        public string ShortDescription { get; private set; }
        public ImageSource Icon { get; private set; }
        public Color BackgroundColor { get; private set; }
        public ICommand Command { get; private set; }
        public FunctionalBlockPositionInfo Position { get; private set; }
        /// <summary>
        /// A public static field that is read when each block is constructed, so changing it
        /// affects only blocks created afterwards.
        /// </summary>
        public static Color DefaultBackgroundColor = Color.FromRgb(108, 189, 69);

        /// <summary>
        /// Resolves the relative path through WpfUtils.GetImageSource and then delegates to the
        /// ImageSource constructor below.
        /// </summary>
        public FunctionalBlock(string key, string title, string shortDescription, Action<FunctionalBlock> handler, string imageSourceRelativePath = null, Color backgroundColor = new Color())
            : this(key, title, shortDescription, handler, WpfUtils.GetImageSource(imageSourceRelativePath), backgroundColor) {
        }
        public FunctionalBlock(string key, string title, string shortDescription, Action<FunctionalBlock> handler, ImageSource imageSource = null, Color backgroundColor = new Color()) {
            Key = key;
            Title = title;
            ShortDescription = shortDescription;
            Icon = imageSource;
            // The default Color value stands for "not specified", so passing it explicitly also
            // gives DefaultBackgroundColor.
            BackgroundColor = backgroundColor != new Color() ? backgroundColor : DefaultBackgroundColor;
            Position = new FunctionalBlockPositionInfo();
            // The lambda ignores the command parameter and passes this block to the handler;
            // handler != null is given to the command as its second argument.
            Command = new RenmenoSimpleActionCommand(owner => handler(this), handler != null);
        }

        /// <summary>
        /// Virtual, so subclasses can pick another template; falls back to application resources
        /// when the element has no TileFunctionalMap ancestor.
        /// </summary>
        public virtual DataTemplate GetDataTemplate(FrameworkElement element) {
            var parent = element.FindElementByTypeInParents<TileFunctionalMap>();
            return parent != null ?
                parent.GetResource<DataTemplate>(TileFunctionalMapThemeKeys.FunctionalBlockItemDataTemplate) :
                TileFunctionalMap.GetAppResource<DataTemplate>(TileFunctionalMapThemeKeys.FunctionalBlockItemDataTemplate);
        }
    }
}
