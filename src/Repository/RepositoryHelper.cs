using System.IO;
using WelmeVex.Platform.Configuration;

namespace WelmeVex.Platform.Repository
{
    /// <summary>
    /// Folders of the file repository (AppSettings.Repository, a path under the web root) such as
    /// UserPhoto, CompanyMarks, shortcut and Main.
    /// </summary>
    public class RepositoryHelper
    {
        /// <summary>
        /// Web path of a repository folder, e.g. "/Repository/UserPhoto".
        /// </summary>
        public string GetRepositoryWebPath(string name)
        {
            return "/" + (AppSettings.Repository ?? "").Trim('/') + "/" + name;
        }

        /// <summary>
        /// Folder on disk of a repository folder, under the web root.
        /// </summary>
        public string GetRepositoryRealPath(string name)
        {
            return Path.Combine(FolderPaths.WebRootPath, (AppSettings.Repository ?? "").Trim('/'), name);
        }
    }
}
