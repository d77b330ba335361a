/*
 * Schema.org item list whose entries serialize under itemListElement; unlike Address, Context and
 * Type have no defaults and stay null unless set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg;

[DataContract]
public class ItemList : StructuredMarkup
{
    [DataMember(Name = "@context")]
    public string Context { get; set; }

    [DataMember(Name = "@type")]
    public string Type { get; set; }

    [DataMember(Name = "itemListElement")]
    public List<ItemListElement> itemListElement { get; set; }
}
