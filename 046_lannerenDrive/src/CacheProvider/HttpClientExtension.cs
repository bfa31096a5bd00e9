/*
 * Extension helpers that fetch a URL or post an empty request, then turn the response body into an
 * object with Newtonsoft.Json. Request errors are thrown to the caller, and only PostAsync maps an
 * empty or unparsable body to default.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace lanneren.Drive.CacheProvider
{
    public static class HttpClientExtension
    {
        public static async Task<T> GetAsync<T>(this HttpClient client, string request, bool configureAwait, CancellationToken ct)
        {
            string text;
            // GetStreamAsync throws HttpRequestException for a non-success status, so no error
            // body reaches the deserializer.
            using (StreamReader sr = new StreamReader(await client.GetStreamAsync(request, ct).ConfigureAwait(configureAwait)))
            {
                text = sr.ReadToEnd();
            }
            return text == null ? default : JsonConvert.DeserializeObject<T>(text);
        }

        public static async Task<T> PostAsync<T>(this HttpClient client, string request, bool configureAwait = false, CancellationToken ct = default)
        {
            string text;
            // EnsureSuccessStatusCode throws on any non-2xx status, so only bodies from successful
            // responses are read.
            try
            {
                using HttpResponseMessage response = await client.PostAsync(request, null, ct).ConfigureAwait(configureAwait);
                using HttpResponseMessage successResponse = response.EnsureSuccessStatusCode();
                using StreamReader sr = new StreamReader(await successResponse.Content.ReadAsStreamAsync(ct).ConfigureAwait(configureAwait));
                text = await sr.ReadToEndAsync().ConfigureAwait(configureAwait);
            }
            catch
            {
                throw;
            }
            if (string.IsNullOrEmpty(text)) return default;
            T result = default;
            try
            {
                // Invalid JSON leaves result at default instead of throwing.
                result = JsonConvert.DeserializeObject<T>(text);
            }
            catch
            {
            }
            return result;
        }
    }
}
