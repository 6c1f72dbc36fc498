/*
 * Holds a titled group of tiles. Each AddItem call creates a FunctionalBlock, fills in the panel's
 * default handler and colour where the caller gave none, sets the requested size on the block's
 * position record and appends the block. The colour falls back in two steps: the item's colour,
 * then the panel default, then FunctionalBlock.DefaultBackgroundColor when both are the default
 * Color value.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlockItemsPanel : FunctionalBlockPanelBase {
        /// <summary>
        /// May be null, in which case items added without a handler also get a null handler.
        /// </summary>
        private readonly Action<FunctionalBlock> _defaultHandler;
        private readonly Color _defaultBackgroundColor;
        public string Title { get; private set; }
        public FunctionalBlockItemsPanel(string title, FunctionalBlockPanelType panelType, Action<FunctionalBlock> defaultHandler, Color defaultBackgroundColor = new Color())
            : base(Themes.TileFunctionalMapThemeKeys.FunctionalBlockItemsPanelDataTemplate, panelType) {
            Title = title;
            _defaultBackgroundColor = defaultBackgroundColor;
            _defaultHandler = defaultHandler;
        }

        /// <summary>
        /// Resolves the relative image path through WpfUtils.GetImageSource and then delegates to
        /// the ImageSource overload.
        /// </summary>
        public FunctionalBlock AddItem(string key, string title, string shortDescription, string imageSourceRelativePath = null, Action<FunctionalBlock> handler = null, Color backgroundColor = new Color(), double width = double.NaN, double height = double.NaN)
        {
            return AddItem(key, title, shortDescription, PELMEDOR.Tools.Client.CoreWpf.Helpers.WpfUtils.GetImageSource(imageSourceRelativePath), handler, backgroundColor, width, height);
        }

        public FunctionalBlock AddItem(string key, string title, string shortDescription, ImageSource imageSource = null, Action<FunctionalBlock> handler = null, Color backgroundColor = new Color(), double width = double.NaN, double height = double.NaN)
        {
            // For example, AddItem("a", "A", "d") on a panel built without a colour passes the
            // default Color, so the block ends up with DefaultBackgroundColor and with
            // _defaultHandler as its handler.
            var item = new FunctionalBlock(key, title, shortDescription, handler ?? _defaultHandler, imageSource, backgroundColor != new Color() ? backgroundColor : _defaultBackgroundColor);
            // NaN, the parameter default, is the same value a new position record already has.
            item.Position.Width = width;
            item.Position.Height = height;
            Add(item);
            return item;
        }
    }
}
