/*
 * Binding and projection model that ties a domain and an HTTP status code to the layout and view
 * nodes used for that error. The attributed properties map to DomainErrorViews columns. LayoutPath
 * and ViewPath have no column attribute. FkDomain and StatusCode are required, and StatusCode is
 * serialized to JSON through JsonEnumSerializer.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Domain
{
    public class DomainErrorViewsModel
    {
        [EntityProjector(AlwaysDictionaryValueCast = true)]
        [DomainErrorViewsField(DomainErrorViewsFieldIndex.Id)]
        public uint? Id { get; set; }

        [Required]
        [DomainErrorViewsField(DomainErrorViewsFieldIndex.FkDomain)]
        public uint? FkDomain { get; set; }

        [Required]
        [JsonConverter(typeof(JsonEnumSerializer))]
        [DomainErrorViewsField(DomainErrorViewsFieldIndex.StatusCode)]
        public HttpStatusCodes? StatusCode { get; set; }

        [DomainErrorViewsField(DomainErrorViewsFieldIndex.FkNodeLayout)]
        public uint? FkNodeLayout { get; set; }
        public string LayoutPath { get; set; }

        [DomainErrorViewsField(DomainErrorViewsFieldIndex.FkNodeView)]
        public uint? FkNodeView { get; set; }
        public string ViewPath { get; set; }
    }
}
