/*
 * Icon state of a domain. Id and IconSet map to domain columns, and Icon holds the upload or
 * preview file that CmsDomainIconService reads or fills.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Domain
{
    public class DomainIconModel
    {
        [EntityProjector(AlwaysDictionaryValueCast = true)]
        [DomainField(DomainFieldIndex.Id)]
        public uint? Id { get; set; }

        [DomainField(DomainFieldIndex.IconSet)]
        public bool? IconSet { get; set; }

        public virtual TemporaryUploadedFileModel Icon { get; set; }
    }
}
