/*
 * Names the tabbed places in the portal where extender views can appear: account, domain and node
 * editor tabs, numbered 0 to 2.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Reflection;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Mvc.Controllers;
using QuaraNo.Cms.Logging;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;


namespace QuaraNo.Cms.Portal;

public enum CmsExtenderViewLocation
{
    AccountTabs = 0,
    DomainTabs = 1,
    NodeEditorTabs = 2
}
