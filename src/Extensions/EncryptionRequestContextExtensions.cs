/*
 * Decrypts a string with the request context's encryption key into a value of type T, returning
 * default(T) instead of throwing.
 */
using System;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Extensions;

public static class EncryptionRequestContextExtensions
{
    /// <summary>
    /// If T is declared as object, Retrive will not work
    /// </summary>
    public static T TryDecrypt<T>(this CmsRequestContext requestContext, string objectData)
    {
        if (string.IsNullOrEmpty(objectData))
            return default;

        try
        {
            var encryption = requestContext.EncryptedKey();
            // Complex types go through DecryptObject with the runtime type, while primitives,
            // strings and similar type codes use Retrieve<T>. Empty input or any exception,
            // including one from obtaining the key, yields default.
            return typeof(T).GetNormalizedTypeCode() switch
            {
                TypeCode.Empty or TypeCode.DBNull => (T)(object)null,
                TypeCode.Object => (T)encryption.DecryptObject(objectData, typeof(T)),
                _ => encryption.Retrieve<T>(objectData)
            };
        }
        catch {
            return default;
        }
    }
}
