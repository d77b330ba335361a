/*
 * Maps one parent/child relation row between two authorization groups: the row id and the parent
 * and child group ids.
 */
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationRelation
    {
        [EntityProjector(true), AuthorizationRelationField(AuthorizationRelationFieldIndex.Id)]
        public uint? Id { get; set; }
        [AuthorizationRelationField(AuthorizationRelationFieldIndex.FkAuthParent)]
        public uint? FkParent { get; set; }
        [AuthorizationRelationField(AuthorizationRelationFieldIndex.FkAuthChild)]
        public uint? FkChild { get; set; }
    }
}
