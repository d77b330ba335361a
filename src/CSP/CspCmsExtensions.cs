/*
 * Builds the CSP text for the current request and writes it either as a response header or as a
 * meta tag. The policy used is the request's stored ContentSecurityPolicyDirective when one
 * exists, or else the application-wide one. The HtmlCspExtensions helpers create that request copy
 * from the application policy and then widen script-src. They therefore have to run before the
 * header or meta tag is produced, because the string is built at that call. The header and
 * widening helpers return a null HtmlString, so they can be used as view expressions that print
 * nothing.
 */
using QuaraNo.Cms.Html;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;
using System.Text;

namespace QuaraNo.Cms.CSP
{
    public static class CspHeaderExtensions
    {
        public static HtmlString SetCspHeader(this IHtmlHelper htmlHelper)
        {
            return SetCspHeader(htmlHelper.ViewContext.HttpContext);
        }
        /// <summary>
        /// This requires CmsRequestContext to be registered in the request services. The assignment
        /// replaces any CSP header already set on the response.
        /// </summary>
        public static HtmlString SetCspHeader(this HttpContext context)
        {
            var requestContext = context.RequestServices.GetService<CmsRequestContext>();
            StringBuilder contentSecurityPolicyDirective = requestContext.CreateContentSecurityPolicyString();
            context.Response.Headers.ContentSecurityPolicy = contentSecurityPolicyDirective.ToString();
            return null;
        }
    }
    public static class CSPMetaTagExtensions
    {
        public static HtmlString CspMetaTag(this IHtmlHelper htmlHelper)
        {
            var requestContext = htmlHelper.RequestContext();
            StringBuilder contentSecurityPolicyString = requestContext.CreateContentSecurityPolicyString();
            // The policy text goes straight into the content attribute, so rendered tokens must
            // not contain a double quote.
            return new HtmlString(@"<meta http-equiv=""Content-Security-Policy"" content=""" + contentSecurityPolicyString.ToString() + @""">");
        }
    }
    public static class CspCmsRequestContextExtensions
    {
        #region Content Security Policy
        public const string DefaultSrc = "default-src";
        public const string MediaSrc = "media-src";
        public const string FrameSrc = "frame-src";
        public const string ManifestSrc = "manifest-src";
        public const string StyleSrc = "style-src";
        public const string ImageSrc = "img-src";
        public const string ScriptSrc = "script-src";
        public const string ObjectSrc = "object-src";
        public const string FormAction = "form-action";
        public const string WorkerSrc = "worker-src";
        public const string FontSrc = "font-src";
        public const string ConnectSrc = "connect-src";
        public const string ChildSrc = "child-src";
        public const string BaseUri = "base-uri";

        public const string FrameAncestors = " frame-ancestors";

        /// <summary>
        /// Directives are always emitted in this fixed order, and any directive whose policy is
        /// null is skipped. With no policy at all the builder stays empty.
        /// </summary>
        public static StringBuilder CreateContentSecurityPolicyString(this CmsRequestContext requestContext)
        {
            StringBuilder contentSecurityPolicyDirective = new();

            // Reading the application policy directly when no request copy exists avoids creating
            // a copy just to render it.
            var csp = requestContext.HasContentSecurityPolicy() ? requestContext.ContentSecurityPolicy() : requestContext.ApplicationInfo().ContentSecurityPolicy;

            csp?.DefaultSrc?.Render(DefaultSrc, contentSecurityPolicyDirective);
            csp?.MediaSrc?.Render(MediaSrc, contentSecurityPolicyDirective);
            csp?.ManifestSrc?.Render(ManifestSrc, contentSecurityPolicyDirective);
            csp?.FrameSrc?.Render(FrameSrc, contentSecurityPolicyDirective);
            csp?.StyleSrc?.Render(StyleSrc, contentSecurityPolicyDirective);
            csp?.ImageSrc?.Render(ImageSrc, contentSecurityPolicyDirective);
            csp?.ScriptSrc?.Render(ScriptSrc, contentSecurityPolicyDirective);
            csp?.ObjectSrc?.Render(ObjectSrc, contentSecurityPolicyDirective);
            csp?.FormAction?.Render(FormAction, contentSecurityPolicyDirective);
            csp?.WorkerSrc?.Render(WorkerSrc, contentSecurityPolicyDirective);
            csp?.FontSrc?.Render(FontSrc, contentSecurityPolicyDirective);
            csp?.ConnectSrc?.Render(ConnectSrc, contentSecurityPolicyDirective);
            csp?.ChildSrc?.Render(ChildSrc, contentSecurityPolicyDirective);
            csp?.BaseUri?.Render(BaseUri, contentSecurityPolicyDirective);
            csp?.FrameAncestors?.Render(FrameAncestors, contentSecurityPolicyDirective);

            return contentSecurityPolicyDirective;
        }

        public static ContentSecurityPolicyDirective ContentSecurityPolicy(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.RequestContext().ContentSecurityPolicy();
        }
        /// <summary>
        /// The factory given to Storage builds a deep copy of the application policy. Changes made
        /// through the helpers below therefore alter only that copy.
        /// </summary>
        public static ContentSecurityPolicyDirective ContentSecurityPolicy(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() => new ContentSecurityPolicyDirective(requestContext.ApplicationInfo().ContentSecurityPolicy));
        }
        /// <summary>
        /// The check goes by the stored type, so it reports whether any helper has already created
        /// the request copy.
        /// </summary>
        public static bool HasContentSecurityPolicy(this CmsRequestContext requestContext)
        {
            return requestContext.HasStorage<ContentSecurityPolicyDirective>();
        }
        #endregion
    }

    public static class HtmlCspExtensions
    {

        #region Script
        /// <summary>
        /// A missing script-src is created with the defaults (Wildcard, Data false). A page that
        /// had no script-src then renders "script-src * 'unsafe-inline'".
        /// </summary>
        public static HtmlString ContentSecurityPolicyScriptSrcUnsafeInlineAllow(this IHtmlHelper htmlHelper)
        {
            var csp = htmlHelper.ContentSecurityPolicy();
            var scriptSrc = (csp.ScriptSrc ??= new());
            scriptSrc.UnsafeInline = true;

            return null;
        }


        public static HtmlString ContentSecurityPolicyScriptSrcUnsafeEvalAllow(this IHtmlHelper htmlHelper)
        {
            var csp = htmlHelper.ContentSecurityPolicy();
            var scriptSrc = (csp.ScriptSrc ??= new());
            scriptSrc.UnsafeEval = true;

            return null;
        }

        /// <summary>
        /// The domain is lowercased, and a null or empty domain adds nothing, though script-src is
        /// still created.
        /// </summary>
        public static HtmlString ContentSecurityPolicyScriptScriptSrcAddDomain(this IHtmlHelper htmlHelper, string domain)
        {
            var csp = htmlHelper.ContentSecurityPolicy();
            var scriptSrc = (csp.ScriptSrc ??= new());
            scriptSrc.AddDomain(domain);

            return null;
        }
        #endregion
    }
}
