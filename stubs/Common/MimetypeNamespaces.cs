// Stands in for the missing QuaraNo.Common library: the two spellings of the Mimetype namespace src/ imports (kept in one file,
// they differ only in case).
namespace QuaraNo.Common.Mimetype { internal static class NamespacePlaceholder { } }
namespace QuaraNo.Common.MimeType { internal static class NamespacePlaceholder { } }
