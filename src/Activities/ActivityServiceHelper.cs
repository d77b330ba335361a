/*
 * Static holder for the activities service that activity classes resolve at run time, so it must
 * be assigned before they are used.
 */
namespace QuaraNo.Cms.Activities
{
    public class ActivityServiceHelper : ICmsServiceInstance
    {
        public static ICmsActivitiesService Instance { get; set; }
    }
}
