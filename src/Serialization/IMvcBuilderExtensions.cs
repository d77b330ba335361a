/*
 * Configures MVC JSON by resolving CmsSerializationHelper and letting it set up the builder.
 */
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms.Serialization;

public static class IMvcBuilderExtensions
{
    public static IMvcBuilder AddCmsJsonSerialization(this IMvcBuilder mvcBuilder)
    {
        var servicesDescriptoryCollection = mvcBuilder.Services;

        // This separate provider sees only the services registered so far, so
        // CmsSerializationHelper and its dependencies must be registered before this call.
        var serviceProvider = servicesDescriptoryCollection.BuildServiceProvider();
        var cmsSerializationHelper = serviceProvider.GetRequiredService<CmsSerializationHelper>();

        cmsSerializationHelper.UseAsMvcSerializer(mvcBuilder, serviceProvider);

        return mvcBuilder;
    }
}
