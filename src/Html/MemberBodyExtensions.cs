/*
 * Reads metadata from lambda expressions over model members: a maximum string length, a display
 * name and the PropertyInfo. For the lambda helpers, a body that isn't a plain member access, such
 * as a method call or a conversion, yields null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Html
{
    public static class MemberBodyExtensions
    {
        public static int? MaxLengthFromAttributes<TModel, TProperty>(this Expression<Func<TModel, TProperty>> expression)
        {
            int? maxLength = null;
            if (!(expression.Body is MemberExpression body))
            {
                return null;
            }
            var member = body.Member;
            if (member == null)
            {
                return null;
            }
            var maxLengthAttribute = member.GetCustomAttribute<MaxLengthAttribute>(false);
            // A MaxLength attribute declared on the member itself wins outright; entity field
            // references are consulted only when it is absent.
            if (maxLengthAttribute != null)
            {
                maxLength = maxLengthAttribute.Length;
            }
            else
            {
                var efRef = member.EntityFieldReferences();
                if (efRef != null)
                {
                    // Takes the smallest MaxLength among string-typed fields; Min skips nulls, so
                    // limits of 50 and 200 give 50, and no string field gives null.
                    maxLength = (int?)efRef.Where(f => f.Field != null && f.Field.FieldType == typeof(string))
                        .Select(f => (ulong?)f?.Field?.MaxLength)
                        .Min();
                }
            }
            return maxLength;
        }

        /// <summary>
        /// The member's display name as MVC metadata (and so the CMS localization) gives it; null when none is set.
        /// </summary>
        public static string GetDisplayName(this MemberExpression expression, IServiceProvider services)
        {
            var provider = (IModelMetadataProvider)services.GetService(typeof(IModelMetadataProvider));
            return expression.Member is PropertyInfo p ? provider?.GetMetadataForProperty(p.DeclaringType, p.Name)?.DisplayName : null;
        }

        public static PropertyInfo GetProperty<TModel, TProperty>(this Expression<Func<TModel, TProperty>> expression)
        {
            // Null for a field member as well as for a body that is not a member access.
            return (expression.Body as MemberExpression)?.Member as PropertyInfo;
        }
    }
}
