// Stand-in for DevExpress.Utils helpers (DevExpress WinForms), written from the callers.
using System;

namespace DevExpress.Utils.Menu
{
    /// <summary>A menu of a DevExpress control (a WinForms context menu strip).</summary>
    public class DXPopupMenu : System.Windows.Forms.ContextMenuStrip
    {
        public string Caption { get; set; }
    }
}
