/*
 * Mutable holder with public fields and no behaviour. It groups a domain entity, its DNS entity, a
 * redirect Uri, hostname, optional protocol and culture, plus three flags: IsLocal, IsDnsMatch and
 * BehindProxy.
 */
using System;
using System.Globalization;
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Requests
{
    public class CmsRequestedDomainResult
    {
        public IDomainEntity Current;
        public IDomainDnsEntity CurrentDns;
        public bool IsLocal;
        public Uri Redirect;
        public bool IsDnsMatch;
        public bool BehindProxy;
        public string Hostname;
        public HttpProtocols? Protocol;
        public CultureInfo DomainCultureInfo;
    }
}
