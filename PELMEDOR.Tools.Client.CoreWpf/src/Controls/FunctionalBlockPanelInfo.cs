/*
 * Holds the layout settings of one panel. Alignment applies to both layouts. Orientation and item
 * sizes are grouped for wrap layout, and auto-layout, row and column counts and sizes are grouped
 * for grid layout. PanelType is fixed at construction and decides which panel template key is
 * reported.
 */
using System.Windows;
using System.Windows.Controls;
using PELMEDOR.Tools.Client.CoreWpf.Themes;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlockPanelInfo {
        /// <summary>
        /// Has a private setter, so the layout type cannot change after construction.
        /// </summary>
        public FunctionalBlockPanelType PanelType { get; private set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        //[WrapPanel]
        public Orientation Orientation { get; set; }
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        //[Grid]
        public FunctionalBlockGridPanelAutoLayout AutoLayout { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public GridLength RowHeight { get; set; }
        public GridLength ColumnWidth { get; set; }
        /// <summary>
        /// Any PanelType other than WrapPanel, Grid included, maps to the grid panel template key.
        /// </summary>
        public TileFunctionalMapThemeKeys PanelTemplateThemeKey { get { 
            switch(PanelType) {
                case FunctionalBlockPanelType.WrapPanel:
                    return TileFunctionalMapThemeKeys.FunctionalBlockWrapPanelTemplate;
                default:
                    return TileFunctionalMapThemeKeys.FunctionalBlockGridPanelTemplate;
            }
        } }

        /// <summary>
        /// Internal, so only this assembly creates instances; defaults for both layout groups are
        /// set whatever the type.
        /// </summary>
        internal FunctionalBlockPanelInfo(FunctionalBlockPanelType panelType) {
            PanelType = panelType;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            //WrapPanel
            Orientation = Orientation.Vertical;
            ItemWidth = double.NaN;
            ItemHeight = double.NaN;
            //Grid
            AutoLayout = FunctionalBlockGridPanelAutoLayout.Vertical;
            RowCount = 0;
            ColumnCount = 0;
            RowHeight = GridLength.Auto;
            ColumnWidth = GridLength.Auto;
        }

        /// <summary>
        /// Sets both alignments in one call, so the caller can configure the panel after taking it
        /// from an Add method.
        /// </summary>
        public void Align(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment) {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
        }
    }
}
