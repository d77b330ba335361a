/*
 * Lists the service types of registrations whose service type implements T (open generic service
 * types excluded) or whose implementation type does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Common;

namespace QuaraNo.Cms.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The service type is returned even when only the implementation matched, and a service
    /// registered several times appears once per registration.
    /// </summary>
    public static List<Type> FindInheritsFromInterface<T>(this IServiceCollection serviceCollection)
    {
        // Find all pulled services
        return serviceCollection
                .Where(s => (s.ServiceType.HasInterface(typeof(T)) && s.ServiceType.IsGenericTypeDefinition == false) || s.ImplementationType?.HasInterface(typeof(T)) == true)
                .Select(s => s.ServiceType)
                .ToList()
            ;
    }
}
