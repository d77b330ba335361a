/*
 * Typed form of ValidationContext.GetService; an unregistered service yields null for reference
 * types.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaraNo.Cms.Models;

public static class ValidationContextExtensions
{
    public static T GetService<T>(this ValidationContext context)
    {
        return (T)context.GetService(typeof(T));
    }
}
