/*
 * Reads config.json from the content root and fills the static settings classes in a fixed order:
 * connection strings, then app settings, then folder paths. A failure while building connection
 * strings throws and stops the later steps.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

namespace WelmeVex.Platform.Configuration
{
    public class CCConfigurationBuilder
    {
        public static void Configure(IApplicationBuilder applicationBuilder, IHostingEnvironment hostingEnvironment)
        {
            var configuration = new ConfigurationBuilder().SetBasePath(hostingEnvironment.ContentRootPath)
                                                          .AddJsonFile("config.json")
                                                          .Build();
            ConnectionStrings.Build(configuration);
            AppSettings.Build(configuration);
            FolderPaths.Build(hostingEnvironment);
        }
    }
}
