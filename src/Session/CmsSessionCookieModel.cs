using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace QuaraNo.Cms.Session;

/// <summary>
/// Object to store inside Session Cookie
/// </summary>
[CmsSessionCookieIdentifier]
public class CmsSessionCookieModel : ICmsSessionCookieModel
{
    /// <summary>
    /// Id of the Session
    /// </summary>
    [JsonProperty(PropertyName = "I")]
    [JsonPropertyName("I")]
    public virtual uint? Id { get; set; }

    /// <summary>
    /// Random Value
    /// </summary>
    [JsonProperty(PropertyName = "R")]
    [JsonPropertyName("R")]
    public virtual int? Random { get; set; }

    /// <summary>
    /// Unix Timestamp at which the Session expires
    /// </summary>
    [JsonProperty(PropertyName = "E")]
    [JsonPropertyName("E")]
    public virtual long? Expires { get; set; }
}
