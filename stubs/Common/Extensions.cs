// Stands in for the missing QuaraNo.Common library: extension methods on framework types (object, string, collections,
// DateTime/TimeSpan, Type, Uri, Assembly), in the root namespace that src/ imports globally.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaraNo.Common;

public static class ObjectExtensions
{
    /// <summary>Tolerant conversion, as ConvertValue.To.</summary>
    public static T To<T>(this object value) => ConvertValue.To<T>(value);

    public static T To<T>(this object value, IFormatProvider provider) => ConvertValue.To<T>(value, provider);

    /// <summary>Applies f to the value (fluent mapping).</summary>
    public static TOut To<TIn, TOut>(this TIn value, Func<TIn, TOut> f) => f(value);

    /// <summary>Null-safe ToString in invariant culture (enums give their name).</summary>
    public static string AsString(this object value) => ConvertValue.To<string>(value);
}

public static class StringExtensions
{
    static readonly Regex _whitespace = new(@"\s+", RegexOptions.Compiled);

    /// <summary>Trims and collapses inner whitespace to single spaces; null stays null.</summary>
    public static string Slim(this string value) => value == null ? null : _whitespace.Replace(value, " ").Trim();
    public static string NormalizeResponse(this string value) => value?.Trim();

    /// <summary>The text up to the first line break.</summary>
    public static string FirstLine(this string value)
    {
        if (value == null)
            return null;
        var i = value.IndexOfAny(['\r', '\n']);
        return i < 0 ? value : value[..i];
    }

    /// <summary>Escapes for use inside a quoted JavaScript string.</summary>
    public static string Escape(this string value) =>
        value == null ? null : System.Web.HttpUtility.JavaScriptStringEncode(value);

    /// <summary>Turns escape sequences (\n, \t, \", \uXXXX ...) into the characters; text that is not valid stays as it is.</summary>
    public static string Unescape(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        try { return Regex.Unescape(value); }
        catch (ArgumentException) { return value; }
    }

    /// <summary>Removes line breaks (header-safe).</summary>
    public static string EscapeNewline(this string value) =>
        value?.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');

    /// <summary>Encodes &amp; &lt; &gt; " ' for an XML/HTML attribute value.</summary>
    public static string EncodeXmlAttributeCharacters(this string value) =>
        value?.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");

    /// <summary>Removes one pair of surrounding double or single quotes.</summary>
    public static string StripEncapsQuotes(this string value)
    {
        if (value == null)
            return null;
        var v = value.Trim();
        return v.Length >= 2 && (v[0] == '"' || v[0] == '\'') && v[^1] == v[0] ? v[1..^1] : v;
    }

    public static string LettersDigitsOnly(this string value) =>
        value == null ? null : string.Concat(value.Where(char.IsLetterOrDigit));

    /// <summary>Every character that is no letter or digit is replaced.</summary>
    public static string LettersDigitsOnly(this string value, char replacement) =>
        value == null ? null : string.Concat(value.Select(c => char.IsLetterOrDigit(c) ? c : replacement));

    /// <summary>The distinct words of a text (split on whitespace and punctuation other than - and ').</summary>
    public static List<string> SplitInWords(this string value) =>
        value == null ? [] : Regex.Split(value, @"[^\p{L}\p{N}'\-@.]+").Select(w => w.Trim('.')).Where(w => w.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

    /// <summary>Folds accented letters to ASCII; other non-ASCII characters are dropped.</summary>
    public static string UnicodeToLatin(this string value)
    {
        if (value == null)
            return null;
        var sb = new StringBuilder(value.Length);
        foreach (var c in value.Replace("ß", "ss").Replace("æ", "ae").Replace("Æ", "AE").Replace("ø", "o").Replace("Ø", "O").Normalize(NormalizationForm.FormD))
            if (c < 128)
                sb.Append(c);
        return sb.ToString();
    }

    /// <summary>"HH:mm" (or "HH:mm:ss") to a TimeSpan; null when empty or not a time.</summary>
    public static TimeSpan? ToTimeSpan(this string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;
        return TimeSpan.TryParse(value.Trim(), CultureInfo.InvariantCulture, out var t) ? t : null;
    }

    /// <summary>True when the text has a lower-case letter, an upper-case letter, a digit and a special character.</summary>
    public static bool ContainsAllPasswordCharacters(this string value) =>
        value != null && value.Any(char.IsLower) && value.Any(char.IsUpper) && value.Any(char.IsDigit) && value.Any(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c));

    /// <summary>SHA-256 hex of the text.</summary>
    public static string SHA256Hash(this string value) => QuaraNo.Common.Encryption.Hashing.SHA256Hash(value);
}

