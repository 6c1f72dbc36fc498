// Stand-in for DevExpress namespaces the callers import without using a member of them
// (DevExpress WinForms); each holds one internal marker so the namespace exists.
namespace DevExpress.XtraTab { internal static class NamespaceMarker { } }
namespace DevExpress.XtraTabbedMdi { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPivotGrid { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPivotGrid.Data { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.DXErrorProvider { internal static class NamespaceMarker { } }
namespace DevExpress.Office.Utils { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Menu { internal static class NamespaceMarker { } }
