/*
 * Builds request contexts that are not tied to an HTTP request and pushes them onto a
 * CmsRequestContextStack. Every overload ends in CreateLocalRequestContextAndPush, which wraps a
 * service provider, domain, DNS entry and account in a LocalRequestContext and returns what Push
 * returns. The overloads differ only in where those four inputs come from: an existing context, an
 * IServiceScope that resolves the stack, or a lookup of the hosted domain and its DNS entry in the
 * cached entity collections. The "SystemAccount" variants take the account from ISessionHelper's
 * SessionProvider, while the others pass a given account or null. Disposing the returned
 * LocalRequestContext pops it again when it is still the stack's current entry.
 */
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Requests;

public static class CmsRequestContextStackExtensions {
    public static CmsRequestContext CreateLocalRequestSystemAccountContext(this CmsRequestContextStack stack,
                                                                           IDomainEntity domain) {
        // GetService yields null when no DNS cache is registered, and the null-conditional then
        // leaves dns null, so the context is pushed with a null DNS entry instead of failing here.
        var dns               = stack.Services.GetService<EntityCollectionCache<DomainDnsEntity>>()?.Collection;
        // Same rule as GetDefaultOrFirst, but tolerant of a null collection. For a domain with Id
        // 5 and FkDefaultDns 9, the entry with Id 9 wins. If FkDefaultDns is null or no entry has
        // Id 9, the first entry with FkDomain 5 is used, and otherwise the result is null.
        var defaultOrFallback = dns?.FirstOrDefault(d => domain.FkDefaultDns != null && d.Id == domain.FkDefaultDns) ?? dns?.FirstOrDefault(d => d.FkDomain == domain.Id);

        // The stack's own provider becomes the context's Services, and it also resolves
        // ISessionHelper for the system account.
        return CreateLocalRequestSystemAccountContext(stack,
                                                      stack.Services,
                                                      domain,
                                                      defaultOrFallback);
    }

