/*
 * Extension that appends a value only when List.Contains finds no equal value already present,
 * which means a linear scan on each call.
 */
namespace QuaraNo.Cms.Authentication
{
    public static class UniqueListExtensions
    {
        public static void AddUnique<T>(this List<T> list, T value)
        {
            if (!list.Contains(value))
                list.Add(value);
        }
    }
}
