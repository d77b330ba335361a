/*
 * Describes the source list of one Content Security Policy directive: a base keyword source, four
 * scheme flags, the two unsafe flags and a set of lowercase domains. Flags are tri-state: null
 * means unset, and Render emits a token only for true. Copies are made through the copy
 * constructor. MergeWith widens one policy with another so the result allows at least what either
 * allowed. Render then appends the directive text to a shared StringBuilder.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;

namespace QuaraNo.Cms.CSP
{
    public class ContentSecurityPolicy
    {
        /// <summary>
        /// A new instance starts as Wildcard, so it renders " *" unless Source is changed or
        /// cleared.
        /// </summary>
        public virtual ContentSecurityPolicySource? Source { get; set; } = ContentSecurityPolicySource.Wildcard;
        public virtual bool? Data { get; set; } = false;

        #region Initialising

        public ContentSecurityPolicy()
        {
        }
        /// <summary>
        /// A null clone leaves the defaults in place (Wildcard, Data false). Domains goes into a
        /// new set, so adding domains to the copy leaves the original unchanged.
        /// </summary>
        public ContentSecurityPolicy(ContentSecurityPolicy clone)
        {
            if (clone == null) return;
            Source = clone.Source;
            Data = clone.Data;
            Blob = clone.Blob;
            Https = clone.Https;
            Http = clone.Http;
            UnsafeEval = clone.UnsafeEval;
            UnsafeInline = clone.UnsafeInline;
            Domains = clone.Domains != null ? [.. clone.Domains] : null;
        }

        public ContentSecurityPolicy Clone()
        {
            return new ContentSecurityPolicy(this);
        }

        public virtual void MergeWith(ContentSecurityPolicy source)
        {
            Source = Merge(Source, source.Source);
            // Keeps its own value when it is true, or when it is null and the other is not true;
            // otherwise it takes the other value. A true on either side therefore wins. Traced:
            // own null with other false stays null, and own false with other null becomes null.
            Data = Data == true || (source.Data != true && Data == null) ? Data : source.Data;
            Blob = Blob == true || (source.Blob != true && Blob == null) ? Blob : source.Blob;
            Http = Http == true || (source.Http != true && Http == null) ? Http : source.Http;
            Https = Https == true || (source.Https != true && Https == null) ? Https : source.Https;
            UnsafeEval = UnsafeEval == true || (source.UnsafeEval != true && UnsafeEval == null) ? UnsafeEval : source.UnsafeEval;
            UnsafeInline = UnsafeInline == true || (source.UnsafeInline != true && UnsafeInline == null) ? UnsafeInline : source.UnsafeInline;

            // Domains are unioned through AddDomain, so they are lowercased and duplicates
            // collapse.
            if (source.Domains != null)
                foreach (string domain in source.Domains)
                    AddDomain(domain);
        }

        /// <summary>
        /// Precedence is Wildcard, then Self, then None, then null. For example, Self merged with
        /// None gives Self, and null merged with None gives None.
        /// </summary>
        public virtual ContentSecurityPolicySource? Merge(ContentSecurityPolicySource? source1, ContentSecurityPolicySource? source2)
        {
            if (source1 == ContentSecurityPolicySource.Wildcard ||
                source2 == ContentSecurityPolicySource.Wildcard)
                return ContentSecurityPolicySource.Wildcard;

            if (source1 == ContentSecurityPolicySource.Self ||
                source2 == ContentSecurityPolicySource.Self)
                return ContentSecurityPolicySource.Self;

            if (source1 == ContentSecurityPolicySource.None ||
                source2 == ContentSecurityPolicySource.None)
                return ContentSecurityPolicySource.None;

            return null;
        }

        public virtual bool? Blob { get; set; }
        public virtual bool? Https { get; set; }
        public virtual bool? Http { get; set; }

        /// <summary>
        /// Domains required to load your content.
        /// </summary>
        /// <example>
        /// Lower case string is expected
        /// </example>
        public virtual HashSet<string> Domains { get; set; }

        public virtual bool? UnsafeInline { get; set; }
        public virtual bool? UnsafeEval { get; set; }

        /// <summary>
        /// Null or empty input is ignored. The set is created on first use, and lowercasing lets
        /// the case-sensitive HashSet drop entries that differ only by case.
        /// </summary>
        public virtual void AddDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain)) return;
            (Domains ??= []).Add(domain.ToLowerInvariant());
        }
        /// <summary>
        /// Each entry is lowercased before it reaches AddNotNull, and the set is created lazily as
        /// in the single-domain overload.
        /// </summary>
        public virtual void AddDomain(IEnumerable<string> domain)
        {
            if (domain.IsEmpty()) return;
            (Domains ??= []).AddNotNull(domain.Select(d => d.ToLowerInvariant()));
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Writes the directive name, then each token with a leading space, and ends with "; " so
        /// the next directive can follow. For example, "script-src" with Source Self, UnsafeInline
        /// true and one domain x renders "script-src 'self' 'unsafe-inline' x; ".
        /// </summary>
        public virtual void Render(ReadOnlySpan<char> directive, StringBuilder builder)
        {
            builder.Append(directive);
            if (Source != null)
            {
                switch (Source)
                {
                    case ContentSecurityPolicySource.None:
                        builder.Append(" 'none'");
                        break;
                    case ContentSecurityPolicySource.Self:
                        builder.Append(" 'self'");
                        break;
                    case ContentSecurityPolicySource.Wildcard:
                        builder.Append(" *");
                        break;
                }
            }


            // Scheme tokens always come out in this fixed order, whatever order the flags were set
            // in.
            if (Blob == true) builder.Append(" blob:");
            if (Https == true) builder.Append(" https:");
            if (Http == true) builder.Append(" http:");
            if (Data == true) builder.Append(" data:");

            if (UnsafeEval == true) builder.Append(" 'unsafe-eval'");
            if (UnsafeInline == true) builder.Append(" 'unsafe-inline'");

            // Domains come out in HashSet enumeration order, not in the order they were added.
            if (!Domains.IsEmpty())
                foreach (string domain in Domains)
                    builder.Append($" {domain}");

            builder.Append("; ");
        }

        #endregion
    }
}
