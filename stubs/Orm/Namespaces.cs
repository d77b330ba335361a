// Stands in for the missing QuaraNo.Orm library: namespaces that src/ imports but from which it uses no type.
namespace QuaraNo.Orm.Linq { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Dao { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Filter { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.LiteDb.Extensions { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Configuration.EntityProvider { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Interfaces { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Interfaces.Indexers { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Events { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Orm.Definitions { internal static class NamespacePlaceholder { } }
