/*
 * Holds the editable settings of a node profile. Each property carries a NodesProfileField index
 * that ties it to one profile field, and every value is nullable so it can be left unset,
 * including the three flags. Only Description carries the Required attribute, and some foreign
 * keys also carry a CmsMessages label key.
 */
namespace QuaraNo.Cms.Nodes
{
    using System.ComponentModel.DataAnnotations;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Cms.Resources;
    using QuaraNo.Orm.Entities;

    public class NodeProfileModel
    {
        /// <summary>
        /// Id is the only member here that carries EntityProjector(true).
        /// </summary>
        [EntityProjector(true)]
        [NodesProfileField(NodesProfileFieldIndex.Id)]
        public uint? Id { get; set; }

        /// <summary>
        /// DataAnnotations validation fails when Description is null or empty.
        /// </summary>
        [Required]
        [NodesProfileField(NodesProfileFieldIndex.Description)]
        public string Description { get; set; }

        [NodesProfileField(NodesProfileFieldIndex.FkLayout)]
        public uint? FkLayout { get; set; }

        [NodesProfileField(NodesProfileFieldIndex.FkView)]
        public uint? FkView { get; set; }

        [CmsMessages("label_domain_dns")]
        [NodesProfileField(NodesProfileFieldIndex.FkDomainDns)]
        public uint? FkDomainDns { get; set; }

        [CmsMessages("label_domain")]
        [NodesProfileField(NodesProfileFieldIndex.FkDomain)]
        public uint? FkDomain { get; set; }

        [CmsMessages("label_culture")]
        [NodesProfileField(NodesProfileFieldIndex.FkCulture)]
        public uint? FkCulture { get; set; }

        [CmsMessages("label_authorization_access")]
        [NodesProfileField(NodesProfileFieldIndex.FkAuthAccess)]
        public uint? FkAuthorizationAccess { get; set; }

        /// <summary>
        /// Nullable flags have three states (true, false and unset) rather than defaulting to
        /// false.
        /// </summary>
        [NodesProfileField(NodesProfileFieldIndex.HttpsRequired)]
        public bool? HttpsRequired { get; set; }

        [NodesProfileField(NodesProfileFieldIndex.AccountRequired)]
        public bool? AccountRequired { get; set; }

        [NodesProfileField(NodesProfileFieldIndex.ForceSession)]
        public bool? ForceSession { get; set; }
    }
}