public static class CollectionExtensions
{
    /// <summary>True when null or without items.</summary>
    public static bool IsEmpty<T>(this IEnumerable<T> list) => list == null || !list.Any();

    public static List<T> AddNotNull<T>(this List<T> list, IEnumerable<T> items) { if (items != null) list.AddRange(items.Where(i => i != null)); return list; }
    public static HashSet<T> AddNotNull<T>(this HashSet<T> set, T item) { if (item != null) set.Add(item); return set; }
    public static HashSet<T> AddNotNull<T>(this HashSet<T> set, T? item) where T : struct { if (item.HasValue) set.Add(item.Value); return set; }
    public static HashSet<T> AddNotNull<T>(this HashSet<T> set, IEnumerable<T> items) { if (items != null) foreach (var i in items) if (i != null) set.Add(i); return set; }

    public static void AddNotNullOrEmpty(this ICollection<string> list, string value) { if (!string.IsNullOrEmpty(value)) list.Add(value); }

    /// <summary>Adds every item (AddRange for any collection); null adds nothing.</summary>
    public static void Add<T>(this ICollection<T> list, IEnumerable<T> items) { if (items != null) foreach (var i in items) list.Add(i); }

    public static Dictionary<TK, TV> AddOrReplace<TK, TV>(this Dictionary<TK, TV> dict, TK key, TV value) { dict[key] = value; return dict; }

    /// <summary>Adds only when the key is absent.</summary>
    public static Dictionary<TK, TV> AddNoneExisting<TK, TV>(this Dictionary<TK, TV> dict, TK key, TV value) { dict.TryAdd(key, value); return dict; }

    /// <summary>Appends the value to an existing one with a space (CSS classes), or adds it.</summary>
    public static IDictionary<string, string> AddOrConcat(this IDictionary<string, string> dict, string key, string value)
    {
        dict[key] = dict.TryGetValue(key, out var existing) && !string.IsNullOrEmpty(existing) ? $"{existing} {value}" : value;
        return dict;
    }

    /// <summary>The value of the key, default when missing (or key/dictionary null).</summary>
    public static TV GetValue<TK, TV>(this IDictionary<TK, TV> dict, TK key) =>
        dict != null && key != null && dict.TryGetValue(key, out var v) ? v : default;

    public static KeyValuePair<TK, TV>? FirstOrNull<TK, TV>(this IEnumerable<KeyValuePair<TK, TV>> list, Func<KeyValuePair<TK, TV>, bool> predicate)
    {
        if (list != null)
            foreach (var item in list)
                if (predicate(item))
                    return item;
        return null;
    }

    /// <summary>string.Join of the non-null items; null list gives "".</summary>
    public static string JoinSet(this IEnumerable<string> list, string separator) => list == null ? "" : string.Join(separator, list.Where(s => s != null));

    public static string Combine(this IEnumerable<string> list, string separator) => list.JoinSet(separator);

    /// <summary>The items in batches of pageSize.</summary>
    public static IEnumerable<List<T>> Paged<T>(this IEnumerable<T> list, int pageSize) =>
        list == null ? [] : list.Chunk(Math.Max(pageSize, 1)).Select(c => c.ToList());
}

public static class DateTimeExtensions
{
    /// <summary>yyyyMMdd as a number.</summary>
    public static int ToDateStamp(this DateTime value) => value.Year * 10000 + value.Month * 100 + value.Day;

    /// <summary>Unix time in seconds.</summary>
    public static long ToTimestamp(this DateTime value) =>
        new DateTimeOffset(value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value).ToUnixTimeSeconds();

    public static DateTime AddWeeks(this DateTime value, int weeks) => value.AddDays(7 * weeks);

    /// <summary>Drops the fraction of a second.</summary>
    public static DateTime RoundToSecond(this DateTime value) => new(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, value.Kind);

    /// <summary>True when the time of day lies in start..end (inclusive start, exclusive end; a window past midnight wraps).</summary>
    public static bool InBetween(this DateTime value, TimeSpan start, TimeSpan end)
    {
        var t = value.TimeOfDay;
        return start <= end ? t >= start && t < end : t >= start || t < end;
    }

    /// <summary>Last write time of the assembly file (now when unknown).</summary>
    public static DateTime LastWriteTime(this Assembly assembly)
    {
        var location = assembly?.Location;
        return !string.IsNullOrEmpty(location) && File.Exists(location) ? File.GetLastWriteTime(location) : DateTime.Now;
    }

    /// <summary>"HH:mm"; null stays null.</summary>
    public static string AsTimestamp(this TimeSpan? value) => value?.ToString(@"hh\:mm", CultureInfo.InvariantCulture);

