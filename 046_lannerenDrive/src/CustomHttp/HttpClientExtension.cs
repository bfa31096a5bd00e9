/*
 * HTTP helpers that fetch or post, then deserialize the response body with Newtonsoft.Json.
 * GetAsync logs failures through the given logger and returns default for an empty or unparsable
 * body. PostAsync rethrows request errors and returns default, without logging, for an empty or
 * unparsable body.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using lanneren.Drive.Logging;

namespace lanneren.Drive.CustomHttp
{
    public static class HttpClientExtension
    {
        public static async Task<T> GetAsync<T>(this HttpClient client, string request, Microsoft.Extensions.Logging.ILogger logger, bool configureAwait, CancellationToken ct)
        {
            string json;
            try
            {
                using StreamReader sr = new StreamReader(await client.GetStreamAsync(request, ct).ConfigureAwait(configureAwait));
                json = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                // Cancellation is rethrown without logging; other failures are logged with the
                // request and then rethrown.
                if (!(e is TaskCanceledException))
                    logger.Error(e, $"GetAsync: не удалось выполнить запрос '{request}'");
                throw;
            }
            
            if (string.IsNullOrEmpty(json))
            {
                // An empty body is logged as a warning and yields default, e.g. null for a class
                // type.
                logger.Warn($"GetAsync: text is null");
                return default;
            }
                
            var result = default(T);
            try
            {
                result = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                // The log entry includes the raw body and the target type's full name, showing
                // what failed to parse.
                logger.Error(e, $"GetAsync: request={request} - не удалось привести текст\n{json}\nк типу {typeof(T).FullName}");
            }
            return result;
        }

        public static async Task<T> PostAsync<T>(this HttpClient client, string request, bool configureAwait = false, CancellationToken ct = default)
        {
            // Sends the POST with no content by passing null to the overload that takes content.
            return await PostAsync<T>(client, request, null, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        public static async Task<T> PostAsync<T>(this HttpClient client, string request, HttpContent content, bool configureAwait = false, CancellationToken ct = default)
        {
            string json;
            // EnsureSuccessStatusCode throws HttpRequestException on a non-2xx status before the
            // body is read.
            try
            {
                using HttpResponseMessage response = await client.PostAsync(request, content, ct).ConfigureAwait(configureAwait);
                using HttpResponseMessage successResponse = response.EnsureSuccessStatusCode();
                using StreamReader sr = new StreamReader(await successResponse.Content.ReadAsStreamAsync(ct).ConfigureAwait(configureAwait));
                json = await sr.ReadToEndAsync().ConfigureAwait(configureAwait);
            }
            catch
            {
                throw;
            }
            if (string.IsNullOrEmpty(json)) return default;
            var result = default(T);
            try
            {
                // Parse errors are swallowed here, so a caller gets default both for invalid JSON
                // and for a JSON null.
                result = JsonConvert.DeserializeObject<T>(json);
            }
            catch
            {
            }
            return result;
        }
    }
}
