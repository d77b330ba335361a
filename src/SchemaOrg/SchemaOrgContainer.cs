/*
 * Collects structured-markup items, creating the list on the first add and ignoring null items.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms.SchemaOrg;

public class SchemaOrgContainer
{
    public List<StructuredMarkup> Items { get; set; }
        
    public void Add(StructuredMarkup item)
    {
        if (item == null) return;

        (Items ?? (Items = new())).Add(item);
    }
}
