/*
 * Wraps a two-key EncryptionHelper to turn values into encrypted strings and back, and to sign and
 * read JWTs. Scalars are encrypted from their string form and converted to a requested type on
 * decryption, while objects pass through JSON before encryption. EncryptedSerializer plugs the
 * same kind of helper into Json.NET so that single properties are stored encrypted. It reads a
 * static helper instance that has to be assigned before any serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using QuaraNo.Common;
using QuaraNo.Common.Encryption;

namespace QuaraNo.Cms.Common
{
    public class EncrypedKeyhelper
    {
        /// <summary>
        /// Keys come from CmsSettingsHelper.EncryptKey1 and EncryptKey2.
        /// </summary>
        public EncrypedKeyhelper(CmsSettingsHelper cmsSettingsHelper) : this(cmsSettingsHelper.EncryptKey1, cmsSettingsHelper.EncryptKey2) { }
        public EncrypedKeyhelper(string key1, string key2)
        {
             this.Encryption = new EncryptionHelper(key1, key2);
        }

        protected virtual EncryptionHelper Encryption { get; private set; }
        public virtual string Get(string value)
        {
            return this.Encryption.Encrypt(value);
        }
        public virtual string Get(object value)
        {
            // Uses ToString, so the decrypted text has to be converted back by Retrieve<T> or
            // Retrieve(string, Type). For example, 42 is stored as the encrypted "42".
            return this.Encryption.Encrypt(value.ToString());
        }

        public virtual string Retrieve(string encryptedKey)
        {
            return this.Encryption.Decrypt(encryptedKey);
        }
        public virtual T Retrieve<T>(string encryptedKey)
        {
            return this.Encryption.Decrypt(encryptedKey).To<T>();
        }
        public virtual object Retrieve(string encryptedKey, Type valueType)
        {
            return ConvertValue.ConvertTo(valueType, this.Encryption.Decrypt(encryptedKey));
        }

        /// <summary>
        /// Write a serialized encrypted version of the object.
        /// EncryptedSerializer will pickup on this and handle it properly.
        /// </summary>
        public virtual string EncryptObject(object objectToEncrypt)
        {
            // Serialized to JSON first, so DecryptObject reverses it by decrypting and then
            // deserializing.
            return this.Get(JsonConvert.SerializeObject(objectToEncrypt));
        }
        /// <summary>
        /// Decrypt the object. This can be used when manually decrypting these serialized values
        /// </summary>
        public virtual T DecryptObject<T>(string encryptedObject) where T : new()
        {
            return JsonConvert.DeserializeObject<T>(this.Retrieve<string>(encryptedObject));
        }
        /// <summary>
        /// Decrypt the object. This can be used when manually decrypting these serialized values
        /// </summary>
        public virtual object DecryptObject(string encryptedObject, Type objectType)
        {
            return JsonConvert.DeserializeObject(this.Retrieve<string>(encryptedObject), objectType);
        }



        /// <summary>
        /// Uses HMAC-SHA256 with Json.NET serialization and base64url encoding. MustVerifySignature
        /// makes Decode check the signature against the secret.
        /// </summary>
        protected virtual JWT.Builder.JwtBuilder JwtBuilder(string secret) {
            return new JWT.Builder.JwtBuilder()
                 .WithAlgorithm(new JWT.Algorithms.HMACSHA256Algorithm())
                 .WithSecret(secret)
                 .WithSerializer(new JWT.Serializers.JsonNetSerializer())
                 .WithUrlEncoder(new JWT.JwtBase64UrlEncoder())
                 .MustVerifySignature();
        }

        public virtual string EncodeJwt(object model) {
            // The secret is derived from the encryption keys through AsSecret, so
            // DecodeJwt<T>(token) reads tokens made by this overload.
            return this.EncodeJwt(this.Encryption.AsSecret(), model);
        }

        public virtual string EncodeJwt(string secret, object model) {
            // The builder of this JWT version takes the payload as claims, one per JSON property.
            var builder = this.JwtBuilder(secret);
            // Each top-level JSON property of the model becomes a claim, so the model has to
            // serialize to a JSON object; JObject.FromObject rejects values such as strings or
            // arrays.
            foreach (var claim in Newtonsoft.Json.Linq.JObject.FromObject(model)) builder.AddClaim(claim.Key, claim.Value);
            return builder.Encode();
        }

        public virtual T DecodeJwt<T>(string token) {
            // A null or empty token yields default(T) without a decode attempt; the overload that
            // takes an explicit secret has no such check.
            if (string.IsNullOrEmpty(token))
            {
                return default(T);
            }
            return this.JwtBuilder(this.Encryption.AsSecret()).Decode<T>(token);
        }
        public virtual T DecodeJwt<T>(string secret, string token) {
            return this.JwtBuilder(secret).Decode<T>(token);
        }
    }

    

    public class EncryptedSerializer : JsonConverter
    {
        /// <summary>
        /// Shared by every use of the converter; it has to be set before serialization or
        /// deserialization runs.
        /// </summary>
        public static EncrypedKeyhelper Encryption;
        
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            
            // TypeCode.Object covers classes and non-primitive structs, which are JSON-encoded and
            // then encrypted. Strings, numbers, dates and similar values are encrypted from their
            // ToString text.
            var type = Type.GetTypeCode(value.GetType());
            switch (type)
            {
                case TypeCode.Empty:
                    writer.WriteNull();
                    break;

                //Complex objects which should be serialized
                case TypeCode.Object:
                    writer.WriteValue(EncryptedSerializer.Encryption.EncryptObject(value));
                    break;

                default:
                    writer.WriteValue(EncryptedSerializer.Encryption.Get(value));
                    break;
            }

            
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            // The stored value is always read as a string token, and an empty one means null
            // whatever the target type.
            string encryptedString = token.ToObject<string>();
            if (string.IsNullOrEmpty(encryptedString))
            {
                return null;
            }
            // The type code of NormalizeFieldType's result chooses the branch. Object types are
            // deserialized from decrypted JSON, and all others are converted from the decrypted
            // text to objectType.
            TypeCode type = Type.GetTypeCode(objectType.NormalizeFieldType());

            switch (type)
            {
                case TypeCode.Empty:
                    return null;
                case TypeCode.Object:
                    if (string.IsNullOrEmpty(encryptedString))
                    {
                        return null;
                    }
                    return EncryptedSerializer.Encryption.DecryptObject(encryptedString, objectType);

                default:
                    if (string.IsNullOrEmpty(encryptedString) && objectType.IsNullable())
                    {
                        return null;
                    }
                    return EncryptedSerializer.Encryption.Retrieve(encryptedString, objectType);
            }
            
        }

        /// <summary>
        /// Returns true for every type, so if placed in a serializer's Converters list it would
        /// handle every value, not only chosen properties.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }





    
}
