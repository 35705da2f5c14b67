/*
 * Action filter that checks only the extensions of uploaded form files against a fixed list. On
 * the first file that is not allowed it answers 400 with a message and skips the action; file
 * contents are not inspected.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Common
{
    public class GlobalFileUploadFilter : IAsyncActionFilter
    {
        private readonly string[] allowedExtensions = new[] { ".jpg", ".png", ".pdf" };

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            // 요청 중 첨부 파일만 사용.
            var httpContext = context.HttpContext;
            // 첨부파일이 있는 경우 validation 체크.
            if (httpContext.Request.HasFormContentType)
            {
                var form = await httpContext.Request.ReadFormAsync();
                {
                    foreach (var file in form.Files)
                    {
                        // 파일 확장자 체크 allows, 
                        var ext = Path.GetExtension(file.FileName).ToLowerInvariant();
                        // Matching is exact on the lowercased extension, so ".JPG" passes, while
                        // ".jpeg" and a name with no extension are rejected.
                        if (!Array.Exists(allowedExtensions, e => e == ext))
                        {
                            context.HttpContext.Response.StatusCode = 400;
                            await context.HttpContext.Response.WriteAsync($"허용되지 않은 확장자: {ext}");
                            return;
                        }
                    }
                }
            }
            // Runs the action when the request has no form content or all files passed.
            await next();
        }
    }
}
