/*
 * Hook for adding middleware to the application builder, given the host environment and logger
 * factory.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Cms;

public interface ICmsConfigureMiddleware
{
	void ConfigureMiddleware(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory);
}
