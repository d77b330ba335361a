/*
 * Exercises the key helper and the random helper from the site's services. One test round-trips
 * single values, objects and JWTs, then serializes a row whose properties use the encrypting,
 * SHA-256 and date-stamp JSON converters; the other checks the salt alphabet and that Shuffle only
 * reorders.
 */
using Newtonsoft.Json;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Encryption;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class EncryptionTests(TestSite site)
{
    class Payload { public string Name { get; set; } public int Count { get; set; } }
    class Row
    {
        /// <summary>
        /// The nullable uint is written encrypted and comes back as 5.
        /// </summary>
        [JsonConverter(typeof(EncryptedSerializer))] public uint? Id { get; set; }
        [JsonConverter(typeof(EncryptedSerializer))] public Payload Data { get; set; }
        /// <summary>
        /// A hash cannot be reversed, so Mail is written as its SHA-256 hash and reads back as
        /// null.
        /// </summary>
        [JsonConverter(typeof(Sha256Serializer))] public string Mail { get; set; }
        /// <summary>
        /// The date is written as its digits, e.g. 15 March 2024 appears as 20240315 in the JSON.
        /// </summary>
        [JsonConverter(typeof(DateStampSerializer))] public DateTime? Day { get; set; }
    }

    // J52: encrypted values, objects and JWTs round-trip with the configured keys; the JSON converters encrypt, hash and date-stamp
    [Fact]
    public void ValuesObjectsAndJwtRoundTripAndConvertersWork()
    {
        var keys = site.Services.GetRequiredService<EncrypedKeyhelper>();
        var cipher = keys.Get(42);
        Assert.NotEqual("42", cipher);
        Assert.Equal(42u, keys.Retrieve<uint?>(cipher));
        Assert.Equal("x", keys.DecryptObject<Payload>(keys.EncryptObject(new Payload { Name = "x", Count = 3 })).Name);
        var jwt = keys.EncodeJwt(new Payload { Name = "jwt", Count = 7 });
        Assert.Equal(7, keys.DecodeJwt<Payload>(jwt).Count);
        // Decoding with a secret other than the configured key throws.
        Assert.ThrowsAny<Exception>(() => keys.DecodeJwt<Payload>("another secret", jwt));
        // An empty token gives null instead of an exception.
        Assert.Null(keys.DecodeJwt<Payload>(""));

        var json = JsonConvert.SerializeObject(new Row { Id = 5, Data = new Payload { Name = "d" }, Mail = "a@b.c", Day = new DateTime(2024, 3, 15) });
        // The name "d" must not appear in plain form; only its encrypted form is in the JSON.
        Assert.DoesNotContain("\"d\"", json);
        Assert.Contains(QuaraNo.Common.Encryption.Hashing.SHA256Hash("a@b.c"), json);
        Assert.Contains("20240315", json);
        var back = JsonConvert.DeserializeObject<Row>(json);
        Assert.Equal((5u, "d", new DateTime(2024, 3, 15)), (back.Id.Value, back.Data.Name, back.Day.Value));
        Assert.Null(back.Mail);
    }

    // J52: salts use only the allowed characters; Shuffle keeps every element
    [Fact]
    public void RandomSaltAndShuffle()
    {
        var random = site.Services.GetRequiredService<RandomHelper>();
        var salt = random.CreateSalt(100);
        Assert.Equal(100, salt.Length);
        Assert.All(salt, c => Assert.Contains(c, "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789!@$?_-"));
        Assert.NotEqual(salt, random.CreateSalt(100));
        var list = Enumerable.Range(0, 50).ToList();
        random.Shuffle(list);
        Assert.Equal(Enumerable.Range(0, 50), list.Order());
        // With fifty elements a shuffle is very unlikely to return the starting order, and this
        // assertion relies on that.
        Assert.NotEqual(Enumerable.Range(0, 50), list);
    }
}
