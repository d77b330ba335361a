// Stands in for the missing QuaraNo.Common library: namespaces that src/ imports but from which it uses no type.
namespace QuaraNo.Common.Uri { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Convert { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Exceptions { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Reflection { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Language { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Html { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Context { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Extensions.Type { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Extensions.Lists { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.Extensions.Attribute { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.IO.Zip { internal static class NamespacePlaceholder { } }
