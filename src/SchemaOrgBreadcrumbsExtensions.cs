/*
 * Builds a schema.org BreadcrumbList for a node by walking from its parent up to the given root.
 * It keeps only published ancestors whose content type is page, link, HTML page or action, and
 * emits them root-first with 1-based positions and canonical URLs.
 */
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.SchemaOrg;

namespace QuaraNo.Cms
{
    public static class SchemaOrgBreadcrumbsExtensions
    {
        /// <summary>
        /// Gets the schema org breadcrumbs.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <param name="requestContext">The request context.</param>
        /// <param name="currentNode">The current node.</param>
        /// <returns>ItemList.</returns>
        public static ItemList GetSchemaOrgBreadcrumbs(this SiteNode rootNode, CmsRequestContext requestContext, SiteNode currentNode)
        {
            if (rootNode == null || currentNode == null)
            {
                return null;
            }

            var itemlist = GetParentList(currentNode, rootNode);
            // When there are no qualifying ancestors, including when currentNode is the root
            // itself, no breadcrumb list is returned at all.
            if (itemlist.IsEmpty())
            {
                return null;
            }

            var siteMap = new ItemList()
            {
                Context = "http://schema.org",
                Type = "BreadcrumbList",
                itemListElement = new List<ItemListElement>(),
            };

            // Positions run 1, 2, 3 in list order, so the node nearest the root gets position 1.
            var position = 1;
            foreach (var item in itemlist)
            {
                siteMap.itemListElement.Add(
                    new ItemListElement()
                    {
                        Type = "ListItem",
                        Position = position++,
                        Item = new ItemListElementItem()
                        {
                            Id = requestContext.UrlHelper().Canonical(requestContext, item),
                            Name = item.Title ?? item.TitleMenu
                        }
                    });
            }

            return siteMap;
        }

        private static List<SiteNode> GetParentList(SiteNode currentNode, SiteNode rootNode)
        {
            var ret = new List<SiteNode>();
            SiteNode parenItem = currentNode;

            // The loop moves to Parent before each check, so currentNode itself is never added,
            // while rootNode can be added once it is reached. The object cast forces a reference
            // comparison, and the loop stops after handling rootNode or at a null parent. Example:
            // for C under B under A under root R, all published pages, the loop visits B, A and R.
            while (((object)parenItem != rootNode) && (parenItem = parenItem != null ? parenItem.Parent : null) != null)
            {
                if (parenItem.State != eNodeState.Publish)
                {
                    continue;
                }

                switch (parenItem.ContentType.Value)
                {
                    case eNodeContentType.CmsPage:
                    case eNodeContentType.Link:
                    case eNodeContentType.HtmlPage:
                    case eNodeContentType.Action:
                        break;
                    default:
                        continue;
                }

                // Inserting at the front turns the upward walk B, A, R into the order R, A, B.
                ret.Insert(0, parenItem);
            }

            return ret;
        }
    }
}
