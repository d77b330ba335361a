// Stands in for the missing QuaraNo.Common library: root types (HTTP enums, value conversion, enum attributes, type scanning).
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;

namespace QuaraNo.Common;

public enum HttpStatusCodes
{
    Continue = 100, SwitchingProtocols = 101,
    OK = 200, Created = 201, Accepted = 202, NoContent = 204, PartialContent = 206,
    MovedPermanently = 301, Found = 302, SeeOther = 303, NotModified = 304, TemporaryRedirect = 307, PermanentRedirect = 308,
    BadRequest = 400, HTTP_RESPONSE_BADREQUEST = 400, Unauthorized = 401, Client_ErrorUnauthorized = 401, PaymentRequired = 402,
    Forbidden = 403, NotFound = 404, MethodNotAllowed = 405, NotAcceptable = 406, RequestTimeout = 408, Conflict = 409, Gone = 410,
    PreconditionFailed = 412, PayloadTooLarge = 413, UnsupportedMediaType = 415, UnprocessableEntity = 422, Locked = 423,
    TooManyRequests = 429, SessionExpired = 440,
    InternalServerError = 500, Error = 500, NotImplemented = 501, BadGateway = 502, ServiceUnavailable = 503, GatewayTimeout = 504,
}

public enum HttpProtocols { None, Http, Https, Ssl }

public enum HttpMethod { Get, Post, Put, Delete, Head, Options, Patch }

/// <summary>Marks the enum member used when a text cannot be parsed into a non-nullable enum.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumDefaultValueAttribute : Attribute { }

/// <summary>Extra names under which ConvertValue accepts an enum member.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumAlternativeNamesAttribute : Attribute
{
    public string[] Names { get; }
    public EnumAlternativeNamesAttribute(params string[] names) { Names = names ?? []; }
}

/// <summary>Fills a property of a SettingsHelperBase from configuration key AppSetting, else DefaultValue.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class ConfigurationSettingAttribute : Attribute
{
    public string AppSetting { get; set; }
    public object DefaultValue { get; set; }
}

/// <summary>Tolerant conversion: bad, empty or null input gives default(T) (an enum's [EnumDefaultValue] member).</summary>
public static class ConvertValue
{
    public static T To<T>(object value) => To<T>(value, CultureInfo.InvariantCulture);

    public static T To<T>(object value, IFormatProvider provider)
    {
        var result = ConvertTo(typeof(T), value, provider);
        return result is T t ? t : default;
    }

    public static object ConvertTo(System.Type type, object value) => ConvertTo(type, value, CultureInfo.InvariantCulture);

    public static object ConvertTo(System.Type type, object value, IFormatProvider provider)
    {
        var underlying = Nullable.GetUnderlyingType(type);
        var nullable = underlying != null || !type.IsValueType;
        var target = underlying ?? type;
        object fallback = nullable ? null : target.IsEnum ? EnumDefault(target) : Activator.CreateInstance(target);
        if (value == null || value is DBNull)
            return fallback;
        if (target.IsInstanceOfType(value))
            return value;
        try
        {
            if (target == typeof(string))
                return value is IFormattable f ? f.ToString(null, provider) : value.ToString();
            if (target.IsEnum)
                return ParseEnum(target, value) ?? fallback;
            var text = value as string;
            if (text != null)
            {
                text = text.Trim();
                if (text.Length == 0)
                    return fallback;
                if (target == typeof(bool))
                {
                    if (text == "1" || text.Equals("on", StringComparison.OrdinalIgnoreCase) || text.Equals("yes", StringComparison.OrdinalIgnoreCase)) return true;
                    if (text == "0" || text.Equals("off", StringComparison.OrdinalIgnoreCase) || text.Equals("no", StringComparison.OrdinalIgnoreCase)) return false;
                    return bool.TryParse(text, out var b) ? b : fallback;
                }
                if (target == typeof(Guid)) return Guid.TryParse(text, out var g) ? g : fallback;
                if (target == typeof(TimeSpan)) return TimeSpan.TryParse(text, provider, out var ts) ? ts : fallback;
                if (target == typeof(DateTime))
                    return DateTime.TryParse(text, provider, DateTimeStyles.None, out var d) || DateTime.TryParse(text, out d) ? d : fallback;
                if (target == typeof(DateTimeOffset)) return DateTimeOffset.TryParse(text, provider, DateTimeStyles.None, out var dto) ? dto : fallback;
                if (target == typeof(System.Uri)) return System.Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out var u) ? u : fallback;
                if (IsNumeric(target))
                {
                    if (decimal.TryParse(text, NumberStyles.Float, provider, out var dec) || decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out dec))
                        return System.Convert.ChangeType(dec, target, provider);
                    if (double.TryParse(text, NumberStyles.Float, provider, out var dbl) && (target == typeof(double) || target == typeof(float)))
                        return System.Convert.ChangeType(dbl, target, provider);
                    return fallback;
                }
            }
            if (target == typeof(bool) && IsNumeric(value.GetType()))
                return System.Convert.ToDecimal(value) != 0;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return System.Convert.ChangeType(value, target, provider);
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, provider as CultureInfo ?? CultureInfo.InvariantCulture, value);
        }
        catch (Exception) { }
        return fallback;
    }

    static bool IsNumeric(System.Type t) => System.Type.GetTypeCode(t) is >= TypeCode.SByte and <= TypeCode.Decimal;

    static readonly ConcurrentDictionary<System.Type, Dictionary<string, object>> _enumNames = new();

    static object ParseEnum(System.Type enumType, object value)
    {
        if (value.GetType().IsEnum || IsNumeric(value.GetType()))
        {
            var number = System.Convert.ToInt64(value);
            return Enum.ToObject(enumType, number);
        }
        var text = value.ToString().Trim();
        if (text.Length == 0)
            return null;
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
            return Enum.ToObject(enumType, n);
        var names = _enumNames.GetOrAdd(enumType, t =>
        {
            var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in t.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var v = field.GetValue(null);
                d.TryAdd(field.Name, v);
                foreach (var alt in field.GetCustomAttributes<EnumAlternativeNamesAttribute>().SelectMany(a => a.Names))
                    d.TryAdd(alt, v);
            }
            return d;
        });
        if (names.TryGetValue(text, out var found))
            return found;
        if (text.Contains(',') && Enum.TryParse(enumType, text, true, out var flags))
            return flags;
        return null;
    }

    static object EnumDefault(System.Type enumType)
    {
        var field = enumType.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.IsDefined(typeof(EnumDefaultValueAttribute)));
        return field != null ? field.GetValue(null) : Activator.CreateInstance(enumType);
    }
}

