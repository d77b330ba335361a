/*
 * Extension that forwards GetActivityFromData<T> to the activities service with the same entity
 * helper and field values, for activity types that have a parameterless constructor.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Activities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Extensions
{
    public static class ICmsActivitiesServiceExtensions
    {
        public static T? GetActivityFromData<T>(this ICmsActivitiesService service, EntityHelper entityHelper, Dictionary<iMetaDataField, object> values) where T : iActivity, new()
            => service.GetActivityFromData<T>(entityHelper, values);
    }
}
