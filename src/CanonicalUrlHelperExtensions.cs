/*
 * Builds absolute canonical URLs for CMS content from MVC views and controllers. Each Canonical
 * overload turns its input into an application-relative path: a file, a view model, a site node,
 * an article, a path string or a controller action expression. It then resolves
 * ICanonicalUrlService from the request context and lets that service pick host and scheme. The
 * overloads differ in the DNS entry they pass: the request's DomainDns, one the caller supplies,
 * or null, which leaves the choice to the service. Protocol is left null except in the last
 * overload, so the service takes the scheme from the domain.
 */
using Microsoft.AspNetCore.Mvc;
using System.Linq.Expressions;
using QuaraNo.Common;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Nodes;
using System;
using System.IO;

namespace QuaraNo.Cms
{
    public static class CanonicalUrlHelperExtensions
    {
        #region FileInfo

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, FileInfo fileinfo)
        {
            // The file's virtual path under the application root becomes the path. No DNS entry is
            // passed, so the service chooses the host.
            var relativePath = fileinfo.GetVirtualPath(requestContext.ApplicationInfo());
            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, null, relativePath);
        }
        #endregion


        #region ViewNodeModel

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContent, ViewNodeModel model)
        {
            IDomainDnsEntity dns = requestContent.DomainDns;

            // A model bound to a node goes through the node overload so the default-node rule
            // applies. Otherwise its Url is treated as application-relative by prefixing "~/".
            if (model.Node != null)
            {
                return urlHelper.Canonical(requestContent, dns, model.Node);
            }


            return urlHelper.Canonical(requestContent, dns, $"~/{model.Url}");
        }
        #endregion


        #region SiteNode

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, SiteNode node)
        {
            return urlHelper.Canonical(requestContext, requestContext.DomainDns, node);
        }

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, IDomainDnsEntity dns,
                                       SiteNode node)
        {
            string relativePath = null;
            if (node == null)
            {
                return null;
            }

            // The domain's default node maps to the site root, so the home page gets "~/" rather
            // than its own node path. A node that is not the default and has no Url leaves the
            // path null, which the CanonicalUrlService shown here turns into "~/".
            if (node.Id == requestContext.Domain.FkNodeDefault)
            {
                relativePath = "~/";
            }
            else if (node.Url != null)
            {
                relativePath = node.NodeToRelativePath();
            }

            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, dns, relativePath);
        }
        #endregion

        #region ArticleModel

        /// <summary>
        /// Same rules as the SiteNode overload, with the request's DomainDns as the host source.
        /// </summary>
        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, ArticleModel article)
        {
            string relativePath = null;
            if (article == null)
            {
                return null;
            }

            if (article.Id == requestContext.Domain.FkNodeDefault)
            {
                relativePath = "~/";
            }
            else if (article.Url != null)
            {
                relativePath = article.NodeToRelativePath();
            }

            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, requestContext.DomainDns, relativePath);
        }

        /// <summary>
        /// Same as above, but it uses the caller's DNS entry instead of the request's.
        /// </summary>
        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, IDomainDnsEntity dnsEntity, ArticleModel article)
        {
            string relativePath = null;
            if (article == null)
            {
                return null;
            }

            if (article.Id == requestContext.Domain.FkNodeDefault)
            {
                relativePath = "~/";
            }
            else if (article.Url != null)
            {
                relativePath = article.NodeToRelativePath();
            }

            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, dnsEntity, relativePath);
        }
        #endregion

        #region String

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, string path)
        {
            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, null, path);
        }

        /// <summary>
        /// The null is the protocol argument, so this resolves to the last overload and the service
        /// derives the scheme from the domain.
        /// </summary>
        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContent, IDomainDnsEntity dnsEntity, string url)
        {
            return urlHelper.Canonical(requestContent, null, dnsEntity, url);
        }


        #endregion

        #region Action

        /// <summary>
        /// Only swaps the argument order. The path comes from the expression-based Action
        /// extension, which resolves controller and action names through LinkGenerator.
        /// </summary>
        public static string Canonical<T>(this IUrlHelper urlHelper, CmsRequestContext requestContext, Expression<Action<T>> action) where T : Controller
        {
            return urlHelper.Canonical(action, requestContext);
        }

        public static string Canonical<T>(this IUrlHelper urlHelper, Expression<Action<T>> action, CmsRequestContext requestContext) where T : Controller
        {
            var relativePath = urlHelper.Action(action);


            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, requestContext.DomainDns, relativePath);
        }

        /// <summary>
        /// routeValue is passed to link generation, so route parameters end up in the path or query
        /// string before the host is added.
        /// </summary>
        public static string Canonical<T>(this IUrlHelper urlHelper, Expression<Action<T>> action, CmsRequestContext requestContext, object routeValue) where T : Controller
        {
            var relativePath = urlHelper.Action<T>(action, routeValue);

            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, null, requestContext.DomainDns, relativePath);
        }

        #endregion


        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, HttpProtocols? protocol,
                                       IDomainDnsEntity dnsEntity, string relativePath)
        {
            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(urlHelper, requestContext, protocol, dnsEntity,
                                                    relativePath);
        }
    }
}
