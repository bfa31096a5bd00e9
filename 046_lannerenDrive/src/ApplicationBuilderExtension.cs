using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.Threading;

namespace lanneren.Drive
{
    /// <summary>
    /// Middleware of the local HTTP API named in Startup.Configure.
    /// </summary>
    public static class ApplicationBuilderExtension
    {
        /// <summary>
        /// Answers a CORS preflight (OPTIONS) at once with 200 and the Access-Control headers set
        /// by the middleware before it; other requests go on.
        /// </summary>
        public static IApplicationBuilder UseOptions(this IApplicationBuilder app)
        {
            return app.Use(async (context, next) =>
            {
                if (HttpMethods.IsOptions(context.Request.Method))
                {
                    context.Response.StatusCode = StatusCodes.Status200OK;
                    await context.Response.WriteAsync("OK");
                    return;
                }
                await next();
            });
        }

        /// <summary>
        /// Lets at most requestsPerSecond requests through in each second; the rest get 429.
        /// </summary>
        public static IApplicationBuilder UseRateLimiter(this IApplicationBuilder app, int requestsPerSecond)
        {
            long window = 0;
            int count = 0;
            object locker = new object();
            return app.Use(async (context, next) =>
            {
                bool allowed;
                lock (locker)
                {
                    long now = Environment.TickCount / 1000;
                    if (now != window) { window = now; count = 0; }
                    allowed = ++count <= requestsPerSecond;
                }
                if (!allowed)
                {
                    context.Response.StatusCode = StatusCodes.Status429TooManyRequests;
                    return;
                }
                await next();
            });
        }
    }
}
