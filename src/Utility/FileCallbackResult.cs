/*
 * Lets an MVC action stream a file response through a callback that writes directly into the
 * response body, instead of supplying a stream or byte array. When MVC executes the result, a
 * private executor built on FileResultExecutorBase sets the file headers first. It then runs the
 * callback, and the callback's task completes the response.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace WelmeVex.Platform.Utility
{
    public class FileCallbackResult : FileResult
    {
        private readonly Func<Stream, ActionContext, Task> _callback;

        public FileCallbackResult(MediaTypeHeaderValue contentType, Func<Stream, ActionContext, Task> callback)
            :base(contentType?.ToString())
        {
            // The callback is required because ExecuteAsync invokes it unconditionally.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            _callback = callback;
        }

        public override Task ExecuteResultAsync(ActionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The logger factory comes from the request's service container, so ILoggerFactory
            // must be registered or GetRequiredService throws.
            var executor = new FileCallbackResultExecutor(context.HttpContext.RequestServices.GetRequiredService<ILoggerFactory>());
            return executor.ExecuteAsync(context, this);
        }

        private sealed class FileCallbackResultExecutor : FileResultExecutorBase
        {
            public FileCallbackResultExecutor(ILoggerFactory loggerFactory)
                :base(CreateLogger<FileCallbackResultExecutor>(loggerFactory))
            {

            }

            public Task ExecuteAsync(ActionContext context, FileCallbackResult result)
            {
                // The length argument is null, so no Content-Length is derived here. Headers are
                // set before the callback writes any body bytes.
                SetHeadersAndLog(context, result, null, result.EnableRangeProcessing);
                return result._callback(context.HttpContext.Response.Body, context);
            }
        }
    }
}
