/*
 * Summarises a domain by id, name, description and role. Each bindable property is tied to a
 * DomainField index.
 */
namespace QuaraNo.Cms.Nodes
{
    using System;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using QuaraNo.Cms.Common;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Orm.Entities;

    public class SimpleDomainModel
    {
        [EntityProjector]
        [DomainField(DomainFieldIndex.Id)]
        public uint? Id { get; set; }

        [DomainField(DomainFieldIndex.Name)]
        public string Name { get; set; }

        [DomainField(DomainFieldIndex.Description)]
        public string Description { get; set; }
        
        [DomainField(DomainFieldIndex.Role)]
        public DomainRole? Role { get; set; }

        /// <summary>
        /// BindNever stops MVC model binding from filling MutationDate from request data.
        /// </summary>
        [BindNever]
        public DateTime? MutationDate { get; set; }
    }
}
