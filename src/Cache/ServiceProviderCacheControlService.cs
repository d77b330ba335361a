/*
 * Forces cache refreshes across services. Cache-control types come both from Register calls and
 * from ICacheControl implementations found in the injected service collection, merged into one
 * set. ForceUpdate opens one dependency-injection scope, resolves each type from it and calls
 * ForceUpdate on each that resolves to an ICacheControl. A failure in one type is logged as a
 * warning and does not stop the rest.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Extensions;
using QuaraNo.Common.Caching;

namespace QuaraNo.Cms.Cache;

public class ServiceProviderCacheControlService : ICacheControlService
{
    public readonly IServiceCollection ServiceCollection;
    
    public readonly ILogger Logger;
    
    /// <summary>
    /// A concurrent bag lets Register run from several threads. It keeps duplicates, which the
    /// HashSet in GetCacheControlTypes collapses.
    /// </summary>
    protected readonly ConcurrentBag<Type> _bag = new();
    
    public ServiceProviderCacheControlService(IServiceCollection serviceCollection, ILogger<ServiceProviderCacheControlService> logger)
    {
        ServiceCollection = serviceCollection;
        Logger = logger;
    }

    public void Register(Type type)
    {
        _bag.Add(type);
    }
    
    
    public virtual void ForceUpdate(IServiceProvider services)
    {   
        using IServiceScope scope = services.CreateScope();
        
        // run all registered cache control types
        foreach (Type serv in GetCacheControlTypes())
        {
            // Every type shares the one scope, so scoped services are resolved once for the whole
            // run and disposed when ForceUpdate returns.
            CallForceUpdateForType(scope.ServiceProvider, serv);
        }
    }
    
    protected virtual void CallForceUpdateForType(IServiceProvider services, Type serviceType)
    {
        try
        {
            // A type that is not registered, or whose service is not an ICacheControl, is skipped
            // without a log entry.
            if (services.GetService(serviceType) is ICacheControl cacheControl)
            {
                cacheControl.ForceUpdate();
            }
        } catch (Exception ex) {
            // Only the exception message is logged; the stack trace is dropped.
            Logger?.LogWarning(ex.Message);
        }
    }
        
    /// <returns>All the <type>ICacheControl</type> types registered in the bag and the service collection</returns>
    public virtual List<Type> GetCacheControlTypes()
    {
        var hs = new HashSet<Type>();
        hs.AddNotNull(_bag.ToList());
        hs.AddNotNull(ServiceCollection.FindInheritsFromInterface<ICacheControl>());
        return hs.Distinct().ToList();
    }
}
