// Stands in for the missing QuaraNo.Common library: random numbers, symmetric encryption, hashing and password hashes
// (System.Security.Cryptography).
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

namespace QuaraNo.Common.Encryption;

/// <summary>Cryptographically strong random numbers.</summary>
public static class RandomNumber
{
    public static int Int32() => RandomNumberGenerator.GetInt32(int.MaxValue);
    /// <summary>0 &lt;= n &lt; max.</summary>
    public static int Int32(int max) => max <= 0 ? 0 : RandomNumberGenerator.GetInt32(max);
    /// <summary>min &lt;= n &lt; max.</summary>
    public static int Int32(int min, int max) => max <= min ? min : RandomNumberGenerator.GetInt32(min, max);

    public static double Double(double min, double max)
    {
        var fraction = (BitConverter.ToUInt64(RandomNumberGenerator.GetBytes(8)) >> 11) * (1.0 / (1UL << 53));
        return min + (max - min) * fraction;
    }
}

/// <summary>
/// AES-GCM encryption with a key derived (HKDF-SHA256) from the two configured keys; output is Base64Url text.
/// Without keys a random key for the lifetime of the process is used.
/// </summary>
public class EncryptionHelper
{
    static readonly byte[] _processKey = RandomNumberGenerator.GetBytes(32);
    readonly byte[] _master;

    public EncryptionHelper(string key1, string key2)
    {
        _master = string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2)
            ? _processKey
            : SHA256.HashData(Encoding.UTF8.GetBytes($"{key1}\u0000{key2}"));
    }

    byte[] Derive(string purpose) => HKDF.DeriveKey(HashAlgorithmName.SHA256, _master, 32, info: Encoding.UTF8.GetBytes(purpose));

    public virtual string Encrypt(string value)
    {
        if (value == null)
            return null;
        var plain = Encoding.UTF8.GetBytes(value);
        var output = new byte[12 + 16 + plain.Length];
        var nonce = output.AsSpan(0, 12);
        RandomNumberGenerator.Fill(nonce);
        using var aes = new AesGcm(Derive("encrypt"), 16);
        aes.Encrypt(nonce, plain, output.AsSpan(28), output.AsSpan(12, 16));
        return WebEncoders.Base64UrlEncode(output);
    }

    /// <summary>The plain text; null for null, malformed or tampered input.</summary>
    public virtual string Decrypt(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        try
        {
            var input = WebEncoders.Base64UrlDecode(value);
            if (input.Length < 28)
                return null;
            var plain = new byte[input.Length - 28];
            using var aes = new AesGcm(Derive("encrypt"), 16);
            aes.Decrypt(input.AsSpan(0, 12), input.AsSpan(28), input.AsSpan(12, 16), plain);
            return Encoding.UTF8.GetString(plain);
        }
        catch (Exception ex) when (ex is FormatException or CryptographicException) { return null; }
    }

    /// <summary>A secret for HS256 JWT signing, derived from the keys.</summary>
    public virtual string AsSecret() => System.Convert.ToBase64String(Derive("jwt"));
}

public static class Hashing
{
    /// <summary>SHA-256 of the UTF-8 text as lower-case hex.</summary>
    public static string SHA256Hash(string value) =>
        value == null ? null : System.Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)));
}

public static class Security
{
    public const int Iterations = 100_000;

    /// <summary>PBKDF2-SHA256 of the password with the salt, Base64 (the stored account secret).</summary>
    public static string ComputeHash(string salt, string plainTextPassword) =>
        System.Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(plainTextPassword ?? ""),
            Encoding.UTF8.GetBytes(salt ?? ""), Iterations, HashAlgorithmName.SHA256, 32));
}
