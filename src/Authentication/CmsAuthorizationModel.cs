/*
 * Describes one authorization group as projected from the authorization table and its joined role
 * and child relation rows; Roles and FkAuthChildren collect the joined values as lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationModel
    {
        [EntityProjector(true), AuthenticationField(AuthorizationFieldIndex.Id)]
        public uint? Id { get; set; }
        [Required, AuthenticationField(AuthorizationFieldIndex.FkDomain)]
        public uint? FkDomain { get; set; }
        [AuthenticationField(AuthorizationFieldIndex.Uid)]
        public Guid? Uid { get; set; }
        [AuthenticationField(AuthorizationFieldIndex.Description)]
        public string Description { get; set; }
        [Required, AuthenticationField(AuthorizationFieldIndex.Label)]
        public string Label { get; set; }
        [AuthenticationField(AuthorizationFieldIndex.AuthorizationType)]
        public AuthorizationType? AuthorizationType { get; set; }

        /// <summary>
        /// Role ids from the joined role rows; GetDetails loads them only for Default or untyped
        /// groups.
        /// </summary>
        [DomainAuthorizationRolesField(DomainAuthorizationRolesFieldIndex.FkRole)]
        public List<int> Roles { get; set; }

        [AuthorizationRelationField(AuthorizationRelationFieldIndex.FkAuthChild)]
        public List<uint> FkAuthChildren { get; set; }

        /// <summary>
        /// Left out of serialization and projection; GetDetails fills Parents and Children by
        /// matching FkAuthChildren against the loaded groups.
        /// </summary>
        [IgnoreDataMember, IgnoreEntityProjector]
        public List<CmsAuthorizationModel> Parents { get; set; } = new();

        [IgnoreDataMember, IgnoreEntityProjector]
        public List<CmsAuthorizationModel> Children { get; set; } = new();
    }
}
