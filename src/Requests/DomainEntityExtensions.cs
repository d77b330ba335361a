/*
 * Finds a domain in a cached domain list, either the one a DNS entry points to or simply the first
 * one, and returns a MockupDomainModel named "Localhost" when the list is empty, so callers get a
 * domain even without any domains loaded.
 */
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;

namespace QuaraNo.Cms.Requests;

public static class DomainEntityExtensions {
    public static IDomainEntity FindDomain(this List<DomainEntity> domainCache,
                                           IDomainDnsEntity        domainDns) {
        if (domainCache.IsEmpty()) {
            return new MockupDomainModel { Name = "Localhost" };
        }

        // When the list is non-empty but no Id equals domainDns.FkDomain, the result is null, not
        // the mockup.
        return domainCache.FirstOrDefault(d => d.Id == domainDns.FkDomain);
    }

    public static IDomainEntity FindDomain(this List<DomainEntity> domainCache) {
        if (domainCache.IsEmpty()) {
            return new MockupDomainModel { Name = "Localhost" };
        }

        return domainCache.FirstOrDefault();
    }
}
