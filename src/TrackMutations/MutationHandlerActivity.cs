/*
 * Activity type for the mutation handler that carries the last processed id, with a reader for the
 * newest finished run and an extension that deletes a stored run.
 */
using Newtonsoft.Json;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;
using static QuaraNo.Cms.Entities.ActivityStreamFields;

namespace QuaraNo.Cms.TrackMutations;



[ActivityLabel(Label = "MutationHandler")]
public class MutationHandlerActivity : ActivityBase<MutationHandlerActivity>
{
    public uint? LastId { get; set; }

    [Obsolete]
    public static MutationHandlerActivity? GetLatest(EntityHelper entityHelper, CmsRequestContext requestContext)
    {
        var activitiesService = requestContext.GetService<ICmsActivitiesService>();

        // Throws when the parent activity can be neither fetched nor created.
        var parent = activitiesService.GetOrCreateActivity<MutationHandlerActivity>(entityHelper) ?? throw new Exception("Failed to get activity");


        // Picks the newest stream row of this activity at progress 100, ordered by DateModified
        // descending.
        var streamEntity = entityHelper.FetchEntity<ActivityStreamEntity>(FkActivity == parent.Id & ActivityStreamFields.Progress == 100, orderBy: new(DateModified, Orm.OrderByDirection.Descending));
        if (streamEntity != null && streamEntity.IsExisting)
        {
            MutationHandlerActivity result;
            // Empty ObjData yields a blank activity, so LastId stays null while the entity link is
            // still set.
            if (!string.IsNullOrEmpty(streamEntity.ObjData))
            {
                result = JsonConvert.DeserializeObject<MutationHandlerActivity>(streamEntity.ObjData)!;
            }
            else
            {
                result = new MutationHandlerActivity();
            }
            result.SetEntity(streamEntity);
            return result;
        }
        return null;
    }
}


public static class MutationHandlerActivityExtension
{

    public static void Delete(this MutationHandlerActivity activity)
    {
        // No id means never persisted, so there is nothing to delete.
        if (activity.Id is null or 0)
        {
            return;
        }

        // Opens its own EntityHelper and deletes only the ActivityStreamEntity row with this
        // activity's id.
        using (EntityHelper entityHelper = EntityHelper.Create())
        {
            entityHelper.DeleteEntities<ActivityStreamEntity>(Id == activity.Id);
        }
    }
}
