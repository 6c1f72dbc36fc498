/*
 * A grid control whose default view is the view registered as "BandedGridViewEx" rather than the
 * base grid's default view. All other behaviour comes from GridControlEx.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Layout;
using DevExpress.XtraGrid.Blending;
using DevExpress.XtraLayout;
using DevExpress.XtraGrid.Popup;
using DevExpress.XtraGrid.Frames;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.XtraPivotGrid;
using PELMEDOR.Tools.Common.Core;
using PELMEDOR.Tools.Client.CoreForms.Core.Settings;
using PELMEDOR.Tools.Common.Core.Helpers;
using DevExpress.XtraGrid.Columns.Serialization;
using DevExpress.XtraGrid.Views.Grid;
using PELMEDOR.Tools.Client.CoreForms.Grid;
using PELMEDOR.Tools.Common.Core.Logs;
using TypeConverter = PELMEDOR.Tools.Common.Core.Helpers.TypeConverter;

namespace PELMEDOR.Tools.Client.CoreForms.Controls 
{
    /// <summary>
    /// Публичный класс для использования вместо базового BandedGridControl
    /// </summary>
    public class BandedGridControlEx : GridControlEx {
        /// <summary>
        /// The view is created by its registered name, so a new control starts with a banded view.
        /// </summary>
        protected override BaseView CreateDefaultView() {
            return CreateView("BandedGridViewEx");
        }
    }
}
