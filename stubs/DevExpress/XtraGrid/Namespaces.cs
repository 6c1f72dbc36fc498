// Stand-in for DevExpress.XtraGrid namespaces the callers import without using a member of them
// (DevExpress WinForms); each holds one internal marker so the namespace exists.
namespace DevExpress.XtraGrid.Repository { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Popup { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Layout { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Frames { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Blending { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Columns.Serialization { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Base.ViewInfo { internal static class NamespaceMarker { } }
