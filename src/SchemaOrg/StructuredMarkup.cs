/*
 * Declares two markup contracts: one exposing a type string, and a location variant that adds a
 * name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Uri;

namespace QuaraNo.Cms.SchemaOrg;
public interface StructuredMarkup
{
    string Type { get; }
}

public interface StructuredMarkupLocation : StructuredMarkup
{
    string Name { get; }
}
