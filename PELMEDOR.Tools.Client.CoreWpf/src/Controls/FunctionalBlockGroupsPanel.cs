/*
 * Builds a nested layout tree in which a groups panel is a list whose children are further groups
 * panels or item panels. Each child is created with either wrap or grid settings and appended in
 * call order. Every panel carries a FunctionalBlockPanelInfo, which the items-panel converter
 * reads to choose a wrap or grid panel template. Every panel also gets a position record. Panels
 * resolve their data template by a theme key, the same way single blocks do, so one template
 * selector can render groups, item panels and tiles alike. Each Add method returns the new child,
 * so callers can go on filling it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using PELMEDOR.Tools.Client.CoreWpf.Themes;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    /// <summary>
    /// Because the base is List, children keep insertion order and duplicates are allowed; the
    /// panel itself is an IFunctionalBlock, so it can be nested in another panel.
    /// </summary>
    public class FunctionalBlockPanelBase : List<IFunctionalBlock>, IFunctionalBlock {
        /// <summary>
        /// Set once by the subclass constructor; it chooses the data template this panel is drawn
        /// with.
        /// </summary>
        private TileFunctionalMapThemeKeys _dataTemplateKey;
        public FunctionalBlockPanelInfo Panel { get; private set; }
        public FunctionalBlockPositionInfo Position { get; private set; }

        protected FunctionalBlockPanelBase(TileFunctionalMapThemeKeys dataTemplateKey, FunctionalBlockPanelType panelType) {
            _dataTemplateKey = dataTemplateKey;
            Panel = new FunctionalBlockPanelInfo(panelType);
            Position = new FunctionalBlockPositionInfo();
        }

        /// <summary>
        /// Does the same lookup as FunctionalBlock.GetDataTemplate, but with the key stored by the
        /// subclass.
        /// </summary>
        public virtual DataTemplate GetDataTemplate(FrameworkElement element) {
            var parent = element.FindElementByTypeInParents<TileFunctionalMap>();
            return parent != null ?
                parent.GetResource<DataTemplate>(_dataTemplateKey) :
                TileFunctionalMap.GetAppResource<DataTemplate>(_dataTemplateKey);
        }
    }

    public class FunctionalBlockGroupsPanel : FunctionalBlockPanelBase {
        public FunctionalBlockGroupsPanel(FunctionalBlockPanelType panelType) : base(TileFunctionalMapThemeKeys.FunctionalBlockGroupsPanelDataTemplate, panelType) {
        }
        /// <summary>
        /// Adds a nested groups panel with wrap layout; the NaN defaults match the values
        /// FunctionalBlockPanelInfo starts with.
        /// </summary>
        public FunctionalBlockGroupsPanel AddGroupsWrapPanel(Orientation orientation, double itemWidth = double.NaN, double itemHeight = double.NaN) {
            var panel = new FunctionalBlockGroupsPanel(FunctionalBlockPanelType.WrapPanel);
            panel.Panel.Orientation = orientation;
            panel.Panel.ItemWidth = itemWidth;
            panel.Panel.ItemHeight = itemHeight;
            Add(panel);
            return panel;
        }
        /// <summary>
        /// Adds a nested groups panel with grid layout; rowCount and columnCount are stored
        /// unchecked, and rowHeight and columnWidth overwrite the GridLength.Auto values set by the
        /// info constructor.
        /// </summary>
        public FunctionalBlockGroupsPanel AddGroupsGridPanel(int rowCount, int columnCount,
            FunctionalBlockGridPanelAutoLayout autoLayout = FunctionalBlockGridPanelAutoLayout.Vertical,
            GridLength rowHeight = new GridLength(),
            GridLength columnWidth = new GridLength()) {
            var panel = new FunctionalBlockGroupsPanel(FunctionalBlockPanelType.Grid);
            panel.Panel.AutoLayout = autoLayout;
            panel.Panel.RowCount = rowCount;
            panel.Panel.ColumnCount = columnCount;
            panel.Panel.RowHeight = rowHeight;
            panel.Panel.ColumnWidth = columnWidth;
            Add(panel);
            return panel;
        }
        /// <summary>
        /// Adds a titled wrap panel of tiles; defaultHandler and defaultBackgroundColor apply to
        /// items later added without their own.
        /// </summary>
        public FunctionalBlockItemsPanel AddItemsWrapPanel(string title, Action<FunctionalBlock> defaultHandler, Color defaultBackgroundColor, Orientation orientation, double itemWidth = double.NaN, double itemHeight = double.NaN) {
            var panel = new FunctionalBlockItemsPanel(title, FunctionalBlockPanelType.WrapPanel, defaultHandler, defaultBackgroundColor);
            panel.Panel.Orientation = orientation;
            panel.Panel.ItemWidth = itemWidth;
            panel.Panel.ItemHeight = itemHeight;
            Add(panel);
            return panel;
        }
        /// <summary>
        /// Adds a titled grid panel of tiles and copies the grid settings onto its panel info
        /// before appending it.
        /// </summary>
        public FunctionalBlockItemsPanel AddItemsGridPanel(string title, Action<FunctionalBlock> defaultHandler, Color defaultBackgroundColor, int rowCount, int columnCount,
            FunctionalBlockGridPanelAutoLayout autoLayout = FunctionalBlockGridPanelAutoLayout.Vertical,
            GridLength rowHeight = new GridLength(),
            GridLength columnWidth = new GridLength()) {
            var panel = new FunctionalBlockItemsPanel(title, FunctionalBlockPanelType.Grid, defaultHandler, defaultBackgroundColor);
            panel.Panel.AutoLayout = autoLayout;
            panel.Panel.RowCount = rowCount;
            panel.Panel.ColumnCount = columnCount;
            panel.Panel.RowHeight = rowHeight;
            panel.Panel.ColumnWidth = columnWidth;
            Add(panel);
            return panel;
        }
    }
}
