/*
 * Thrown by the ActivityBase<T> constructor when the service returns a null or empty label.
 */
namespace QuaraNo.Cms.Activities
{
    public class MissingActivityLabelException : Exception
    {
        public MissingActivityLabelException() { }
    }
}
