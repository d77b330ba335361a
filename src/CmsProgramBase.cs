/*
 * Builds the generic host for a CMS web application whose startup class is the type argument. It
 * disables Kestrel's Server response header and roots content at the process's current working
 * directory. It adds the configured logging providers only in Development and Staging.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using IO = System.IO;

namespace QuaraNo.Cms;

public abstract class CmsProgramBase<TStartup> where TStartup : class
{
    #region methods

    public static IHostBuilder CreateWebHostBuilder(String[] args)
    {
        return Host.CreateDefaultBuilder(args)
            .ConfigureWebHostDefaults(webBuilder =>
            {
                // Because the content root follows the working directory, starting the process
                // from another folder changes where content files are resolved.
                webBuilder
                    .ConfigureKestrel(serverOptions => serverOptions.AddServerHeader = false)
                    .UseContentRoot(IO.Directory.GetCurrentDirectory())
                    .ConfigureLogging((hostingContext, logging) =>
                    {
                        // In other environments this callback adds no providers and leaves
                        // whatever logging the default builder already set up.
                        if (hostingContext.HostingEnvironment.IsDevelopment() || hostingContext.HostingEnvironment.IsStaging())
                        {
                            logging.AddConfiguration(hostingContext.Configuration.GetSection("Logging"));
                            logging.AddConsole();
                            logging.AddDebug();
                            logging.AddEventSourceLogger();
                        }
                    })
                    .UseStartup<TStartup>();
            });
    }
    #endregion
}
