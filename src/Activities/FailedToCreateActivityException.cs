/*
 * Exception whose message names the label of the activity that could not be created.
 */
namespace QuaraNo.Cms.Activities
{
    public class FailedToCreateActivityException : Exception
    {
        public FailedToCreateActivityException(string activityLabel) : base($"Failed to create activity {activityLabel}") { }
    }
}
