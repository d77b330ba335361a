using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg;

/// <summary>
/// The item of a breadcrumb entry: its URL as @id and its name.
/// </summary>
[DataContract]
public class ItemListElementItem
{
    [DataMember(Name = "@id")]
    public string Id { get; set; }

    [DataMember(Name = "name")]
    public string Name { get; set; }
}
