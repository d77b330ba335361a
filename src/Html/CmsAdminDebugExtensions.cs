/*
 * Renders a formatted debug notice as a div with class cmsnotice, only for requests authorized as
 * Admin; everyone else gets null, so nothing appears.
 */
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Extensions.RequestContext;
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.Html
{
    public static class CmsAdminDebugExtensions
    {
        public static HtmlString CmsAdminDebug(this IHtmlHelper html, CmsRequestContext request, string format, params object[] parameters)
        {
            if (!request.IsAuthorized(CmsAuthorizationRoles.Admin))
                return null;

            if (parameters != null && parameters.Length > 0)
                for (int n = 0; n < parameters.Length; n++)
                {
                    // Null arguments are replaced in place with the text "NULL", which changes the
                    // caller's array. For example, "{0} of {1}" with [5, null] renders "5 of
                    // NULL".
                    if (parameters[n] == null)
                        parameters[n] = "NULL";
                }


            // string.Format throws a FormatException if format refers to more placeholders than
            // there are parameters.
            return new HtmlString(SimpleXmlTagGenerator.Create("div", new Dictionary<string, string>
            {   
                { "class", "cmsnotice" }
            }, string.Format(format, parameters), false, true));
        }

    }
}