/// <summary>Scans the loaded assemblies for types.</summary>
public static class TypeResolveHelper
{
    internal static IEnumerable<System.Type> AllTypes()
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
        {
            System.Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
                yield return t;
        }
    }

    /// <summary>Concrete classes assignable to T.</summary>
    public static List<System.Type> ResolveAssignableFrom<T>() =>
        AllTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(T).IsAssignableFrom(t)).Distinct().ToList();

    /// <summary>Full or assembly-qualified type name to Type; null when unknown.</summary>
    public static System.Type Resolve(string typeName)
    {
        if (string.IsNullOrWhiteSpace(typeName))
            return null;
        try
        {
            var type = System.Type.GetType(typeName, false);
            if (type != null)
                return type;
        }
        catch (Exception) { }
        var name = typeName.Split(',')[0].Trim();
        return AllTypes().FirstOrDefault(t => t.FullName == name);
    }
}

public static class Types
{
    /// <summary>Concrete classes implementing (or deriving from) iface.</summary>
    public static IEnumerable<System.Type> FindTypesWithInterface(System.Type iface) =>
        TypeResolveHelper.AllTypes().Where(t => t.IsClass && !t.IsAbstract && t != iface && t.HasInterface(iface)).Distinct().ToList();

    /// <summary>Type by full name (or simple name when unique); null when unknown.</summary>
    public static System.Type FindTypesByName(string name) =>
        string.IsNullOrEmpty(name) ? null : TypeResolveHelper.Resolve(name) ?? TypeResolveHelper.AllTypes().FirstOrDefault(t => t.Name == name);
}

public class KeyValueModel
{
    public object Id { get; set; }
    public string Label { get; set; }
}

public class KeyValueModel<T>
{
    public KeyValueModel() { }
    public KeyValueModel(T id, string label) { Id = id; Label = label; }
    public T Id { get; set; }
    public string Label { get; set; }
}

public class ResultBase
{
    public bool OK { get; set; }
}

/// <summary>Writes enums by name and reads names (or numbers) through ConvertValue; handles nullable enums.</summary>
public class JsonEnumSerializer : JsonConverter
{
    public override bool CanConvert(System.Type objectType) => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null) writer.WriteNull();
        else writer.WriteValue(value.ToString());
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer) =>
        reader.TokenType == JsonToken.Null ? null : ConvertValue.ConvertTo(objectType, reader.Value);
}

public static class TypeExtension
{
    /// <summary>True for enums and nullable enums.</summary>
    public static bool IsEnum(System.Type type) => type != null && (Nullable.GetUnderlyingType(type) ?? type).IsEnum;
}

public interface IProcessHelper { }

public class ProcessHelper : IProcessHelper { }
