// Namespaces the callers import without using anything from them. A namespace is seen by other
// assemblies only through a type declared in it, hence one internal placeholder in each.
namespace DRAMEVAN.Tools.Client.Config { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Controls.Misc { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Data { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Forms { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Helpers.AppHelpers.Print { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Helpers.EditorUtils.Documents { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.Messages { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.WinForms { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Client.XtraEditors.SearchControls { internal static class NamespacePlaceholder { } }
