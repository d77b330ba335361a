/*
 * Groups one ContentSecurityPolicy per CSP directive; a null property means that directive is left
 * out of the rendered policy. The copy constructor clones each policy, so a per-request copy can
 * be changed without touching the policy it came from. GetDomainNameAndPort reduces a URL to its
 * scheme, host and port, with the root path.
 */
using System;
using System.Collections.Generic;

namespace QuaraNo.Cms.CSP
{
    public class ContentSecurityPolicyDirective
    {
        /// <summary>
        /// Ports that GetDomainNameAndPort leaves out of its result. 80 and 443 are the HTTP and
        /// HTTPS defaults, and -1 is what Uri.Port reports when a scheme has no default port.
        /// </summary>
        public static readonly List<int> IgnorePorts = [-1, 0, 80, 443];

        #region Initialising

        public ContentSecurityPolicyDirective()
        {
        }
        /// <summary>
        /// A null source gives a directive set with every policy null.
        /// </summary>
        public ContentSecurityPolicyDirective(ContentSecurityPolicyDirective source)
        {
            DefaultSrc = source?.DefaultSrc?.Clone();
            BaseUri = source?.BaseUri?.Clone();
            ChildSrc = source?.ChildSrc?.Clone();
            ConnectSrc = source?.ConnectSrc?.Clone();
            FontSrc = source?.FontSrc?.Clone();
            FormAction = source?.FormAction?.Clone();
            ObjectSrc = source?.ObjectSrc?.Clone();
            ScriptSrc = source?.ScriptSrc?.Clone();
            ImageSrc = source?.ImageSrc?.Clone();
            StyleSrc = source?.StyleSrc?.Clone();
            ManifestSrc = source?.ManifestSrc?.Clone();
            FrameSrc = source?.FrameSrc?.Clone();
            MediaSrc = source?.MediaSrc?.Clone();
            WorkerSrc = source?.WorkerSrc?.Clone();
            FrameAncestors = source?.FrameAncestors?.Clone();
        }

        public ContentSecurityPolicyDirective Clone()
        {
            return new ContentSecurityPolicyDirective(this);
        }

        #endregion

        public ContentSecurityPolicy DefaultSrc { get; set; }

        public ContentSecurityPolicy BaseUri { get; set; }
        public ContentSecurityPolicy ChildSrc { get; set; }
        public ContentSecurityPolicy ConnectSrc { get; set; }
        public ContentSecurityPolicy FontSrc { get; set; }
        public ContentSecurityPolicy FormAction { get; set; }
        public ContentSecurityPolicy ObjectSrc { get; set; }

        public ContentSecurityPolicy ScriptSrc { get; set; }
        public ContentSecurityPolicy ImageSrc { get; set; }
        public ContentSecurityPolicy StyleSrc { get; set; }
        public ContentSecurityPolicy ManifestSrc { get; set; }
        public ContentSecurityPolicy FrameSrc { get; set; }
        public ContentSecurityPolicy MediaSrc { get; set; }

        public ContentSecurityPolicy WorkerSrc { get; set; }

        public ContentSecurityPolicy FrameAncestors { get; set; }

        public static string GetDomainNameAndPort(string url)
        {

            if (QuaraNo.Common.Validation.UriProtocol.IsMatch(url))
            {
                Uri uri = new(url);
                return IgnorePorts.Contains(uri.Port) ?
                    $"{uri.Scheme}://{uri.Host}/" :
                    $"{uri.Scheme}://{uri.Host}:{uri.Port}/";
            }
            else if (url.StartsWith("//"))
            {
                Uri uri = new(url);
                return IgnorePorts.Contains(uri.Port) ?
                    $"//{uri.Host}/" :
                    $"//{uri.Host}:{uri.Port}/";
            }
            return null;

        }
    }
}
