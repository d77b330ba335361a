/*
 * Hook that configures the application builder using the container of mutation handlers.
 */
using Microsoft.AspNetCore.Builder;
using QuaraNo.Cms.TrackMutations;

namespace QuaraNo.Cms;

public interface ICmsConfigureMiddlewareMutationHandler
{
	void ConfigureMiddlewareMutationHandler(IApplicationBuilder app,MutationHandlerContainer container);
}
