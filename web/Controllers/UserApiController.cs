/*
 * Serves a signed-in user's own record, and stores and returns uploaded files in a folder under
 * the system temp path. Upload returns the generated stored name, and Download looks that name up
 * again in the same folder.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Utility;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example API for a signed-in user: the user's own data, and file upload and download.
    /// </summary>
    public class UserApiController : BaseApiController
    {
        [HttpGet("api/Main/Me")]
        public ViewModel Me()
        {
            // Without an available sign-in, the request ends with code 401 and no user lookup.
            if (this.userInfoHelper.IsAvailability == false)
            {
                return this.Result("401", "Not signed in");
            }

            User user = new UserBiz().GetUser(this.userInfoHelper.UserNo);

            // Only UserNo, UserID and Name are serialized, as a JSON object with those three
            // property names.
            return this.Result_Event("200", JsonConvert.SerializeObject(new { user.UserNo, user.UserID, user.Name }));
        }

        [HttpPost("api/Main/Files")]
        [TypeFilter(typeof(FileUploadValidationFilter))]
        public async Task<ViewModel> Upload(IFormFile file)
        {
            string folder = Path.Combine(Path.GetTempPath(), "welmevex-uploads");
            Directory.CreateDirectory(folder);
            // The stored name is 32 hex digits plus the lowercased original extension, e.g.
            // report.PDF gives a name ending in .pdf. The rest of the uploaded name is dropped.
            string name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName).ToLowerInvariant();

            using (FileStream stream = System.IO.File.Create(Path.Combine(folder, name)))
            {
                await file.CopyToAsync(stream);
            }

            return this.Result_Event("200", name);
        }

        [HttpGet("api/Main/Files/{name}")]
        public IActionResult Download(string name)
        {
            // GetFileName keeps only the last segment of the given name, so a/b.txt is looked up
            // as b.txt inside the upload folder.
            string path = Path.Combine(Path.GetTempPath(), "welmevex-uploads", Path.GetFileName(name));
            if (System.IO.File.Exists(path) == false)
            {
                return this.NotFound();
            }

            // The MIME type comes from the extension, and the file is opened only when the
            // callback writes the response.
            return new FileCallbackResult(new MediaTypeHeaderValue(MimeType.GetMimeTypeString(Path.GetExtension(path))), async (outputStream, context) =>
            {
                using (FileStream stream = System.IO.File.OpenRead(path))
                {
                    await stream.CopyToAsync(outputStream);
                }
            })
            {
                FileDownloadName = Path.GetFileName(path)
            };
        }
    }
}
