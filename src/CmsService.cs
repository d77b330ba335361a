/*
 * Exposes diagnostic listings of the running MVC application: the compiled Razor view paths and
 * the routable action URLs. Its dependencies are injected once and held in readonly fields.
 * GetActions builds a site description and hands URL discovery to the endpoint helper.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.EndPoints;

namespace QuaraNo.Cms;

public class CmsService
{
    public readonly ApplicationPartManager Manager;
    public readonly IActionDescriptorCollectionProvider ActionDescriptorCollection;
    public readonly ICmsEndpointHelper CmsEndpointHelper;
    public readonly CmsApplicationInfo CmsApplicationInfo;

    public CmsService(ApplicationPartManager manager, IActionDescriptorCollectionProvider actionDescriptorCollection, ICmsEndpointHelper cmsEndpointHelper, CmsApplicationInfo cmsApplicationInfo)
    {
        this.Manager = manager;
        this.ActionDescriptorCollection = actionDescriptorCollection;
        this.CmsEndpointHelper = cmsEndpointHelper;
        this.CmsApplicationInfo = cmsApplicationInfo;
    }

    /// <summary>
    /// Fills a fresh ViewsFeature from every registered application part, then returns only the
    /// views' relative paths, sorted with the default string comparer.
    /// </summary>
    public virtual List<String> GetViews()
    {
        var feature = new ViewsFeature();
        Manager.PopulateFeature(feature);

        return (from d in feature.ViewDescriptors
                select d.RelativePath into path
                orderby path
                select path).ToList();
    }

    /// <summary>
    /// The request context and URL helper come from the supplied provider and may be null if they
    /// are not registered there. The model is stamped with the current time and the application's
    /// commit, filled by the endpoint helper, and then only its Urls list is returned.
    /// </summary>
    public virtual List<SiteDescriptionUrlModel> GetActions(IServiceProvider serviceProvider)
    {
        var requestContext = serviceProvider.GetService<CmsRequestContext>();
        var urlHelper = serviceProvider.GetService<IUrlHelper>();

        var model = new SiteDescriptionModel
        {
            Created = DateTime.Now,
            Version = this.CmsApplicationInfo.Commit,
            Urls = new()
        };

        CmsEndpointHelper.AddFromActionDescriptorCollection(model, ActionDescriptorCollection, requestContext, urlHelper);
        return model.Urls;
    }
}
