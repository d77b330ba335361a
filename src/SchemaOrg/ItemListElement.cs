/*
 * One entry of an ItemList: its @type, its position in the list and the item it points to.
 */
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg;

[DataContract]
public class ItemListElement
{
    [DataMember(Name = "@type")]
    public string Type { get; set; }

    [DataMember(Name = "position")]
    public int Position { get; set; }

    [DataMember(Name = "item")]
    public ItemListElementItem Item { get; set; }
}
