/*
 * Registers the mutation tracking services as singletons and adds the middleware to the request
 * pipeline. The open generic registrations let the container resolve
 * MutationTracker<MutationHandlerContainer>, which the middleware's constructor asks for. The
 * second UseMutationHandlerMiddleware passes the register delegate as an extra constructor
 * argument. The middleware calls that delegate with the tracker's handler before its thread
 * starts.
 */
using Microsoft.AspNetCore.Builder;
using QuaraNo.Orm.Entities;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Logging;

namespace QuaraNo.Cms.TrackMutations
{
    public static class MutationHandlerMiddlewareExtensions
    {
        public static IServiceCollection UseMutationHandler(this IServiceCollection serviceCollection)
        {
            serviceCollection
                .AddSingleton<MutationLoggerHelper>()
                .AddSingleton<MutationHandlerContainer>()
                .AddSingleton(typeof(MutationTracker<>))
                .AddSingleton(typeof(DefaultMutationHandler<>))
                .AddSingleton<Account.IAccountMutationHandler, Account.AccountMutationHandler>()
                .AddSingleton<IMutationHandlerWaitHandler, MutationHandlerWaitHandler>()
                ;
            return serviceCollection;
        }
        public static IApplicationBuilder UseMutationHandlerMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<MutationHandlerMiddleware>();
        }
        public static IApplicationBuilder UseMutationHandlerMiddleware(this IApplicationBuilder builder, MutationHandlerRegisterDelegate register)
        {
            return builder.UseMiddleware<MutationHandlerMiddleware>(register);
        }
    }
}
