/*
 * Resolves the CMS element service once per ViewData: the first call fetches it with GetService
 * and stores it under a fixed key, and later calls return the stored instance.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

public static class CmsElementHtmlHelperExtensions
{
    public static ICmsElementService GetCmsElementService(this IHtmlHelper htmlHelper)
    {
        const String key = "ICmsElementService";

        if (htmlHelper.ViewData[key] is not ICmsElementService service)
        {
            service = htmlHelper.GetService<ICmsElementService>();

            htmlHelper.ViewData.Add(key, service);
        }

        return service;
    }
}