    /// <summary>Hours as a number (1h30 gives 1.5).</summary>
    public static float SetAsFloat(this TimeSpan value) => (float)value.TotalHours;

    public static TimeSpan? HoursToTimeSpan(this float value) =>
        float.IsFinite(value) ? TimeSpan.FromMinutes(Math.Round(value * 60d)) : null;
}

public static class TypeExtensions
{
    public static bool IsNullable(this System.Type type) => type != null && Nullable.GetUnderlyingType(type) != null;

    /// <summary>The type with Nullable&lt;&gt; removed.</summary>
    public static System.Type NormalizeFieldType(this System.Type type) => type == null ? null : Nullable.GetUnderlyingType(type) ?? type;

    /// <summary>True when type is iface, implements it (also open generic interfaces) or derives from it.</summary>
    public static bool HasInterface(this System.Type type, System.Type iface)
    {
        if (type == null || iface == null)
            return false;
        if (iface.IsAssignableFrom(type))
            return true;
        if (!iface.IsGenericTypeDefinition)
            return false;
        if (type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == iface))
            return true;
        for (var t = type; t != null; t = t.BaseType)
            if (t.IsGenericType && t.GetGenericTypeDefinition() == iface)
                return true;
        return false;
    }

    /// <summary>True when type derives from T (T itself excluded).</summary>
    public static bool HasBaseClass<T>(this System.Type type) => type != null && type != typeof(T) && typeof(T).IsAssignableFrom(type);

    /// <summary>Readable name with generic arguments, e.g. List&lt;String&gt;.</summary>
    public static string GetFriendlyName(this System.Type type)
    {
        if (type == null)
            return null;
        if (!type.IsGenericType)
            return type.Name;
        var name = type.Name;
        var tick = name.IndexOf('`');
        return $"{(tick < 0 ? name : name[..tick])}<{string.Join(",", type.GetGenericArguments().Select(GetFriendlyName))}>";
    }

    public static TypeCode GetNormalizedTypeCode(this System.Type type) => System.Type.GetTypeCode(type.NormalizeFieldType());
}

public static class UriExtensions
{
    static bool IsDefaultPort(string scheme, int port) =>
        port == -1 || (port == 80 && scheme.Equals("http", StringComparison.OrdinalIgnoreCase)) || (port == 443 && scheme.Equals("https", StringComparison.OrdinalIgnoreCase));

    /// <summary>Drops the port when it is the scheme's default (80 for http, 443 for https).</summary>
    public static UriBuilder FixDefaultPort(this UriBuilder builder)
    {
        if (builder != null && IsDefaultPort(builder.Scheme, builder.Port))
            builder.Port = -1;
        return builder;
    }

    public static System.Uri FixDefaultPort(this System.Uri uri) =>
        uri == null || !uri.IsAbsoluteUri ? uri : new UriBuilder(uri).FixDefaultPort().Uri;

    static string Scheme(HttpProtocols protocol) => protocol is HttpProtocols.Https or HttpProtocols.Ssl ? "https" : "http";

    /// <summary>The same address under http or https (Ssl counts as https), default port dropped.</summary>
    public static System.Uri RewriteToScheme(this System.Uri uri, HttpProtocols protocol)
    {
        if (uri == null || !uri.IsAbsoluteUri || protocol == HttpProtocols.None)
            return uri;
        var builder = new UriBuilder(uri) { Scheme = Scheme(protocol), Port = -1 };
        if (!uri.IsDefaultPort)
            builder.Port = uri.Port;
        return builder.FixDefaultPort().Uri;
    }

    /// <summary>The same address on another host (and scheme, when given); the default port of the result is dropped.</summary>
    public static System.Uri RewriteTo(this System.Uri uri, string hostname, HttpProtocols? protocol)
    {
        if (uri == null || !uri.IsAbsoluteUri)
            return uri;
        var builder = new UriBuilder(uri);
        if (!string.IsNullOrEmpty(hostname))
            builder.Host = hostname;
        if (protocol != null && protocol != HttpProtocols.None)
        {
            builder.Scheme = Scheme(protocol.Value);
            if (uri.IsDefaultPort)
                builder.Port = -1;
        }
        return builder.FixDefaultPort().Uri;
    }

    /// <summary>"a=1&amp;b=2", keys and values URL-encoded.</summary>
    public static string ToUrlQueryDataString(this IDictionary<string, string> values) =>
        values == null ? "" : string.Join("&", values.Where(v => !string.IsNullOrEmpty(v.Key)).Select(v => $"{System.Uri.EscapeDataString(v.Key)}={System.Uri.EscapeDataString(v.Value ?? "")}"));
}
