// Stands in for .NET 5+ overloads absent on net48 that the 046 code calls (Dictionary.Remove(key, out)/TryAdd,
// HttpClient/HttpContent calls with a CancellationToken, Stream.CopyToAsync(stream, token), string.Contains(char)).
using System.Threading;
using System.Threading.Tasks;

namespace System.Collections.Generic
{
    public static class Net5DictionaryExtensions
    {
        public static bool Remove<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, out TValue value)
            => dictionary.TryGetValue(key, out value) && dictionary.Remove(key);

        public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key)) return false;
            dictionary.Add(key, value);
            return true;
        }
    }
}

namespace System.Net.Http
{
    public static class Net5HttpExtensions
    {
        public static async Task<IO.Stream> GetStreamAsync(this HttpClient client, string requestUri, CancellationToken ct)
        {
            var response = await client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public static async Task<string> GetStringAsync(this HttpClient client, string requestUri, CancellationToken ct)
        {
            using (var response = await client.GetAsync(requestUri, ct).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The token is ignored here, while the .NET 5 overload observes it and can cancel the
        /// read.
        /// </summary>
        public static Task<IO.Stream> ReadAsStreamAsync(this HttpContent content, CancellationToken ct) => content.ReadAsStreamAsync();

        /// <summary>
        /// The token is ignored here, unlike in the .NET 5 overload.
        /// </summary>
        public static Task<string> ReadAsStringAsync(this HttpContent content, CancellationToken ct) => content.ReadAsStringAsync();
    }
}

namespace System.IO
{
    public static class Net5StreamExtensions
    {
        public static Task CopyToAsync(this Stream source, Stream destination, CancellationToken ct) => source.CopyToAsync(destination, 81920, ct);
    }
}

namespace System
{
    public static class Net5StringExtensions
    {
        public static bool Contains(this string s, char c) => s.IndexOf(c) >= 0;
    }
}
