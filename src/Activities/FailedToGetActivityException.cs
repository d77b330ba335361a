/*
 * Exception with a fixed message, raised when an activity cannot be obtained.
 */
namespace QuaraNo.Cms.Activities
{
    public class FailedToGetActivityException : Exception
    {
        public FailedToGetActivityException() : base("Failed to get activity") { }
    }
}
