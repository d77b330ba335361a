/*
 * Thrown by ActivityBase<T>.SetEntity when a stream entity is already bound.
 */
namespace QuaraNo.Cms.Activities
{
    public class ActivityStreamAlreadySetException : Exception
    {
        public ActivityStreamAlreadySetException() : base("Stream entity already set") { }
    }
}
