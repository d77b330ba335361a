/*
 * Builds a site description of endpoints for a request. Register takes callbacks that receive the
 * description, context and URL helper. AddFromActionDescriptorCollection adds the MVC action
 * descriptors to a description.
 */
using QuaraNo.Cms.EndPoints;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using System;
using Microsoft.AspNetCore.Mvc.ApiExplorer;

namespace QuaraNo.Cms;

public interface ICmsEndpointHelper
{
	SiteDescriptionModel GetEndpoints(CmsRequestContext requestContext,IUrlHelper Url);

	void Register(Action<SiteDescriptionModel,CmsRequestContext,IUrlHelper> getEndpointCallback);

	void AddFromActionDescriptorCollection(SiteDescriptionModel description,IActionDescriptorCollectionProvider actionDescriptorCollection,CmsRequestContext requestContext,IUrlHelper Url);
}
