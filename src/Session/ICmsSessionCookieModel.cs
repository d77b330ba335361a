/*
 * Describes a session cookie payload whose three nullable fields serialize under one-letter names
 * in both Newtonsoft.Json and System.Text.Json.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;
namespace QuaraNo.Cms.Session;

public interface ICmsSessionCookieModel
{
    [JsonProperty(PropertyName = "I")]
    [JsonPropertyName("I")]
    uint? Id { get; set; }
    [JsonProperty(PropertyName = "R")]
    [JsonPropertyName("R")]
    int? Random { get; set; }
    [JsonProperty(PropertyName = "E")]
    [JsonPropertyName("E")]
    Int64? Expires { get; set; }
}
