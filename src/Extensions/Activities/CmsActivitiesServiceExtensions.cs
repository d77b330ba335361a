/*
 * Rebuilds typed activity objects from stored activity-stream rows. A projection joins the stream
 * row to its activity, and the object's type is resolved by its stored type name. The stored JSON
 * is then deserialized into that type, and the stream entity is attached, rebuilt from the model
 * through attribute-mapped fields. The single-argument overload opens and disposes its own
 * EntityHelper; the other reuses the caller's.
 */
using System.Reflection;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Extensions.Activities
{
    public static class CmsActivitiesServiceExtensions
    {
        public static iActivity GetActivityById(this CmsActivitiesService service, uint fkActivity)
        {
            // The helper is disposed as soon as the lookup returns.
            using (var entityHelper = EntityHelper.Create())
                return service.GetActivityById(entityHelper, fkActivity);
        }
        public static iActivity GetActivityById(this CmsActivitiesService service, EntityHelper entityHelper, uint fkActivity)
        {
            // Filters on the activity-stream id, so fkActivity is a stream row id rather than an
            // activity id.
            var activity = entityHelper.FetchProjection(
                EntityProjectorMapping<ActivityWithStreamModel>.CreateFromModel(),
                new Query()
                    .SetTable(ActivityStreamFields.Table)
                    .AddJoin(ActivityStreamFields.Relations.Activity)
                    .AddCondition(ActivityStreamFields.Id == fkActivity)
            )
            .FirstOrDefault();

            // Returns null when no row is found, or when either side of the join has no key.
            if (activity == null || activity.FkActivity.HasValue == false || activity.FkActivityStream.HasValue == false)
                return null;

            Type objectType = null;
            // Returns null when the stored type name resolves to no loaded type.
            if ((objectType = QuaraNo.Common.Types.FindTypesByName(activity.ObjectType)) == null)
                return null;

            var instance = Newtonsoft.Json.JsonConvert.DeserializeObject(activity.ObjectData, objectType) as iActivity;

            instance.SetEntity(activity.AsActivityStreamEntity());
            return instance;
        }
        /// <summary>
        /// Copies every property of the model that has ActivityStreamFieldAttribute into the entity
        /// field named by that attribute. Properties without the attribute are ignored.
        /// </summary>
        public static ActivityStreamEntity AsActivityStreamEntity(this ActivityWithStreamModel activityStreamModel)
        {
            var instance = new ActivityStreamEntity();
            var props = typeof(ActivityWithStreamModel)
                .GetProperties()
                .Where(p => p.GetCustomAttribute<ActivityStreamFieldAttribute>() != null);

            foreach (var p in props)
            {
                var field = p.GetCustomAttribute<ActivityStreamFieldAttribute>().Field.Field;
                instance.SetValue(field, p.GetValue(activityStreamModel));
            }

            return instance;
        }
    }
}
