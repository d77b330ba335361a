/*
 * Implements ICmsDomainContext with plain settable properties describing an incoming request's
 * target: scheme, hostname, optional port and full URI, the matched domain and DNS entities,
 * request flags, an optional protocol and choice, and the request's languages.
 */
using System;
using System.Collections.Generic;
using Microsoft.Net.Http.Headers;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Requests
{
    public class DomainRequestResult : ICmsDomainContext
    {
        public string RequestedScheme { get; set; }

        public string RequestedHostname { get; set; }

        public int? RequestedPort { get; set; }

        public Uri RequestUri { get; set; }

        public IDomainEntity Domain { get; set; }

        public IDomainDnsEntity DomainDns { get; set; }

        public bool IsMatch { get; set; }

        public bool IsLocal { get; set; }

        public bool IsAjaxRequest { get; set; }

        public bool IsHttps { get; set; }

        public bool BehindProxy { get; set; }

        public QuaraNo.Common.HttpProtocols? Protocol { get; set; }

        public bool RequiresHttps { get; set; }

        public DomainRequestChoice? Choice { get; set; }

        /// <summary>
        /// Each entry pairs a language value with an optional quality weight, the shape used by
        /// Accept-Language header entries.
        /// </summary>
        public IList<StringWithQualityHeaderValue> RequestLanguages { get; set; }
    }
}
