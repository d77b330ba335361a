// Stands in for the missing QuaraNo.Common library: text matchers.
using System.Numerics;
using System.Text.RegularExpressions;

namespace QuaraNo.Common.Validation;

/// <summary>A text that starts with a URI scheme ("https:", "mailto:", "data:" ...).</summary>
public static class UriProtocol
{
    static readonly Regex _regex = new(@"^\s*[a-zA-Z][a-zA-Z0-9+.\-]*:", RegexOptions.Compiled);
    public static bool IsMatch(string value) => !string.IsNullOrEmpty(value) && _regex.IsMatch(value);
}

/// <summary>An IBAN (spaces allowed) with a valid mod-97 check.</summary>
public static class IBAN
{
    static readonly Regex _regex = new(@"^[A-Z]{2}[0-9]{2}[A-Z0-9]{10,30}$", RegexOptions.Compiled);

    public static bool IsMatch(string value)
    {
        var iban = (value ?? "").Replace(" ", "").ToUpperInvariant();
        if (!_regex.IsMatch(iban))
            return false;
        var rearranged = iban[4..] + iban[..4];
        var digits = string.Concat(rearranged.Select(c => char.IsLetter(c) ? (c - 'A' + 10).ToString() : c.ToString()));
        return BigInteger.Parse(digits) % 97 == 1;
    }
}

/// <summary>A phone number: optional "+" or "00", digits with spaces, dashes, dots or parentheses, 6-15 digits.</summary>
public static class Phone
{
    static readonly Regex _regex = new(@"^\s*(\+|00)?[0-9 ()\-./]+$", RegexOptions.Compiled);

    public static bool IsMatch(string value)
    {
        if (string.IsNullOrEmpty(value) || !_regex.IsMatch(value))
            return false;
        var count = value.Count(char.IsDigit);
        return count >= 6 && count <= 15;
    }
}
