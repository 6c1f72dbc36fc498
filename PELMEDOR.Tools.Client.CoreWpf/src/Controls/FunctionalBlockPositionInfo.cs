/*
 * Stores a block's requested size and grid placement. Width and height start as NaN and both spans
 * start at 1. A block whose record is left unchanged therefore sits at row 0, column 0 and covers
 * one cell.
 */
namespace PELMEDOR.Tools.Client.CoreWpf.Controls {
    public class FunctionalBlockPositionInfo {
        public double Width { get; set; }
        public double Height { get; set; }
        public int GridRow { get; set; }
        public int GridColumn { get; set; }
        public int GridRowSpan { get; set; }
        public int GridColumnSpan { get; set; }

        /// <summary>
        /// Internal, so records come only from the block and panel constructors in this assembly.
        /// </summary>
        internal FunctionalBlockPositionInfo() {
            Width = double.NaN;
            Height = double.NaN;
            GridRow = 0;
            GridColumn = 0;
            GridRowSpan = 1;
            GridColumnSpan = 1;
        }
    }
}
