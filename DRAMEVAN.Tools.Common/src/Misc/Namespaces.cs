// Namespaces the callers import without using anything from them. A namespace is seen by other
// assemblies only through a type declared in it, hence one internal placeholder in each.
namespace DRAMEVAN.Tools.CryptoMng { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Data.Client { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Client { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Config.Client { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Constants { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.DataManipulation.UserSettings { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Entities { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.EventsArgs { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Forms { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Helpers.DateAndTime { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Helpers.Exceptions { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Helpers.IO { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Helpers.User { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Resources { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.Web { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.XmlSerialization { internal static class NamespacePlaceholder { } }
namespace DRAMEVAN.Tools.Common.XPO { internal static class NamespacePlaceholder { } }
