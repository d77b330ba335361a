/*
 * Thrown by the ActivityBase<T> constructor when the label exceeds the label column's maximum
 * length.
 */
namespace QuaraNo.Cms.Activities
{
    public class ActivityLabelLengthException : Exception
    {
        public ActivityLabelLengthException() { }
    }
}
