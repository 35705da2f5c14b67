/*
 * Records two root folders at start-up: the process working directory and the host's web root,
 * which MapPath prefixes to site paths.
 */
using Microsoft.AspNetCore.Hosting;
using System.IO;

namespace WelmeVex.Platform.Configuration
{
    public class FolderPaths
    {
        public static string AppRootPath { get; set; }
        public static string WebRootPath { get; set; }
        public static void Build(IHostingEnvironment hostingEnvironment)
        {
            AppRootPath = Directory.GetCurrentDirectory();
            WebRootPath = hostingEnvironment.WebRootPath;
        }
    }
}
