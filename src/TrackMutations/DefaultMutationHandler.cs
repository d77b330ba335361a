/*
 * Ties a mutation handler to model type T, so the base class names and seeds its tracking source
 * from T instead of from the handler's own type.
 */
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms.TrackMutations;

public class DefaultMutationHandler<T> : DefaultMutationHandlerBase
where T : new()
{
    public DefaultMutationHandler(MutationLoggerHelper loggerHelper, IServiceScopeFactory serviceScopeFactory) : base(loggerHelper, serviceScopeFactory)
    {
    }

    protected override Type GetModelType()
    {
        return typeof(T);
    }
}
