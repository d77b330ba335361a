/*
 * Supports portal navigation. TabContainer describes one tab: its label, its detail URLs, its view
 * and its form. CmsIconClassAttribute attaches a CSS class name to a field. PortalNodeAttribute
 * marks an action method as a portal node and, just before that action runs, hands itself to the
 * registered ICmsPortalNodeService so the service can match the request. PortalNodes holds the
 * lookups from methods, attributes and tab-group names to site nodes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common;

namespace QuaraNo.Cms.Portal
{
    public class TabContainer
    {
        /// <summary>
        /// This is a public delegate field rather than an event, so it stays null until assigned
        /// and callers must check it before invoking.
        /// </summary>
        public Action<CmsRequestContext, TabContainer> OnBeforeUsage;

        public string Label { get; set; }
        public string UrlDetailsNew { get; set; }
        public string UrlDetails { get; set; }

        public string ViewPath { get; set; }

        public QuaraNo.Cms.Html.DynamicFormContainer FormContainer { get; set; }
        public string FormReference { get; set; }
        public Type FormModelType { get; set; }        
    }

    /// <summary>
    /// Only one attribute is allowed per field, and it is limited to fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class CmsIconClassAttribute : Attribute
    {
        public CmsIconClassAttribute()
        {
        }
        public CmsIconClassAttribute(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; set; }

    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class PortalNodeAttribute : ActionFilterAttribute, ICmsPortalNodeAttribute
    {
        /// <summary>
        /// Icon and Group default to ArrowRight and Custom when the attribute usage does not set
        /// them.
        /// </summary>
        public PortalNodeAttribute()
        {
            Icon = FancyButtonIcon.ArrowRight;
            Group = CmsPageGroup.Custom;

        }
        public virtual string Name { get; set; }

        public virtual FancyButtonIcon Icon { get; set; }

        public virtual CmsPageGroup Group { get; set; }

        public virtual string Tabgroup { get; set; }

        public virtual bool Hide { get; set; }

        /// <summary>
        /// The filter runs before the action. If no portal node service is resolved, the
        /// null-conditional call skips matching and the action runs unchanged.
        /// </summary>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            CmsRequestContext rc = filterContext.RequestContext();
            rc.GetService<ICmsPortalNodeService>()?.SetMatchRequest(rc, this);
        }

    }

    public class PortalNodes
    {
        public List<QuaraNo.Cms.Nodes.SiteNode> NavigationNodes { get; set; }
        /// <summary>
        /// This map is keyed by reflected MethodInfo, so it links an action method to its node.
        /// </summary>
        public Dictionary<System.Reflection.MethodInfo, SiteNode> NodeByMethod { get; set; }
        public Dictionary<ICmsPortalNodeAttribute, QuaraNo.Cms.Nodes.SiteNode> NodeByAttribute { get; set; }
        public Dictionary<string, TabGroupNode> TabGroups { get; set; }
        public Dictionary<SiteNode, TabGroupNode> GroupByNode { get; set; }
    }

    /// <summary>
    /// The class adds nothing to DummySiteNode; its separate type lets tab groups be stored in the
    /// TabGroups and GroupByNode maps.
    /// </summary>
    public class TabGroupNode : DummySiteNode
    {
    }
}
