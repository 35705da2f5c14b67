/*
 * Action filter that stops a form request before the action runs when any uploaded file has an
 * extension outside a fixed list, or when its first bytes match none of the signatures listed for
 * that extension. Files are checked in order. The first failure writes a 400 response with a
 * message and ends the request without calling the next step.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Common
{
    public class FileUploadValidationFilter : IAsyncActionFilter
    {
        /// <summary>
        /// Compared after lowercasing, so "Photo.JPG" passes as ".jpg"; a name without an extension
        /// gives an empty extension and is rejected.
        /// </summary>
        private readonly string[] allowedExtensions = new[] { ".jpg", ".png", ".pdf" };

        /// <summary>
        /// Each extension maps to a list of accepted leading byte sequences, and a match with any
        /// one is enough. Every allowed extension has an entry here, so every allowed file also
        /// gets the content check.
        /// </summary>
        private readonly Dictionary<string, byte[][]> allowedSignatures = new()
        {
            [".jpg"] = new[] { new byte[] { 0xFF, 0xD8, 0xFF } },
            [".png"] = new[] { new byte[] { 0x89, 0x50, 0x4E, 0x47 } },
            [".pdf"] = new[] { new byte[] { 0x25, 0x50, 0x44, 0x46 } }
        };

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var httpContext = context.HttpContext;

            if (httpContext.Request.HasFormContentType)
            {
                var form = await httpContext.Request.ReadFormAsync();

                foreach (var file in form.Files)
                {
                    var ext = Path.GetExtension(file.FileName).ToLowerInvariant();

                    // 1. 확장자 검사
                    if (!allowedExtensions.Contains(ext))
                    {
                        httpContext.Response.StatusCode = 400;
                        await httpContext.Response.WriteAsync($"❌ 업로드 금지 확장자: {ext}");
                        return;
                    }

                    // 2. 파일 시그니처 검사
                    if (allowedSignatures.TryGetValue(ext, out var validSignatures))
                    {
                        using var stream = file.OpenReadStream();
                        // Eight bytes cover the longest listed signature; a signature longer than
                        // eight bytes could never match.
                        var buffer = new byte[8];
                        await stream.ReadAsync(buffer, 0, buffer.Length);

                        // Only the first sig.Length bytes of the buffer are compared, so for a
                        // .png just the first four bytes decide.
                        bool matches = validSignatures.Any(sig => buffer.Take(sig.Length).SequenceEqual(sig));
                        if (!matches)
                        {
                            httpContext.Response.StatusCode = 400;
                            await httpContext.Response.WriteAsync($"❌ 파일 내용이 {ext} 형식이 아님 (확장자 위장)");
                            return;
                        }
                    }
                }
            }

            // Reached only when the request has no form content or every file passed both checks.
            await next();
        }
    }
}