    /// <summary>
    /// Skips the DNS lookup and uses the caller's entry as is, even if it belongs to another
    /// domain.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestSystemAccountContext(this CmsRequestContextStack stack,
                                                                           IDomainEntity domain,
                                                                           IDomainDnsEntity domainDns)
        => CreateLocalRequestSystemAccountContext(stack, stack.Services, domain, domainDns);


    /// <summary>
    /// The caller's provider, not stack.Services, becomes the pushed context's Services.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack,
                                                              IServiceProvider           serviceProvider,
                                                              IDomainEntity              domain,
                                                              IDomainDnsEntity           dns,
                                                              iAccountModel              account)
        => CreateLocalRequestContextAndPush(stack, serviceProvider, domain, dns, account);

    /// <summary>
    /// Copies services, domain and DNS from an existing context but replaces its account, so a call
    /// can run under a different account with the same domain.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack,
                                                              CmsRequestContext          requestContext,
                                                              iAccountModel              account)
        => CreateLocalRequestContextAndPush(stack, requestContext.Services, requestContext.Domain, requestContext.DomainDns, account);


    /// <summary>
    ///     Special request context, uses the default domain and DNS without linking to an http context, initializes local scope
    ///     with a `SystemAccount`.
    /// </summary>
    /// <param name="scope"></param>
    /// <returns></returns>
    public static CmsRequestContext CreateLocalRequestSystemAccountContext(this IServiceScope scope) {
        // The stack is resolved from the scope's provider, but the cache and session lookups below
        // go through stack.Services.
        var sp = scope.ServiceProvider;

        var stack         = sp.GetRequiredService<CmsRequestContextStack>();
        var domainSource  = stack.Services.GetService<EntityCollectionCache<DomainEntity>>();
        // The first domain whose Role is Hosted is treated as the main domain, and it is null when
        // none is hosted.
        var mainDomain    = domainSource.Collection.FirstOrDefault(d => d.Role == DomainRole.Hosted);
        var dnsSource     = stack.Services.GetService<EntityCollectionCache<DomainDnsEntity>>()?.Collection;
        // Applies the default-DNS-then-first-DNS rule of GetDefaultOrFirst to the hosted domain.
        var defaultOrFirst = dnsSource.GetDefaultOrFirst(mainDomain);

        return CreateLocalRequestContextAndPush(stack,
                                                stack.Services,
                                                mainDomain          ,
                                                defaultOrFirst      ,
                                                stack.Services.GetService<ISessionHelper>().SessionProvider.SystemAccount);
    }

    /// <summary>
    /// Returns the entry whose Id equals domain.FkDefaultDns when that key is set and present, else
    /// the first entry with FkDomain equal to domain.Id, else null. For example, with FkDefaultDns
    /// null and domain Id 3, it returns the first entry whose FkDomain is 3.
    /// </summary>
    public static DomainDnsEntity GetDefaultOrFirst(this IEnumerable<DomainDnsEntity> collection , IDomainEntity domain ) {

        return collection.FirstOrDefault(d => domain.FkDefaultDns != null && d.Id == domain.FkDefaultDns ) ??
               collection.FirstOrDefault(d => d.FkDomain         == domain.Id)
                                                      ;
    }


    /// <summary>
    /// Does the same as the IServiceScope system-account overload but starts from an existing stack
    /// instead of resolving one.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestSystemAccountContext(this CmsRequestContextStack stack) {
        var mainDomain = stack.Services.GetService<EntityCollectionCache<DomainEntity>>()
                            ?.Collection.FirstOrDefault(d => d.Role == DomainRole.Hosted);

        var dns = stack.Services.GetService<EntityCollectionCache<DomainDnsEntity>>()?.Collection;

        // Inline copy of the GetDefaultOrFirst rule, applied to the hosted domain found above.
        var defaultOrFirst = dns.FirstOrDefault(d => mainDomain.FkDefaultDns != null && d.Id == mainDomain.FkDefaultDns) ?? dns
                                                                                               .FirstOrDefault(d => d.FkDomain ==
                                                                                                                     mainDomain.Id);


        return CreateLocalRequestContextAndPush(stack,
                                                stack.Services,
                                                mainDomain          ,
                                                defaultOrFirst      ,
                                                stack.Services.GetService<ISessionHelper>().SessionProvider
                                                     .SystemAccount);
    }

    /// <summary>
    /// The given provider is used both as the context's Services and to resolve ISessionHelper for
    /// SystemAccount.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestSystemAccountContext(this CmsRequestContextStack stack,
                                                                           IServiceProvider           services,
                                                                           IDomainEntity              domain,
                                                                           IDomainDnsEntity           domainDns) =>
        CreateLocalRequestContextAndPush(stack,
                                         services                                                    ,
                                         domain                                                      ,
                                         domainDns                                                   ,
                                         services.GetService<ISessionHelper>().SessionProvider.SystemAccount);

    /// <summary>
    /// request the Domain request to get the default domain
    /// </summary>
    /// <param name="stack"></param>
    /// <returns></returns>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack) {
        // The domain and DNS come from IDomainRequestService.GetDefault instead of the entity
        // caches, and the account is null.
        var service  = stack.Services.GetService<IDomainRequestService>();
        var domain   = service.GetDefault();

        return CreateLocalRequestContextAndPush(stack, stack.Services, domain.Domain, domain.DomainDns, null);
    }

    public static CmsRequestContext CreateLocalRequestContext(this IServiceScope serviceScope) {
        var sp = serviceScope.ServiceProvider;

        var stack      = sp.GetRequiredService<CmsRequestContextStack>();
        // Picks the first Hosted domain, the same selection the system-account variants use.
        var domain     = stack.Services.GetService<EntityCollectionCache<DomainEntity>>()?.Collection.FirstOrDefault(d => d.Role == DomainRole.Hosted);
        var dns        = stack.Services.GetService<EntityCollectionCache<DomainDnsEntity>>()?.Collection;
        var defaultOrFirst = dns.GetDefaultOrFirst(domain);

        // Delegates to the scope overload below, which resolves the stack again from the scope's
        // provider and passes that provider as Services.
        return CreateLocalRequestContext(serviceScope, domain, defaultOrFirst);
    }

    public static CmsRequestContext CreateLocalRequestContext(this IServiceScope serviceScope,
                                                              IDomainEntity      domain   ,
                                                              IDomainDnsEntity   dns)

    {
        var services = serviceScope.ServiceProvider;
        // Uses GetService rather than GetRequiredService, so an unregistered stack reaches Push as
        // null.
        var stack    = services.GetService<CmsRequestContextStack>();

        return CreateLocalRequestContextAndPush(stack, services, domain, dns, null);
    }

    public static CmsRequestContext CreateLocalRequestContext(this IServiceScope serviceScope,
                                                              IDomainEntity      domain   ,
                                                              IDomainDnsEntity   dns,
                                                              iAccountModel      account)

    {
        var          services = serviceScope.ServiceProvider;
        var          stack    = services.GetService<CmsRequestContextStack>();

        // The scope's provider becomes the context's Services, and the account is passed through
        // unchanged, null included.
        return CreateLocalRequestContext(stack, services, domain, dns, account);
    }

    /// <summary>
    /// Pushes a new entry holding the same services, domain, DNS and account as the given context,
    /// so code can open an inner context without changing the outer one.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack,
                                                              CmsRequestContext          requestContext)
        => CreateLocalRequestContextAndPush(stack,
                                            requestContext.Services,
                                            requestContext.Domain,
                                            requestContext.DomainDns,
                                            requestContext.Account);

    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack, IDomainEntity domain) {

       var dns = stack.Services.GetService<EntityCollectionCache<DomainDnsEntity>>()?.Collection;
        // Same default-then-first DNS rule as GetDefaultOrFirst, applied to the caller's domain,
        // with the account left null.
        var defaultOrFirst = dns.FirstOrDefault(d => domain.FkDefaultDns != null && d.Id == domain.FkDefaultDns) ?? dns
                                                                                               .FirstOrDefault(d => d.FkDomain ==
                                                                                                                     domain.Id);

        return CreateLocalRequestContextAndPush(stack,
                                                stack.Services ,
                                                domain         ,
                                                defaultOrFirst ,
                                                null);
    }

    /// <summary>
    /// Uses the stack's provider with the caller's domain and DNS and no account.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack,
                                                              IDomainEntity              domain  ,
                                                              IDomainDnsEntity           dns)

        => CreateLocalRequestContextAndPush(stack, stack.Services, domain, dns, null);

    /// <summary>
    /// Like the overload above but runs under the given account.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContext(this CmsRequestContextStack stack,
                                                              IDomainEntity              domain  ,
                                                              IDomainDnsEntity           dns,
                                                              iAccountModel              account)

        => CreateLocalRequestContextAndPush(stack, stack.Services, domain, dns, account);

    /// <summary>
    /// Unlike the context-and-account overload of CreateLocalRequestContext, this takes Services
    /// from the stack rather than from requestContext, and it keeps only the domain and DNS of the
    /// given context.
    /// </summary>
    public static CmsRequestContext CreateDefault(this CmsRequestContextStack stack,
                                                 CmsRequestContext          requestContext,
                                                 iAccountModel              account)
        => CreateLocalRequestContextAndPush(stack,
                                            stack.Services,
                                            requestContext.Domain,
                                            requestContext.DomainDns,
                                            account);

    /// <summary>
    /// The single point where a context is built and pushed, so every overload above shares the
    /// same LocalRequestContext construction and Push behaviour.
    /// </summary>
    public static CmsRequestContext CreateLocalRequestContextAndPush(
        this CmsRequestContextStack stack,
        IServiceProvider            services,
        IDomainEntity               domain,
        IDomainDnsEntity            domainDns,
        iAccountModel               account)
        => stack.Push(new LocalRequestContext(services, stack, domain, domainDns, account));

}
