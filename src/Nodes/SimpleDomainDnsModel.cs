/*
 * Describes one DNS name of a domain and works out whether it is the domain's default. A value set
 * on Default wins; otherwise Default is derived by comparing Id with FkDefaultDns.
 */
namespace QuaraNo.Cms.Nodes
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Orm.Entities;

    public class SimpleDomainDnsModel
    {
        [EntityProjector(true)]
        [DomainDnsField(DomainDnsFieldIndex.Id)]
        public uint? Id { get; set; }

        [DomainDnsField(DomainDnsFieldIndex.FkDomain)]
        public uint? FkDomain { get; set; }

        [DomainDnsField(DomainDnsFieldIndex.Dns)]
        [Required]
        [Display(Name = "DNS name")]
        public string Dns { get; set; }

        [DomainDnsField(DomainDnsFieldIndex.ForceDefaultDns)]
        [Display(Name = "Force redirect")]
        public bool? ForceDefaultDns { get; set; }

        /// <summary>
        /// Stays null until Default is set, so the getter can tell an explicit choice from a
        /// derived one.
        /// </summary>
        private bool? _Default { get; set; }

        public bool? Default
        {
            // Example: with no explicit value, Id 7 and FkDefaultDns 7 give true, Id 8 gives
            // false, and a null Id gives false. An explicit false still wins when the ids match.
            get { return this._Default ?? (this.Id != null && this.Id == this.FkDefaultDns); }
            set { this._Default = value; }
        }

        /// <summary>
        /// Excluded from MVC binding and from data-contract serialisation. It is mapped through a
        /// DomainField index rather than a DomainDnsField one.
        /// </summary>
        [BindNever]
        [IgnoreDataMember]
        [DomainField(DomainFieldIndex.FkDefaultDns)]
        public virtual uint? FkDefaultDns { get; set; }
    }
}
