/*
 * Hook for configuring the ASP.NET Core application with its host environment and logger factory.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Cms;

public interface ICmsConfigure
{
	void Configure(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory);
}
