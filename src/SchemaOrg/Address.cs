/*
 * Abstract base for schema.org JSON-LD entities with contact details; each DataMember name is the
 * JSON-LD key, and Context and Type start with fixed defaults, Type being virtual so derived types
 * can replace it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg;

[DataContract]
public abstract class Address : StructuredMarkup
{
    [DataMember(Name = "@context")]
    public string Context { get; set; } = "http://schema.org";

    [DataMember(Name = "@type")]
    public virtual string Type { get; set; } = "NotSet";

    [DataMember(Name = "address")]
    public virtual PostalAddress PostalAddress { get; set; }

    /// <summary>
    /// Email, FaxNumber, Name and Telephone are typed object, so each can hold a single string or
    /// another serializable value such as a list.
    /// </summary>
    [DataMember(Name = "email")]
    public virtual object Email { get; set; }

    [DataMember(Name = "faxNumber")]
    public virtual object FaxNumber { get; set; }

    [DataMember(Name = "name")]
    public virtual object Name { get; set; }

    [DataMember(Name = "telephone")]
    public virtual object Telephone { get; set; }

    [DataMember(Name = "sameAs")]
    public virtual List<string> SameAs { get; set; }
}
