using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Linq.Expressions;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm.Entities;
using System.Linq;
using System.Text;

namespace QuaraNo.Cms.Html
{
    /// <summary>
    /// Renders a div that a client map script picks up from its data-cmsinit attribute.
    /// </summary>
    public static class CmsGoogleMapsHtmlHelperExtension
    {
        /// <summary>
        /// <para>Must contain the following attributes (or options)</para>
        /// <para>
        /// style (a height must be provided)</para>
        /// <para>OR ID or class name</para>
        /// <para>data-zoom</para>
        /// <para>data-gestureHandling</para>
        /// <para>data-latitude / latitude or use a objectfield of type 'iGmaps' and it will automaticly set the lat field.</para>
        /// <para>data-longditude /longditude or use a objectfield of type 'iGmaps' and it will automaticly set the lng field.</para>
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static HtmlString CmsGoogleMap<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            return htmlHelper.CmsGoogleMap(expression, htmlAttributes: null);
        }

        /// <summary>
        /// <para>Required attributes or options are</para>
        /// <para>style (a height must be provided)</para>
        /// <para>OR ID or class name</para>
        /// <para>data-zoom</para>
        /// <para>data-gestureHandling</para>
        /// <para>data-latitude / latitude or use a objectfield of type 'iGmaps' and it will automaticly set the lat field.</para>
        /// <para>data-longditude /longditude or use a objectfield of type 'iGmaps' and it will automaticly set the lng field.</para>
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <param name="htmlAttributes"></param>
        /// <returns></returns>
        public static HtmlString CmsGoogleMap<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, object htmlAttributes)
        {
            return htmlHelper.CmsGoogleMap(expression, Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }

        /// <summary>
        /// <para>Required attributes or options are</para>
        /// <para>style (a height must be provided)</para>
        /// <para>OR ID or class name</para>
        /// <para>data-zoom</para>
        /// <para>data-gestureHandling</para>
        /// <para>data-latitude / latitude or use a objectfield of type 'iGmaps' and it will automaticly set the lat field.</para>
        /// <para>data-longditude /longditude or use a objectfield of type 'iGmaps' and it will automaticly set the lng field.</para>
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <param name="htmlAttributes"></param>
        /// <returns></returns>
        public static HtmlString CmsGoogleMap<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, System.Collections.Generic.IDictionary<string, Object> htmlAttributes)
        {
            var tag = new StringBuilder();

            // The map script is requested on every call, so the page loads it whenever a map is
            // rendered.
            htmlHelper.RequiresScript(eClientScript.AppGoogleMaps);

            var modelExpression = htmlHelper.GetService<ModelExpressionProvider>();

            var name = modelExpression.GetExpressionText(expression);

            var attr = new System.Collections.Generic.Dictionary<string, string>();
            // id, name and data-prop all start as the raw expression text, dots included, unlike
            // CreateElement, which replaces them with underscores for the id.
            attr.AddOrReplace("id", name).AddOrReplace("name", name).AddOrReplace("data-prop", name);

            System.Collections.Generic.HashSet<string> classes = null;

            var primaryID = null as string;
             
            if (htmlAttributes != null)
            {
                foreach (var item in htmlAttributes)
                {
                    var key = item.Key.To<HtmlElementAttributes>();
                    switch (key)
                    {
                        case HtmlElementAttributes.Id: attr.AddOrReplace("id", item.Value.AsString()); break;
                        case HtmlElementAttributes.Name: attr.AddOrReplace("name", item.Value.AsString()); break;
                        case HtmlElementAttributes.Class:
                            {
                                classes ??= new();

                                foreach (var split in item.Value.AsString().Split(' '))
                                {
                                    classes.Add(split);
                                }
                            }
                            break;
                        case HtmlElementAttributes.Style: attr.AddOrReplace("style", item.Value.AsString()); break;
                        // The value is read into primaryID but not written out, so the caller's
                        // data-prop does not replace the default one.
                        case HtmlElementAttributes.Data_Prop: primaryID = item.Value.AsString(); break;
                        // Unlike CreateElement this uses Add, so an unknown key that duplicates
                        // one already present throws instead of replacing it.
                        default: attr.Add(item.Key.ToLower(), item.Value.AsString()); break;
                    }
                }
            }

            // The class attribute is written even when the split produced only empty names.
            if (classes != null)
            {
                attr.AddOrReplace("class", classes.ToList().Combine(" "));
            }

            // The initializer is stored as a string attribute; client code has to evaluate it to
            // create a single-marker map.
            attr.AddOrReplace("data-cmsinit", "function() { $(this).map({ singleMarker: true }); }");

            tag.Append(SimpleXmlTagGenerator.Create("div", attr, htmlContent: null, innerTag: false, closedTag: true));

            return new HtmlString(tag.ToString());
        }
    }
}
